/*
 * Contract for a point with four settable integer properties.
 */
namespace CircularGraph
{
    public interface IGraphPoint
    {
        int Feet { get; set; }

        int Degree { get; set; }

        int X { get; set; }

        int Y { get; set; }
    }
}

/*
 * Row contracts for table views: each interface exposes the display text of two to five columns.
 * IZoneList adds a server's zone layout, zone limit, flow and sensor option to the three-column
 * row. SensorOption lists the sensor setups a zone list can report.
 */
namespace Quadarix.Mobile.ViewModels
{
    public interface IFiveColumnData
    {
        string First { get; }
        string Second { get; }
        string Third { get; }
        string Fourth { get; }
        string Fifth { get; }
    }

    public interface IFourColumnData
    {
        string First { get; }
        string Second { get; }
        string Third { get; }
        string Fourth { get; }
    }

    public interface IThreeColumnData
    {
        string Left { get; }
        string Middle { get; }
        string Right { get; }
    }

    public interface ITwoColumnData
    {
        string Left { get; }
        string Right { get; }
    }

    public interface IZoneList : IThreeColumnData
    {
        Zone[] GetZones();
        int MaxZones { get; }
        int Flow { get; }
        SensorOption Sensor { get; }
    }

    public enum SensorOption
    {
        EightValve,
        TwoSensor,
        ThreeSensor,
        None
    }
}

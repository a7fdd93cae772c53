/*
 * A plain mutable holder implementing IGraphPoint. Each property reads and writes its own private
 * int field with no validation or change notification, so any value, negatives included, is
 * accepted. Everyone holding the same instance sees the others' writes.
 */
namespace CircularGraph
{
    public class GraphPoint : IGraphPoint
    {
        private int _feet;
        private int _degree;
        private int _x;
        private int _y;

        public int Feet
        {
            get
            {
                return _feet;
            }

            set
            {
                _feet = value;
            }
        }

        public int Degree
        {
            get
            {
                return _degree;
            }

            set
            {
                _degree = value;
            }
        }

        public int X
        {
            get
            {
                return _x;
            }

            set
            {
                _x = value;
            }
        }

        public int Y
        {
            get
            {
                return _y;
            }

            set
            {
                _y = value;
            }
        }
    }
}

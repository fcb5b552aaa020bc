namespace AnalyticGeometry2D
{
    /// <summary>
    /// Plan point: x is world X, y is world Z. Equal by value, so a fresh Point(hi, ri) finds the
    /// room keyed by the same pair.
    /// </summary>
    public class Point
    {
        public float x;
        public float y;

        public Point(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override bool Equals(object obj)
        {
            return obj is Point p && p.x == x && p.y == y;
        }

        public override int GetHashCode()
        {
            return (x.GetHashCode() * 397) ^ y.GetHashCode();
        }

        public static bool operator ==(Point a, Point b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(Point a, Point b)
        {
            return !(a == b);
        }
    }
}

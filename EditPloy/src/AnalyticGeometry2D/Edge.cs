using UnityEngine;

namespace AnalyticGeometry2D
{
    /// <summary>
    /// Plan segment p1 -&gt; p2.
    /// </summary>
    public class Edge
    {
        const float Eps = 1e-4f;

        public Point p1;
        public Point p2;

        public Edge(Point p1, Point p2)
        {
            this.p1 = p1;
            this.p2 = p2;
        }

        public float Length
        {
            get { return Mathf.Sqrt((p2.x - p1.x) * (p2.x - p1.x) + (p2.y - p1.y) * (p2.y - p1.y)); }
        }

        /// <summary>
        /// Distance from p to the line through the edge (not clipped to the segment).
        /// </summary>
        public float DisToPoint(Point p)
        {
            Point f = FootPoint(p);
            return Mathf.Sqrt((p.x - f.x) * (p.x - f.x) + (p.y - f.y) * (p.y - f.y));
        }

        /// <summary>
        /// Perpendicular projection of p onto the line through the edge; it may lie outside the
        /// segment. A zero-length edge gives p1.
        /// </summary>
        public Point FootPoint(Point p)
        {
            float dx = p2.x - p1.x;
            float dy = p2.y - p1.y;
            float len2 = dx * dx + dy * dy;
            if (len2 == 0) return new Point(p1.x, p1.y);
            float t = ((p.x - p1.x) * dx + (p.y - p1.y) * dy) / len2;
            return new Point(p1.x + t * dx, p1.y + t * dy);
        }

        /// <summary>
        /// True when p lies on the segment, ends included, within a small tolerance.
        /// </summary>
        public bool PointOnEdge(Point p)
        {
            float len = Length;
            if (len == 0) return Mathf.Abs(p.x - p1.x) <= Eps && Mathf.Abs(p.y - p1.y) <= Eps;
            float dx = p2.x - p1.x;
            float dy = p2.y - p1.y;
            float cross = (p.x - p1.x) * dy - (p.y - p1.y) * dx;
            if (Mathf.Abs(cross) / len > Eps) return false;
            float t = ((p.x - p1.x) * dx + (p.y - p1.y) * dy) / (len * len);
            return t >= -Eps / len && t <= 1 + Eps / len;
        }

        /// <summary>
        /// A perpendicular of the edge (p1 -&gt; p2 turned 90 degrees to the left), not normalised.
        /// </summary>
        public Vector2 Normal()
        {
            return new Vector2(-(p2.y - p1.y), p2.x - p1.x);
        }
    }
}

// Stand-in for the mesh-editing framework the Zenrovik/EditPloy tools were ported from: tolerances, edges, planes, 2D helpers and flag constants.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    public enum EIntersection { None, Intersection, Adjacency }

    public static class EPolygonIntersection
    {
        public const EIntersection None = EIntersection.None;
    }

    public enum EPolygonFlag { None }

    public enum EElementType { Edge }

    public enum EToolGroup { Add }

    // Backward runs against the polygon normal, Forward along it.
    public enum EOppositeDirection { Backward, Forward }

    // The tools pass these both as named constants and as plain ints (-1, 1), so they are ints.
    public static class EDBResetFlags { public const int Vertex = 1; }
    public static class EDBMoveFlags { public const int ClearCache = 1; }
    public static class EDBTableFlags { public const int ClearCache = 1; public const int KeepUVIsland = 2; }
    public static class EDBCompileFlags { public const int Undo = 1; public const int UndefinedWithNoMod = 2; }
    // Canvas 0 holds the committed polygons, canvas 1 the polygons a tool is still editing.
    public static class EDBCanvasFlags { public const int Hole = 0; public const int Model = 1; }

    public static class Comparer
    {
        public const float Epsilon = 0.0001f;

        public static bool IsEquivalent(Vector3 a, Vector3 b)
        {
            return Mathf.Abs(a.x - b.x) < Epsilon && Mathf.Abs(a.y - b.y) < Epsilon && Mathf.Abs(a.z - b.z) < Epsilon;
        }

        public static bool IsEquivalent(float a, float b)
        {
            return Mathf.Abs(a - b) < Epsilon;
        }
    }

    // Orders positions by x, then y, then z, treating differences within the tolerance as equal.
    public class Vector3Comparer : IComparer<Vector3>
    {
        public int Compare(Vector3 a, Vector3 b)
        {
            if (Mathf.Abs(a.x - b.x) >= Comparer.Epsilon) return a.x < b.x ? -1 : 1;
            if (Mathf.Abs(a.y - b.y) >= Comparer.Epsilon) return a.y < b.y ? -1 : 1;
            if (Mathf.Abs(a.z - b.z) >= Comparer.Epsilon) return a.z < b.z ? -1 : 1;
            return 0;
        }
    }

    // Directed: an edge and its inverse are different keys.
    public class EdgeComparer : IComparer<Edge>
    {
        static readonly Vector3Comparer comparer_ = new Vector3Comparer();

        public int Compare(Edge a, Edge b)
        {
            int c = comparer_.Compare(a.p0, b.p0);
            return c != 0 ? c : comparer_.Compare(a.p1, b.p1);
        }
    }

    [Serializable]
    public class Edge
    {
        public Vector3 p0;
        public Vector3 p1;

        public Edge() { }

        public Edge(Vector3 p0, Vector3 p1)
        {
            this.p0 = p0;
            this.p1 = p1;
        }

        public Vector3 this[int index]
        {
            get { return index == 0 ? p0 : p1; }
            set { if (index == 0) p0 = value; else p1 = value; }
        }

        public Edge Clone()
        {
            return new Edge(p0, p1);
        }

        // Reverses this edge in place and returns it.
        public Edge Invert()
        {
            Vector3 t = p0;
            p0 = p1;
            p1 = t;
            return this;
        }

        public Vector3 GetDir()
        {
            return p1 - p0;
        }

        // Same start and same end.
        public bool IsEquivalent(Edge edge)
        {
            return Comparer.IsEquivalent(p0, edge.p0) && Comparer.IsEquivalent(p1, edge.p1);
        }

        // The edges share an end point.
        public bool IsConnected(Edge edge)
        {
            return Comparer.IsEquivalent(p0, edge.p0) || Comparer.IsEquivalent(p0, edge.p1)
                || Comparer.IsEquivalent(p1, edge.p0) || Comparer.IsEquivalent(p1, edge.p1);
        }

        public bool IsPoint()
        {
            return Comparer.IsEquivalent(p0, p1);
        }

        public bool IsSameDir(Edge edge)
        {
            if (IsPoint() || edge.IsPoint())
                return false;
            return Vector3.Dot(GetDir().normalized, edge.GetDir().normalized) > 1f - Comparer.Epsilon;
        }
    }

    // The plane dot(Normal, x) + Distance = 0.
    [Serializable]
    public class PlaneEx
    {
        Vector3 normal_;
        public float Distance { get; set; }

        public PlaneEx(Vector3 normal, Vector3 point)
        {
            normal_ = normal.normalized;
            Distance = -Vector3.Dot(normal_, point);
        }

        // Through three points, facing the side from which a, b, c run counter-clockwise.
        public PlaneEx(Vector3 a, Vector3 b, Vector3 c) : this(Vector3.Cross(b - a, c - a), a)
        {
        }

        public Vector3 Normal { get { return normal_; } }

        public PlaneEx Clone()
        {
            return new PlaneEx(normal_, normal_ * -Distance);
        }

        public void Invert()
        {
            normal_ = -normal_;
            Distance = -Distance;
        }

        public float GetDistanceToPoint(Vector3 p)
        {
            return Vector3.Dot(normal_, p) + Distance;
        }

        public bool IsPerpendicular(PlaneEx plane)
        {
            return Mathf.Abs(Vector3.Dot(normal_, plane.normal_)) < Comparer.Epsilon;
        }

        public bool IsParallel(PlaneEx plane)
        {
            return Mathf.Abs(Vector3.Dot(normal_, plane.normal_)) > 1f - Comparer.Epsilon;
        }

        public bool IsTowardSameDirection(PlaneEx plane)
        {
            return Vector3.Dot(normal_, plane.normal_) > 0f;
        }

        // Same facing and same place.
        public bool IsEquivalent(PlaneEx plane)
        {
            return Comparer.IsEquivalent(normal_, plane.normal_) && Comparer.IsEquivalent(Distance, plane.Distance);
        }

        // Same place, either facing.
        public bool IsCoplanar(PlaneEx plane)
        {
            return IsParallel(plane) && Comparer.IsEquivalent(GetDistanceToPoint(plane.normal_ * -plane.Distance), 0f);
        }

        // The vertex of the polygon closest to this plane along dir; distance is how far it is
        // (unsigned). Null when dir runs parallel to the plane or the polygon has no vertex.
        public PolygonVertex FindClosestDistance(SimplePolygon polygon, Vector3 dir, out float distance)
        {
            distance = 0f;
            float cos = Vector3.Dot(normal_, dir.normalized);
            if (Mathf.Abs(cos) < Comparer.Epsilon)
                return null;

            PolygonVertex closest = null;
            for (int i = 0; i < polygon.GetVertexCount(); i++)
            {
                PolygonVertex v = polygon.GetVertex(i);
                float d = Mathf.Abs(GetDistanceToPoint(v.pos) / cos);
                if (closest == null || d < distance)
                {
                    closest = v;
                    distance = d;
                }
            }
            return closest;
        }

        // In-plane axes u, v with u x v = Normal, so counter-clockwise about the normal stays
        // counter-clockwise in plane coordinates.
        void GetAxes(out Vector3 u, out Vector3 v)
        {
            Vector3 a = Mathf.Abs(normal_.x) < 0.9f ? new Vector3(1, 0, 0) : new Vector3(0, 1, 0);
            u = Vector3.Cross(normal_, a).normalized;
            v = Vector3.Cross(normal_, u);
        }

        public Vector2 ToPlaneCoord(Vector3 p)
        {
            GetAxes(out Vector3 u, out Vector3 v);
            Vector3 d = p - normal_ * -Distance;
            return new Vector2(Vector3.Dot(d, u), Vector3.Dot(d, v));
        }

        public Vector3 FromPlaneCoord(Vector2 p)
        {
            GetAxes(out Vector3 u, out Vector3 v);
            return normal_ * -Distance + u * p.x + v * p.y;
        }
    }

    public class IndexPair
    {
        public int I0;
        public int I1;

        public IndexPair(int i0, int i1)
        {
            I0 = i0;
            I1 = i1;
        }
    }

    public class Edge2D
    {
        public Vector2 p0;
        public Vector2 p1;

        public Edge2D(Vector2 p0, Vector2 p1)
        {
            this.p0 = p0;
            this.p1 = p1;
        }

        // True when the two segments touch or cross; point is where.
        public bool FindIntersection(Edge2D edge, out Vector2 point)
        {
            point = p0;
            Vector2 r = p1 - p0, s = edge.p1 - edge.p0, q = edge.p0 - p0;
            float d = Region2D.Cross(r, s);
            if (Mathf.Abs(d) <= 1e-9f)
            {
                // Parallel: they meet only when collinear and overlapping.
                if (Mathf.Abs(Region2D.Cross(q, r)) > Comparer.Epsilon * Region2D.Length(r))
                    return false;
                float rr = Region2D.Dot(r, r);
                if (rr < 1e-12f)
                    return false;
                float t0 = Region2D.Dot(q, r) / rr, t1 = Region2D.Dot(edge.p1 - p0, r) / rr;
                if (Math.Max(t0, t1) < -Comparer.Epsilon || Math.Min(t0, t1) > 1 + Comparer.Epsilon)
                    return false;
                point = p0 + r * Mathf.Clamp(Math.Max(Math.Min(t0, t1), 0f), 0f, 1f);
                return true;
            }
            float t = Region2D.Cross(q, s) / d, u = Region2D.Cross(q, r) / d;
            if (t < -Comparer.Epsilon || t > 1 + Comparer.Epsilon || u < -Comparer.Epsilon || u > 1 + Comparer.Epsilon)
                return false;
            point = p0 + r * t;
            return true;
        }
    }

    public class Line2D
    {
        public Vector2 point;
        public Vector2 normal;

        public Line2D(Edge2D edge)
        {
            point = edge.p0;
            Vector2 d = edge.p1 - edge.p0;
            float len = Region2D.Length(d);
            normal = len > 0 ? new Vector2(-d.y / len, d.x / len) : new Vector2(0, 0);
        }

        // Signed: positive on the side the normal points to.
        public float Distance(Vector2 p)
        {
            return Region2D.Dot(p - point, normal);
        }
    }

    public static class MathUtil
    {
        // A quadratic curve from the chord's start to its end, bent toward control, sampled at
        // segments + 1 points; length is the length of the sampled curve.
        public static bool CreateArc(Edge2D chord, Vector2 control, int segments, out List<Vector2> arc, out float length)
        {
            arc = null;
            length = 0f;
            if (segments < 1 || Region2D.Length(chord.p1 - chord.p0) < Comparer.Epsilon)
                return false;

            arc = new List<Vector2>();
            for (int i = 0; i <= segments; i++)
            {
                float t = (float)i / segments;
                Vector2 p = chord.p0 * ((1 - t) * (1 - t)) + control * (2 * (1 - t) * t) + chord.p1 * (t * t);
                if (i > 0)
                    length += Region2D.Length(p - arc[i - 1]);
                arc.Add(p);
            }
            return true;
        }
    }
}

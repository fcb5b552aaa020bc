// Stand-in for the mesh-editing framework the Zenrovik/EditPloy tools were ported from: a planar polygon kept as a loop of directed edges.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    public class PolygonVertex
    {
        public Vector3 pos;

        public PolygonVertex(Vector3 pos)
        {
            this.pos = pos;
        }
    }

    public class Segment
    {
        public List<Vector3> vertices = new List<Vector3>();
    }

    // Outer loop and holes of a polygon. Polygons of this stand-in have no holes.
    public class PolygonSegments
    {
        readonly SimplePolygon outside_;
        readonly List<Segment> holes_ = new List<Segment>();

        public PolygonSegments(SimplePolygon outside)
        {
            outside_ = outside;
        }

        public SimplePolygon GetOutsideLoopPolygon() { return outside_; }
        public int GetHoleCount() { return holes_.Count; }
        public Segment GetHole(int index) { return holes_[index]; }
        public SimplePolygon GetHolePolygon(int index) { return new SimplePolygon(holes_[index].vertices, null); }
    }

    [Serializable]
    public class SimplePolygon
    {
        // In loop order once closed: edge i runs from vertex i to vertex i + 1.
        List<Edge> edges_ = new List<Edge>();

        PlaneEx plane_;

        // Handed out as the polygon's own plane (callers clone it before changing it), taken in as a copy.
        public PlaneEx Plane
        {
            get { return plane_; }
            set { plane_ = value != null ? value.Clone() : null; }
        }

        public SimplePolygon() { }

        // A null plane is computed from the vertices.
        public SimplePolygon(List<Vector3> vertices, PlaneEx plane) : this(vertices, plane, false, EPolygonFlag.None) { }

        // open leaves out the edge from the last vertex back to the first.
        public SimplePolygon(List<Vector3> vertices, PlaneEx plane, bool open, EPolygonFlag flag)
        {
            int n = open ? vertices.Count - 1 : vertices.Count;
            for (int i = 0; i < n; i++)
                edges_.Add(new Edge(vertices[i], vertices[(i + 1) % vertices.Count]));
            Plane = plane ?? GetComputedPlane();
        }

        public SimplePolygon Clone()
        {
            var p = new SimplePolygon();
            foreach (var e in edges_)
                p.edges_.Add(e.Clone());
            p.plane_ = plane_ != null ? plane_.Clone() : null;
            return p;
        }

        // Reverses the loop and the plane in place and returns this.
        public SimplePolygon Invert()
        {
            var reversed = new List<Edge>();
            for (int i = edges_.Count - 1; i >= 0; i--)
                reversed.Add(edges_[i].Invert());
            edges_ = reversed;
            if (plane_ != null)
                plane_.Invert();
            return this;
        }

        public int GetVertexCount() { return edges_.Count; }
        public PolygonVertex GetVertex(int index) { return new PolygonVertex(edges_[index].p0); }

        public void SetPos(int index, Vector3 pos)
        {
            int prev = (index + edges_.Count - 1) % edges_.Count;
            if (Comparer.IsEquivalent(edges_[prev].p1, edges_[index].p0))
                edges_[prev].p1 = pos;
            edges_[index].p0 = pos;
        }

        public List<Vector3> GetPositions()
        {
            var list = new List<Vector3>();
            foreach (var e in edges_)
                list.Add(e.p0);
            return list;
        }

        void SetPositions(List<Vector3> positions)
        {
            edges_.Clear();
            for (int i = 0; i < positions.Count; i++)
                edges_.Add(new Edge(positions[i], positions[(i + 1) % positions.Count]));
        }

        public int GetEdgeCount() { return edges_.Count; }

        // A copy: changing it leaves the polygon alone.
        public Edge GetPureEdge(int index) { return edges_[index].Clone(); }

        public void AddEdge(Edge edge)
        {
            edges_.Add(edge.Clone());
            Chain();
        }

        public void RemoveEdge(Edge edge)
        {
            int i = FindEdgeIndex(edge);
            if (i >= 0)
                edges_.RemoveAt(i);
        }

        // Puts the edges in loop order, starting from the first, once they close a single loop.
        void Chain()
        {
            var rest = new List<Edge>(edges_);
            var ordered = new List<Edge> { rest[0] };
            rest.RemoveAt(0);
            while (rest.Count > 0)
            {
                int next = rest.FindIndex(e => Comparer.IsEquivalent(e.p0, ordered[ordered.Count - 1].p1));
                if (next < 0) return;
                ordered.Add(rest[next]);
                rest.RemoveAt(next);
            }
            if (Comparer.IsEquivalent(ordered[ordered.Count - 1].p1, ordered[0].p0))
                edges_ = ordered;
        }

        public int FindVertexIndex(Vector3 pos)
        {
            return edges_.FindIndex(e => Comparer.IsEquivalent(e.p0, pos));
        }

        // Directed match; -1 when missing.
        public int FindEdgeIndex(Edge edge)
        {
            return edges_.FindIndex(e => e.IsEquivalent(edge));
        }

        public bool ContainsEdge(Edge edge) { return FindEdgeIndex(edge) >= 0; }

        // Copies of the edges that start or end at pos.
        public List<Edge> FindEdgesConnectedToPos(Vector3 pos)
        {
            var list = new List<Edge>();
            foreach (var e in edges_)
                if (Comparer.IsEquivalent(e.p0, pos) || Comparer.IsEquivalent(e.p1, pos))
                    list.Add(e.Clone());
            return list;
        }

        public List<Edge> FindEdgesSharingPos(Vector3 pos) { return FindEdgesConnectedToPos(pos); }

        // The two edges at a vertex as vertex index pairs; null for an open polygon or a bad index.
        public List<IndexPair> FindEdgesWithVertexIndex(int index)
        {
            int n = edges_.Count;
            if (index < 0 || index >= n || IsOpen())
                return null;
            return new List<IndexPair> { new IndexPair((index + n - 1) % n, index), new IndexPair(index, (index + 1) % n) };
        }

        // Fewer than three edges, or edges that do not run round one loop.
        public bool IsOpen()
        {
            if (edges_.Count < 3)
                return true;
            for (int i = 0; i < edges_.Count; i++)
                if (!Comparer.IsEquivalent(edges_[i].p1, edges_[(i + 1) % edges_.Count].p0))
                    return true;
            return false;
        }

        // Closed, no zero-length edge, a computable plane; strict also asks every vertex to lie on it.
        public bool IsValid(bool strict)
        {
            if (IsOpen())
                return false;
            foreach (var e in edges_)
                if (e.IsPoint()) return false;
            PlaneEx plane = GetComputedPlane();
            if (plane == null)
                return false;
            if (strict)
                foreach (var e in edges_)
                    if (Mathf.Abs(plane.GetDistanceToPoint(e.p0)) > Comparer.Epsilon) return false;
            return true;
        }

        public bool IsNonplanarQuad()
        {
            if (edges_.Count != 4)
                return false;
            PlaneEx plane = GetComputedPlane();
            if (plane == null)
                return false;
            foreach (var e in edges_)
                if (Mathf.Abs(plane.GetDistanceToPoint(e.p0)) > Comparer.Epsilon) return true;
            return false;
        }

        public bool HasHoles() { return false; }
        public PolygonSegments Segments { get { return new PolygonSegments(this); } }

        // No UV layout is kept by this stand-in, so no polygon is unwrapped and there is nothing
        // to copy or reset.
        public bool IsUnwrapped() { return false; }
        public void ResetUVs() { }
        public void AssignMatUVInfo(SimplePolygon polygon) { }

        // Newell's normal; counter-clockwise vertices face the viewer. Null when degenerate.
        public PlaneEx GetComputedPlane()
        {
            if (edges_.Count < 3)
                return null;
            Vector3 n = Vector3.zero, c = Vector3.zero;
            foreach (var e in edges_)
            {
                n += new Vector3((e.p0.y - e.p1.y) * (e.p0.z + e.p1.z), (e.p0.z - e.p1.z) * (e.p0.x + e.p1.x), (e.p0.x - e.p1.x) * (e.p0.y + e.p1.y));
                c += e.p0;
            }
            if (n.magnitude < 1e-8f)
                return null;
            return new PlaneEx(n, c / edges_.Count);
        }

        PlaneEx AnyPlane { get { return plane_ ?? GetComputedPlane(); } }

        public void Project2Plane(PlaneEx plane)
        {
            foreach (var e in edges_)
            {
                e.p0 -= plane.Normal * plane.GetDistanceToPoint(e.p0);
                e.p1 -= plane.Normal * plane.GetDistanceToPoint(e.p1);
            }
            Plane = plane;
        }

        public List<Vector2> ToPlane(PlaneEx plane)
        {
            var list = new List<Vector2>();
            foreach (var e in edges_)
                list.Add(plane.ToPlaneCoord(e.p0));
            return list;
        }

        public bool IsPlaneEquivalent(SimplePolygon polygon)
        {
            return AnyPlane != null && polygon.AnyPlane != null && AnyPlane.IsEquivalent(polygon.AnyPlane);
        }

        // Same vertices in the same cyclic order.
        public bool IsEquivalent(SimplePolygon polygon)
        {
            int n = edges_.Count;
            if (polygon == null || polygon.edges_.Count != n || n == 0)
                return false;
            int k = polygon.FindVertexIndex(edges_[0].p0);
            if (k < 0)
                return false;
            for (int i = 0; i < n; i++)
                if (!Comparer.IsEquivalent(edges_[i].p0, polygon.edges_[(i + k) % n].p0)) return false;
            return true;
        }

        // Shares an edge, in either direction.
        public bool IsAdjacent(SimplePolygon polygon)
        {
            if (polygon == this)
                return false;
            foreach (var e in polygon.edges_)
                if (ContainsEdge(e) || ContainsEdge(e.Clone().Invert())) return true;
            return false;
        }

        // Every edge of polygon lies along an edge of this one.
        public bool AllEdgesIncluded(SimplePolygon polygon)
        {
            foreach (var e in polygon.edges_)
            {
                bool found = false;
                foreach (var f in edges_)
                    if (PointOnEdge(f, e.p0) && PointOnEdge(f, e.p1)) { found = true; break; }
                if (!found) return false;
            }
            return true;
        }

        static bool PointOnEdge(Edge edge, Vector3 p)
        {
            Vector3 d = edge.GetDir();
            float dd = Vector3.Dot(d, d);
            float t = dd > 0 ? Vector3.Dot(p - edge.p0, d) / dd : 0;
            return t >= -Comparer.Epsilon && t <= 1 + Comparer.Epsilon && Comparer.IsEquivalent(edge.p0 + d * t, p);
        }

        // Every position lies inside this polygon or on its outline.
        public bool AllVerticesIncluded(List<Vector3> vertices)
        {
            PlaneEx plane = AnyPlane;
            List<Vector2> loop = ToPlane(plane);
            foreach (var v in vertices)
            {
                bool onEdge = edges_.Exists(e => PointOnEdge(e, v));
                if (!onEdge && (Mathf.Abs(plane.GetDistanceToPoint(v)) > Comparer.Epsilon || !Region2D.Inside(loop, plane.ToPlaneCoord(v))))
                    return false;
            }
            return true;
        }

        // Removes the area of a coplanar polygon from this one. When nothing is left the polygon
        // becomes empty; when the rest falls apart only its first piece is kept.
        public void Subtract(SimplePolygon polygon)
        {
            PlaneEx plane = AnyPlane;
            if (plane == null || polygon.AnyPlane == null || !plane.IsCoplanar(polygon.AnyPlane))
                return;
            List<Vector2> a = ToPlane(plane), b = polygon.ToPlane(plane);
            var loops = Region2D.Trace(new List<List<Vector2>> { a, b }, p => Region2D.Inside(a, p) && !Region2D.Inside(b, p));
            var positions = new List<Vector3>();
            if (loops.Count > 0)
                foreach (var p in loops[0])
                    positions.Add(plane.FromPlaneCoord(p));
            SetPositions(positions);
        }

        // For two polygons on one plane (either facing): Intersection when their areas overlap,
        // Adjacency when they only share a piece of outline, None otherwise.
        public static EIntersection IntersectionTest(SimplePolygon polygon0, SimplePolygon polygon1)
        {
            if (polygon0.GetVertexCount() < 3 || polygon1.GetVertexCount() < 3)
                return EIntersection.None;
            PlaneEx plane = polygon0.AnyPlane;
            if (plane == null || polygon1.AnyPlane == null || !plane.IsCoplanar(polygon1.AnyPlane))
                return EIntersection.None;
            List<Vector2> a = polygon0.ToPlane(plane), b = polygon1.ToPlane(plane);
            if (Region2D.Overlap(a, b))
                return EIntersection.Intersection;
            return Region2D.ShareSegment(a, b) ? EIntersection.Adjacency : EIntersection.None;
        }
    }
}

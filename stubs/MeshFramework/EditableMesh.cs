// Stand-in for the mesh-editing framework the Zenrovik/EditPloy tools were ported from: the editable polygon mesh, its vertex table, canvases and UV islands.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    // Two shelves of polygons: canvas 0 holds the committed mesh, canvas 1 what a tool is still
    // editing. Canvas picks the shelf that adding, removing, finding and indexing act on; Clear
    // empties the editing shelf and MovePolygonsBetweenShelves commits it.
    public class EditableMesh
    {
        // The mesh being edited in the host; CanvasReconstructor() works on it.
        public static EditableMesh Active;

        readonly List<SimplePolygon>[] shelves_ = { new List<SimplePolygon>(), new List<SimplePolygon>() };
        public VertexDict Dict = new VertexDict();
        public int Canvas { get; set; }

        List<SimplePolygon> Shelf { get { return shelves_[Canvas]; } }

        public EditableMesh() { }

        // shared: the mesh holds the given polygon objects themselves, not copies.
        public EditableMesh(List<SimplePolygon> polygons, bool shared)
        {
            foreach (var p in polygons)
                AddPolygon(shared ? p : p.Clone());
        }

        public IEnumerable<SimplePolygon> AllPolygons()
        {
            foreach (var shelf in shelves_)
                foreach (var p in shelf)
                    yield return p;
        }

        public int GetPolygonCount() { return Shelf.Count; }
        public SimplePolygon GetPolygon(int index) { return Shelf[index]; }
        public void SetPolygon(int index, SimplePolygon polygon) { Shelf[index] = polygon; }

        // Polygons with fewer than three vertices are not kept.
        public void AddPolygon(SimplePolygon polygon)
        {
            if (polygon != null && polygon.GetVertexCount() >= 3 && !Shelf.Contains(polygon))
                Shelf.Add(polygon);
        }

        public void RemovePolygon(SimplePolygon polygon)
        {
            if (polygon != null && !Shelf.Remove(polygon))
                foreach (var shelf in shelves_)
                    shelf.Remove(polygon);
        }

        // Adds the area of a polygon as an exclusive or with the coplanar polygons it overlaps or
        // touches: shared areas cancel, touching ones merge. With subtract it only cuts its area
        // out of them. Results face like the first polygon met.
        public void AddExclusiveORPolygon(SimplePolygon polygon, bool subtract)
        {
            List<SimplePolygon> met = FindCoplanarMet(polygon);
            if (met.Count == 0)
            {
                if (!subtract) AddPolygon(polygon);
                return;
            }
            Replace(met, polygon, (loops, p) =>
            {
                bool inMet = false;
                for (int i = 0; i + 1 < loops.Count; i++)
                    if (Region2D.Inside(loops[i], p)) inMet = !inMet;
                bool inCut = Region2D.Inside(loops[loops.Count - 1], p);
                return subtract ? inMet && !inCut : inMet != inCut;
            });
        }

        // Adds a polygon and cuts its area out of the coplanar polygons it overlaps, so they split
        // around it.
        public void AddSplitPolygon(SimplePolygon polygon)
        {
            List<SimplePolygon> met = FindCoplanarMet(polygon);
            met.RemoveAll(q => SimplePolygon.IntersectionTest(q, polygon) != EIntersection.Intersection);
            if (met.Count > 0)
                Replace(met, polygon, (loops, p) =>
                {
                    for (int i = 0; i + 1 < loops.Count; i++)
                        if (Region2D.Inside(loops[i], p)) return !Region2D.Inside(loops[loops.Count - 1], p);
                    return false;
                });
            AddPolygon(polygon);
        }

        List<SimplePolygon> FindCoplanarMet(SimplePolygon polygon)
        {
            var met = new List<SimplePolygon>();
            foreach (var q in Shelf)
                if (q != polygon && SimplePolygon.IntersectionTest(q, polygon) != EIntersection.None)
                    met.Add(q);
            return met;
        }

        // Replaces the met polygons by the regions traced on the plane of the first: the loops are
        // their outlines and, last, the polygon's; inside tells which points of the plane are kept.
        void Replace(List<SimplePolygon> met, SimplePolygon polygon, Func<List<List<Vector2>>, Vector2, bool> inside)
        {
            PlaneEx plane = met[0].Plane;
            List<List<Vector2>> loops = met.ConvertAll(q => q.ToPlane(plane));
            loops.Add(polygon.ToPlane(plane));
            foreach (var q in met)
                Shelf.Remove(q);
            foreach (var loop in Region2D.Trace(loops, p => inside(loops, p)))
            {
                var positions = new List<Vector3>();
                foreach (var p in loop)
                    positions.Add(plane.FromPlaneCoord(p));
                AddPolygon(new SimplePolygon(positions, plane));
            }
        }

        public void MovePolygonsBetweenShelves(int flags)
        {
            MovePolygonsBetweenShelves(EDBCanvasFlags.Model, EDBCanvasFlags.Hole);
            if ((flags & EDBMoveFlags.ClearCache) != 0)
                Dict = new VertexDict();
        }

        public void MovePolygonsBetweenShelves(int from, int to)
        {
            shelves_[to].AddRange(shelves_[from]);
            shelves_[from].Clear();
        }

        // Empties the editing shelf (canvas 1); no UV data is kept, so KeepUVIsland changes nothing.
        public void Clear(int flags)
        {
            shelves_[EDBCanvasFlags.Model].Clear();
            if ((flags & EDBTableFlags.ClearCache) != 0)
                Dict = new VertexDict();
        }

        public EditableMesh Clone()
        {
            var mesh = new EditableMesh();
            mesh.ReplaceWith(this);
            return mesh;
        }

        // Takes copies of the other mesh's polygons on both shelves.
        public void ReplaceWith(EditableMesh mesh)
        {
            for (int s = 0; s < shelves_.Length; s++)
            {
                shelves_[s].Clear();
                foreach (var p in mesh.shelves_[s])
                    shelves_[s].Add(p.Clone());
            }
            Canvas = mesh.Canvas;
            Dict = new VertexDict();
        }

        // Directed edge.
        public List<SimplePolygon> FindPolygonsHavingEdge(Edge edge)
        {
            return NullIfEmpty(Shelf.FindAll(p => p.ContainsEdge(edge)));
        }

        public List<SimplePolygon> FindAdjacentPolygons(SimplePolygon polygon)
        {
            return NullIfEmpty(Shelf.FindAll(p => p != polygon && p.IsAdjacent(polygon)));
        }

        public List<SimplePolygon> FindNeighborPerpendicularPolygons(SimplePolygon polygon)
        {
            return NullIfEmpty(Shelf.FindAll(p => p != polygon && p.IsAdjacent(polygon) && p.Plane != null && p.Plane.IsPerpendicular(polygon.Plane)));
        }

        // Polygons lying on the plane and facing its way.
        public List<SimplePolygon> FindPolygons(PlaneEx plane)
        {
            return NullIfEmpty(Shelf.FindAll(p => p.Plane != null && p.Plane.IsEquivalent(plane)));
        }

        public SimplePolygon FindEquivalentPolygon(SimplePolygon polygon)
        {
            return polygon == null ? null : Shelf.Find(p => p.IsEquivalent(polygon));
        }

        // The nearest parallel polygon straight behind (Backward) or in front of (Forward) the
        // polygon whose outline, seen along the normal, overlaps it. It faces the other way, or
        // with scaled the same way. distance runs from plane to plane; 300000 when none is found.
        public SimplePolygon FindClosestOppositePolygon(SimplePolygon polygon, EOppositeDirection direction, bool scaled, out float distance)
        {
            distance = 300000f;
            PlaneEx plane = polygon.Plane;
            float sign = direction == EOppositeDirection.Forward ? 1f : -1f;
            List<Vector2> outline = polygon.ToPlane(plane);
            SimplePolygon closest = null;
            foreach (var p in Shelf)
            {
                PlaneEx other = p.Plane;
                if (p == polygon || other == null || Vector3.Dot(other.Normal, plane.Normal) * (scaled ? 1f : -1f) < 1f - Comparer.Epsilon)
                    continue;
                float d = sign * plane.GetDistanceToPoint(p.GetVertex(0).pos);
                if (d < -Comparer.Epsilon || d >= distance || !Region2D.Overlap(outline, p.ToPlane(plane)))
                    continue;
                closest = p;
                distance = Math.Max(d, 0f);
            }
            return closest;
        }

        // The nearest polygon the ray (in the mesh's space) passes through; distance is the ray
        // parameter of the hit. localToWorld is not needed for that and is not used.
        public SimplePolygon FindPolygon(Ray ray, out float distance, Matrix4x4 localToWorld)
        {
            distance = 0f;
            SimplePolygon closest = null;
            foreach (var p in Shelf)
            {
                PlaneEx plane = p.Plane;
                if (plane == null) continue;
                float cos = Vector3.Dot(plane.Normal, ray.direction);
                if (Mathf.Abs(cos) < 1e-6f) continue;
                float t = -plane.GetDistanceToPoint(ray.origin) / cos;
                if (t < 0 || (closest != null && t >= distance)) continue;
                if (!Region2D.Inside(p.ToPlane(plane), plane.ToPlaneCoord(ray.origin + ray.direction * t))) continue;
                closest = p;
                distance = t;
            }
            return closest;
        }

        static List<SimplePolygon> NullIfEmpty(List<SimplePolygon> list)
        {
            return list.Count > 0 ? list : null;
        }
    }

    public class VertexToken
    {
        public SimplePolygon polygon;
    }

    public class VertexInfo
    {
        public Vector3 pos;
        public List<VertexToken> tokens = new List<VertexToken>();
    }

    // Which polygons meet at each position of a mesh.
    public class VertexDict
    {
        readonly List<VertexInfo> vertices_ = new List<VertexInfo>();

        public void Reset(EditableMesh mesh, int flags)
        {
            vertices_.Clear();
            foreach (var polygon in mesh.AllPolygons())
                for (int i = 0; i < polygon.GetVertexCount(); i++)
                {
                    Vector3 pos = polygon.GetVertex(i).pos;
                    VertexInfo vi = FindVertexByPos(pos);
                    if (vi == null)
                    {
                        vi = new VertexInfo { pos = pos };
                        vertices_.Add(vi);
                    }
                    vi.tokens.Add(new VertexToken { polygon = polygon });
                }
        }

        public VertexInfo FindVertexByPos(Vector3 pos)
        {
            return vertices_.Find(v => Comparer.IsEquivalent(v.pos, pos));
        }
    }

    // Keeps a mesh's canvas for the length of a using block and puts it back at the end.
    public class CanvasReconstructor : IDisposable
    {
        readonly EditableMesh mesh_;
        readonly int canvas_;

        public CanvasReconstructor(EditableMesh mesh = null)
        {
            mesh_ = mesh ?? EditableMesh.Active;
            canvas_ = mesh_ != null ? mesh_.Canvas : 0;
        }

        public void Dispose()
        {
            if (mesh_ != null)
                mesh_.Canvas = canvas_;
        }
    }

    public class UVIsland
    {
        public List<SimplePolygon> polygons = new List<SimplePolygon>();

        public void AddPolygon(SimplePolygon polygon) { if (!polygons.Contains(polygon)) polygons.Add(polygon); }
        public void RemovePolygon(SimplePolygon polygon) { polygons.Remove(polygon); }
    }

    public class UVIslandManager
    {
        public List<UVIsland> islands = new List<UVIsland>();

        public UVIsland FindUVIsland(SimplePolygon polygon)
        {
            return islands.Find(i => i.polygons.Contains(polygon));
        }

        // A polygon not yet in an island gets an island of its own.
        public void AddPolygon(SimplePolygon polygon)
        {
            if (FindUVIsland(polygon) == null)
            {
                var island = new UVIsland();
                island.AddPolygon(polygon);
                islands.Add(island);
            }
        }
    }
}

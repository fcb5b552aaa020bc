// Stand-in for the mesh-editing framework the Zenrovik/EditPloy tools were ported from: editor, mirror, elevation and fill helpers.
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    public static class EditorUtil
    {
        // Host settings: SHIFT-click repeats the previous extrusion, CTRL-drag aligns the height
        // to the polygon under the mouse. The host sets them from its modifier keys.
        public static bool RepeatPreviousBehaviour = false;
        public static bool HeightAlignment = false;

        public static bool EnabledRepeatPreviousBehaviour() { return RepeatPreviousBehaviour; }
        public static bool EnabledHeightAlignment() { return HeightAlignment; }

        public static void WarningDialog(string message)
        {
            Debug.Log(message);
        }

        // canvas -1 searches the mesh's current canvas.
        public static SimplePolygon FindPolygonInEdMesh(int canvas, EditableMesh mesh, Ray ray, out float distance)
        {
            using (new CanvasReconstructor(mesh))
            {
                if (canvas >= 0)
                    mesh.Canvas = canvas;
                return mesh.FindPolygon(ray, out distance, default(Matrix4x4));
            }
        }

        public static SimplePolygon FindEquivalentPolygon(SimplePolygon polygon, List<SimplePolygon> polygons)
        {
            return polygons.Find(p => p.IsEquivalent(polygon));
        }

        public static bool ContainsPolygon(SimplePolygon polygon, List<SimplePolygon> polygons)
        {
            return polygons != null && polygons.Contains(polygon);
        }

        public static void RemoveNullPolygons(List<SimplePolygon> polygons)
        {
            polygons.RemoveAll(p => p == null);
        }

        public static SimplePolygon MakeTrianglePolygon(Vector3 a, Vector3 b, Vector3 c)
        {
            return new SimplePolygon(new List<Vector3> { a, b, c }, null);
        }

        public static bool ContainsPos(Vector3 pos, List<Vector3> positions)
        {
            return positions.Exists(p => Comparer.IsEquivalent(p, pos));
        }

        // Directed.
        public static bool ContainsEdge(Edge edge, List<Edge> edges)
        {
            return edges.Exists(e => e.IsEquivalent(edge));
        }

        // Drops repeats of a position, keeping its first place.
        public static void RemoveDuplicatedPositions(List<Vector3> positions)
        {
            for (int i = positions.Count - 1; i > 0; i--)
                for (int j = 0; j < i; j++)
                    if (Comparer.IsEquivalent(positions[i], positions[j]))
                    {
                        positions.RemoveAt(i);
                        break;
                    }
        }
    }

    // The host models no mirror plane, so nothing is mirrored or on one.
    public static class MirrorHelper
    {
        public static bool IsMirrored(SimplePolygon polygon) { return false; }
        public static bool IsOnMirrorPlane(SimplePolygon polygon) { return false; }
    }

    public static class ElevationHelper
    {
        // When the ray hits a polygon of the active mesh parallel to the plane, the height is
        // snapped to that polygon's level above the plane; otherwise it is left as it is.
        public static float AlignHeight(Ray ray, PlaneEx plane, float height)
        {
            if (EditableMesh.Active == null)
                return height;
            SimplePolygon hit = EditableMesh.Active.FindPolygon(ray, out float distance, default(Matrix4x4));
            if (hit == null || hit.Plane == null || !hit.Plane.IsParallel(plane))
                return height;
            return plane.GetDistanceToPoint(hit.GetVertex(0).pos);
        }
    }

    public static class FillTool
    {
        // The polygon running along edge0, across to edge1, along it and back to the start; null
        // when fewer than three distinct positions are left or they make no plane.
        public static SimplePolygon FillBetweenTwoEdges(Edge edge0, Edge edge1)
        {
            var positions = new List<Vector3> { edge0.p0, edge0.p1, edge1.p0, edge1.p1 };
            EditorUtil.RemoveDuplicatedPositions(positions);
            if (positions.Count < 3)
                return null;
            var polygon = new SimplePolygon(positions, null);
            return polygon.Plane != null ? polygon : null;
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// The editing session the mesh tools work in: the edited object and its polygons (Context),
    /// the selection, the mouse ray in the object's space and the current tool.
    /// </summary>
    public static class EditPolyEx
    {
        public static EditPolyContext Context = new EditPolyContext();
        public static Action taskAfterUpdate = null;

        public static ElementSet SelectedElements
        {
            get { return ElementSet.Active; }
        }

        /// <summary>
        /// The ray from Camera.main through the mouse, in the local space of the edited object
        /// (world space when there is none).
        /// </summary>
        public static Ray LocalRay
        {
            get
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Context.Target == null)
                {
                    return ray;
                }
                Vector3 p0 = Context.Target.transform.InverseTransformPoint(ray.origin);
                Vector3 p1 = Context.Target.transform.InverseTransformPoint(ray.origin + ray.direction);
                return new Ray(p0, p1 - p0);
            }
        }

        public static void SwitchToolToDefault()
        {
        }
    }

    public class EditPolyContext
    {
        /// <summary>
        /// The edited object; its MeshFilter shows the compiled polygons.
        /// </summary>
        public GameObject Target = null;
        public UVIslandManager UvIslandManager = new UVIslandManager();

        public EditableMesh EditableMesh
        {
            get { return EditableMesh.Active; }
            set { EditableMesh.Active = value; }
        }

        public VertexDict VertexDict
        {
            get
            {
                EditableMesh.Dict.Reset(EditableMesh, EDBResetFlags.Vertex);
                return EditableMesh.Dict;
            }
        }

        public Matrix4x4 LocalToWorldMatrix
        {
            get { return Target != null ? Target.transform.localToWorldMatrix : Matrix4x4.identity; }
        }

        public void CompileAll()
        {
            CompileModel(-1);
        }

        /// <summary>
        /// Rebuilds the target's mesh from every polygon on both canvases, each polygon cut into
        /// its own flat-shaded triangles. The flags make no difference here.
        /// </summary>
        public void CompileModel(int flags)
        {
            MeshFilter filter = Target != null ? Target.GetComponent<MeshFilter>() : null;
            if (filter == null || EditableMesh == null)
            {
                return;
            }
            List<Vector3> vertices = new List<Vector3>();
            List<int> triangles = new List<int>();
            foreach (SimplePolygon polygon in EditableMesh.AllPolygons())
            {
                PlaneEx plane = polygon.Plane ?? polygon.GetComputedPlane();
                if (plane == null)
                {
                    continue;
                }
                foreach (int i in Triangulate(polygon.ToPlane(plane)))
                {
                    triangles.Add(vertices.Count + i);
                }
                vertices.AddRange(polygon.GetPositions());
            }
            Mesh mesh = new Mesh();
            mesh.vertices = vertices.ToArray();
            mesh.triangles = triangles.ToArray();
            mesh.RecalculateBounds();
            filter.mesh = mesh;
        }

        static float Cross(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }

        /// <summary>
        /// Ear clipping of a counter-clockwise outline; returns index triples.
        /// </summary>
        static List<int> Triangulate(List<Vector2> points)
        {
            List<int> left = new List<int>();
            for (int i = 0; i < points.Count; i++)
            {
                left.Add(i);
            }
            List<int> result = new List<int>();
            while (left.Count > 3)
            {
                int ear = 0;
                for (int k = 0; k < left.Count; k++)
                {
                    Vector2 a = points[left[(k + left.Count - 1) % left.Count]], b = points[left[k]], c = points[left[(k + 1) % left.Count]];
                    if (Cross(b - a, c - b) <= 0)
                    {
                        continue;
                    }
                    bool empty = true;
                    foreach (int j in left)
                    {
                        Vector2 p = points[j];
                        if (j != left[k] && Cross(b - a, p - a) > 0 && Cross(c - b, p - b) > 0 && Cross(a - c, p - c) > 0)
                        {
                            empty = false;
                            break;
                        }
                    }
                    if (empty)
                    {
                        ear = k;
                        break;
                    }
                }
                // With no ear found (a degenerate outline) the first corner is cut anyway.
                result.Add(left[(ear + left.Count - 1) % left.Count]);
                result.Add(left[ear]);
                result.Add(left[(ear + 1) % left.Count]);
                left.RemoveAt(ear);
            }
            if (left.Count == 3)
            {
                result.AddRange(left);
            }
            return result;
        }
    }
}

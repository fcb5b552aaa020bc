// Stand-in for the netDxf library (DXF writing): a polygon mesh, written as one 3DFACE per triangle/quad.
using System.Collections.Generic;

namespace netDxf.Entities
{
    public class Mesh : EntityObject
    {
        public List<Vector3> Vertexes;
        public List<int[]> Faces;

        public Mesh(IEnumerable<Vector3> vertexes, IEnumerable<int[]> faces)
        {
            Vertexes = new List<Vector3>(vertexes);
            Faces = new List<int[]>(faces);
        }

        // Each face is a polygon of vertex indices: indices outside the vertex list are dropped, a face of
        // three or four corners is one 3DFACE, a larger one is split into a fan of triangles.
        internal override void Write(DxfWriter w)
        {
            foreach (int[] face in Faces)
            {
                var corners = new List<Vector3>();
                foreach (int i in face)
                    if (i >= 0 && i < Vertexes.Count) corners.Add(Vertexes[i]);
                if (corners.Count < 3) continue;
                if (corners.Count <= 4)
                {
                    WriteFace(w, corners[0], corners[1], corners[2], corners[corners.Count - 1]);
                    continue;
                }
                for (int k = 1; k + 1 < corners.Count; k++)
                    WriteFace(w, corners[0], corners[k], corners[k + 1], corners[k + 1]);
            }
        }

        void WriteFace(DxfWriter w, Vector3 a, Vector3 b, Vector3 c, Vector3 d)
        {
            w.Start("3DFACE", Color);
            w.Point(10, a.X, a.Y, a.Z);
            w.Point(11, b.X, b.Y, b.Z);
            w.Point(12, c.X, c.Y, c.Z);
            w.Point(13, d.X, d.Y, d.Z);
        }
    }
}

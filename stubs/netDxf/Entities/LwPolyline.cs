// Stand-in for the netDxf library (DXF writing): a 2D polyline, written as an R12 POLYLINE with VERTEX records.
using System.Collections.Generic;

namespace netDxf.Entities
{
    public class LwPolyline : EntityObject
    {
        public List<Vector2> Vertexes;
        public bool IsClosed;

        public LwPolyline(IEnumerable<Vector2> vertexes, bool isClosed)
        {
            Vertexes = new List<Vector2>(vertexes);
            IsClosed = isClosed;
        }

        internal override void Write(DxfWriter w)
        {
            w.Start("POLYLINE", Color);
            w.Pair(66, 1);
            w.Point(10, 0, 0);
            w.Pair(70, IsClosed ? 1 : 0);
            foreach (var v in Vertexes)
            {
                w.Start("VERTEX", Color);
                w.Point(10, v);
            }
            w.Start("SEQEND", Color);
        }
    }
}

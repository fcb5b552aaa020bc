// Stand-in for the netDxf library (DXF writing): a LINE.
namespace netDxf.Entities
{
    public class Line : EntityObject
    {
        public Vector2 StartPoint;
        public Vector2 EndPoint;

        public Line(Vector2 startPoint, Vector2 endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        internal override void Write(DxfWriter w) { w.Line(StartPoint, EndPoint, Color); }
    }
}

// Stand-in for the netDxf library (DXF writing): a 3DFACE in the XY plane.
namespace netDxf.Entities
{
    public class Face3d : EntityObject
    {
        public Vector2[] Vertexes;

        public Face3d(Vector2 first, Vector2 second, Vector2 third, Vector2 fourth)
        {
            Vertexes = new[] { first, second, third, fourth };
        }

        internal override void Write(DxfWriter w)
        {
            w.Start("3DFACE", Color);
            for (int i = 0; i < 4; i++) w.Point(10 + i, Vertexes[i]);
        }
    }
}

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// A polygon of the context's mesh, identified by its outline so that it can be found again
    /// after an undo has replaced the mesh's polygons with copies.
    /// </summary>
    public class PolygonAndID
    {
        SimplePolygon polygon_;

        public PolygonAndID(SimplePolygon polygon)
        {
            polygon_ = polygon;
        }

        public SimplePolygon Polygon
        {
            get { return polygon_; }
        }

        public void Invalidate()
        {
            EditableMesh mesh = EditPolyEx.Context.EditableMesh;
            SimplePolygon found = (mesh != null && polygon_ != null) ? mesh.FindEquivalentPolygon(polygon_) : null;
            if (found != null)
            {
                polygon_ = found;
            }
        }
    }
}

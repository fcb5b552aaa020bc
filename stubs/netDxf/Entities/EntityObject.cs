// Stand-in for the netDxf library (DXF writing): base of the drawing entities.
namespace netDxf.Entities
{
    public abstract class EntityObject
    {
        public AciColor Color { get; set; } = AciColor.ByLayer;

        internal abstract void Write(DxfWriter w);
    }
}

// Stand-in for the netDxf library (DXF writing): an AutoCAD Color Index colour (group 62).
namespace netDxf
{
    public class AciColor
    {
        public short Index;

        public AciColor(short index)
        {
            Index = index;
        }

        public static AciColor ByLayer { get { return new AciColor(256); } }
        public static AciColor Default { get { return new AciColor(7); } }
        public static AciColor Yellow { get { return new AciColor(2); } }
        public static AciColor Green { get { return new AciColor(3); } }
        public static AciColor Blue { get { return new AciColor(5); } }
    }
}

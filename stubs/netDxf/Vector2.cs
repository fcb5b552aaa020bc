// Stand-in for the netDxf library (DXF writing): a 2D point.
namespace netDxf
{
    public struct Vector2
    {
        public double X;
        public double Y;

        public Vector2(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}

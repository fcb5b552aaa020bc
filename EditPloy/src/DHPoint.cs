/// <summary>
/// Wall vertex of the drawn house (x = world X, y = world Z).
/// </summary>
public class DHPoint : AnalyticGeometry2D.Point
{
    public DHPoint(float x, float y) : base(x, y)
    {
    }
}

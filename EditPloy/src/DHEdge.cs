/// <summary>
/// Wall segment of the drawn house.
/// </summary>
public class DHEdge : AnalyticGeometry2D.Edge
{
    public DHEdge(DHPoint p1, DHPoint p2, float wallWidth, float wallHeight, EnumList.IsWall isWall) : base(p1, p2)
    {
    }
}

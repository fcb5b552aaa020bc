/// <summary>
/// Wall segment of the drawn house, with its thickness, height and wall kind.
/// </summary>
public class DHEdge : AnalyticGeometry2D.Edge
{
    public float wallWidth;
    public float wallHeight;
    public EnumList.IsWall isWall;

    public DHEdge(DHPoint p1, DHPoint p2, float wallWidth, float wallHeight, EnumList.IsWall isWall) : base(p1, p2)
    {
        this.wallWidth = wallWidth;
        this.wallHeight = wallHeight;
        this.isWall = isWall;
    }
}

using UnityEngine;

/// <summary>
/// Per-room render info: the centre at half wall height and the (min, max) vertex distance.
/// </summary>
public class RoomsRenderInfo
{
    public Vector3 center;
    public Vector2 wallMaxMin;

    public RoomsRenderInfo(Vector3 center, Vector2 wallMaxMin)
    {
        this.center = center;
        this.wallMaxMin = wallMaxMin;
    }
}

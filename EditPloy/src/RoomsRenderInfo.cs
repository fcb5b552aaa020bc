using UnityEngine;

/// <summary>
/// Per-room render info: the centre at half wall height.
/// </summary>
public class RoomsRenderInfo
{
    public Vector3 center;

    public RoomsRenderInfo(Vector3 center, Vector2 wallMaxMin)
    {
        this.center = center;
    }
}

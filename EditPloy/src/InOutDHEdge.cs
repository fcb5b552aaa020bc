using UnityEngine;

/// <summary>
/// Inner/outer wall-edge pair of a room; instanceObj is the generated 3D wall, which carries a
/// PolygonInfo.
/// </summary>
public class InOutDHEdge
{
    public GameObject instanceObj;
}

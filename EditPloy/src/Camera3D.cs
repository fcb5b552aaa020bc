using UnityEngine;

/// <summary>
/// 3D orbit camera rig.
/// </summary>
public class Camera3D
{
    /// <summary>
    /// Orbit pivot.
    /// </summary>
    public static Transform target;

    /// <summary>
    /// Makes the pivot if needed and puts it on the floor at the centre of the rooms
    /// (RenderManager's bounds).
    /// </summary>
    public static void Init()
    {
        if (target == null)
        {
            target = new GameObject("Camera3DTarget").transform;
        }
        RenderManager rm = Singleton<RenderManager>.Instance;
        target.position = new Vector3(rm.xCenter, 0, rm.yCenter);
    }
}

using UnityEngine;

/// <summary>
/// Structure element being edited.
/// </summary>
public class JieGouDrag
{
    /// <summary>
    /// Last selected structure; the DragRectMgr handles resize it (needs a BoxCollider).
    /// </summary>
    public static GameObject lastEelecObj;
}

using UnityEngine;

public class ReceiveMessage
{
    /// <summary>
    /// Size of the root canvas, for mapping screen points to UGUI positions.
    /// </summary>
    public static Vector2 m_CanvasSizeDelta = new Vector2(1920, 1080);

    /// <summary>
    /// Equips a placed model: the layer of its position code, colliders, selection, floor drag, undo
    /// record, outline and the mesh merger of material mode, and registers
    /// it. A new placement (restore false) then follows the cursor until it is dropped.
    /// </summary>
    public static void SetCompont(GameObject obj, string layerType, int type, bool restore)
    {
        ShareFunction.SetLayer(obj, AxisConversion.LayerOf(layerType));
        Ensure<BoxCollider>(obj);
        Ensure<MeshCollider>(obj);
        Ensure<ModelSelect>(obj);
        Ensure<TuoDongFloor>(obj);
        Ensure<TuoDongRecord>(obj);
        Ensure<OpenGLOutLine>(obj);
        Ensure<ComebinMesheDemo>(obj);
        if (!DataMgr.AllModelInfoList.Contains(obj))
            DataMgr.AllModelInfoList.Add(obj);
        if (!restore)
            DowningMoveCtr.follow = true;
    }

    static T Ensure<T>(GameObject obj) where T : Component
    {
        T component = obj.GetComponent<T>();
        return component != null ? component : obj.AddComponent<T>();
    }
}

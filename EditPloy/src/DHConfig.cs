using System.Collections;
using UnityEngine;

/// <summary>
/// House-drawing defaults, in metres.
/// </summary>
public class DHConfig : Singleton<DHConfig>
{
    public static float WallHeight = 2.8f;
    public static float wallWidth = 0.24f;
    // 尺寸线离墙的距离
    public static float slOffset = 0.5f;
    // 默认地板贴图 (Resources path)
    public static string DefaultFloorTex = "Textures/Main/DefaultFloor";

    /// <summary>
    /// 刷新地板贴图: puts the default floor texture on every floor of the house. Waits a frame
    /// first, so floors destroyed by a wipe are gone.
    /// </summary>
    public IEnumerator GetDefaultTex()
    {
        yield return null;
        Texture2D tex = Resources.Load<Texture2D>(DefaultFloorTex);
        if (tex == null) yield break;
        foreach (var item in HouseMng.floorObjs)
        {
            MeshRenderer renderer = item.Value ? item.Value.GetComponent<MeshRenderer>() : null;
            if (renderer) renderer.material.mainTexture = tex;
        }
    }
}

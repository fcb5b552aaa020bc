using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Material groups: one MatInfoEx per surface object, the latest one applied.
/// </summary>
public class MatsUtil : Singleton<MatsUtil>
{
    public List<MatInfoEx> matInfos = new List<MatInfoEx>();

    /// <summary>
    /// Keeps the settings for the surface and puts the first texture on its renderer.
    /// </summary>
    public void SetMat(MatInfoEx info)
    {
        matInfos.RemoveAll(m => m.obj == info.obj);
        matInfos.Add(info);
        if (info.obj == null || info.textures == null || info.textures.Count == 0)
            return;
        Renderer renderer = info.obj.GetComponent<Renderer>();
        if (renderer != null)
            renderer.material.mainTexture = info.textures[0];
    }

    public void Clear()
    {
        matInfos.Clear();
    }
}

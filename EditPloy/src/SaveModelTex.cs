/*
 * Writes texture images as PNG files into the shared cache folder and names each file by a hash of
 * the texture. ReadModelTextures does this for every main texture on a model and records each file
 * name against its material slot. SaveMap does the same for one texture and returns the file name.
 * A file is written only when no file of that name exists yet.
 */
using System.IO;
using BOCSSHOT;
using UnityEngine;

public class SaveModelTex
{
    /// <summary>
    /// 保存模型贴图
    /// </summary>
    public void ReadModelTextures(GameObject go)
    {
        Renderer[] goRenders = go.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < goRenders.Length; i++)
        {
            // Every material slot is checked; slots without a main texture are skipped and get no
            // entry.
            Material[] materials = goRenders[i].materials;

            for (int j = 0; j < materials.Length; j++)
            {
                Texture tex = materials[j].mainTexture;
                if (tex != null)
                {
                    // Width and height are joined as digits, so a texture named "wood" of 512×256
                    // gets the key "wood512256".
                    string widthHeight = tex.width.ToString() + tex.height.ToString();
                    string cacheKey;
                    if (tex.name.Length == 0)
                    {
                        // Unnamed textures get a fresh GUID, so each call writes a new file.
                        cacheKey = ShareFunction.GetGUID();
                    }
                    else
                    {
                        cacheKey = tex.name + widthHeight;
                    }
                    int keyHash = cacheKey.GetHashCode();
                    if (!File.Exists(Singleton<SaveModelTexture>.Instance.CyclePath + keyHash + (".png")))
                    {
                        SaveRenderTextureToPNG(tex, Singleton<SaveModelTexture>.Instance.CyclePath, keyHash + (".png"));
                    }

                    // Needs a BocsCyclesMaterial on each renderer that has a textured material;
                    // the slot index j maps to the cached file name.
                    goRenders[i].GetComponent<BocsCyclesMaterial>().matsMainTexture.Add(j, keyHash + (".png"));
                }
            }
        }
    }

    /// <summary>
    /// 保存Cycle材质的贴图
    /// </summary>
    public void SaveRenderTextureToPNG(Texture inputTex, string path, string name)
    {
        // A null texture or path writes nothing.
        if (inputTex == null || path == null)
        {
            return;
        }

        if (Directory.Exists(path) == false)
        {
            Directory.CreateDirectory(path);
        }

        RenderTexture temp = RenderTexture.GetTemporary(inputTex.width, inputTex.height, 0,
            RenderTextureFormat.Default);
        // Blitting into a temporary render texture lets ReadPixels copy the pixels without reading
        // the source texture directly.
        Graphics.Blit(inputTex, temp);
        RenderTexture.active = temp;
        Texture2D myTexture2D = new Texture2D(temp.width, temp.height, TextureFormat.ARGB32, false);
        // ReadPixels copies from RenderTexture.active, so the active texture must be set on the
        // line above first.
        myTexture2D.ReadPixels(new Rect(0, 0, temp.width, temp.height), 0, 0);
        byte[] bytes = myTexture2D.EncodeToPNG();
        var stream = new FileInfo(path + name).OpenWrite();
        stream.Write(bytes, 0, bytes.Length);
        stream.Flush();
        stream.Close();
        stream.Dispose();
        // Returns the temporary render texture to Unity's pool and destroys the CPU copy after the
        // file is written.
        RenderTexture.ReleaseTemporary(temp);
        Object.Destroy(myTexture2D);
    }

    /// <summary>
    /// 保存墙砖
    /// </summary>
    /// <param name="texture"></param>
    public string SaveMap(Texture texture)
    {
        if (texture != null)
        {
            string widthHeight = texture.width.ToString() + texture.height.ToString();
            string cacheKey;
            if (texture.name.Length == 0)
            {
                cacheKey = ShareFunction.GetGUID();
            }
            else
            {
                cacheKey = texture.name + widthHeight;
            }

            int keyHash = cacheKey.GetHashCode();
            if (!File.Exists(Singleton<SaveModelTexture>.Instance.CyclePath + keyHash + (".png")))
            {
                SaveRenderTextureToPNG(texture, Singleton<SaveModelTexture>.Instance.CyclePath, keyHash + (".png"));
            }

            // Returns only the file name; callers join it with CyclePath to get the full path.
            return keyHash + (".png");
        }

        return null;
    }
}

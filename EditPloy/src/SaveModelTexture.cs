/*
 * Owns the cache folder under Application.persistentDataPath used for saved model and skybox
 * images. SaveSkybox copies every skybox texture in Resources into a skybox subfolder, and
 * DelAssets empties a folder's top level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using AnalyticGeometry2D;

public class SaveModelTexture : Singleton<SaveModelTexture>
{
    /// <summary>
    /// custom下的模型贴图路径
    /// </summary>
    private string cyclePath;

    public string CyclePath
    {
        get
        {
            // Rebuilt on every read, and the folder is created if it does not exist.
            cyclePath = Application.persistentDataPath + "/ImageCache/";
            if (!Directory.Exists(Application.persistentDataPath + "/ImageCache/"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/ImageCache/");
            }
            return cyclePath;
        }
    }

    /// <summary>
    /// 天空盒贴图路径
    /// </summary>
    private string skyboxPath;
    public List<string> skyboxNames = new List<string>();

    /// <summary>
    /// 保存天光盒
    /// </summary>
    public void SaveSkybox()
    {
        UnityEngine.Object[] objs = Resources.LoadAll("Render/skybox", typeof(Texture));
        for (int i = 0; i < objs.Length; i++)
        {
            Texture tex = objs[i] as Texture;
            // Names are appended on each call, so calling twice lists every skybox twice.
            skyboxNames.Add(tex.name);
            Resources.Load($"Render/skybox/{tex.name}");
            if (!File.Exists(CyclePath + "skybox/" + tex.name + ".jpg"))
            {
                // Writes into the skybox subfolder, which the save method creates if needed, and
                // skips textures already saved.
                new SaveModelTex().SaveRenderTextureToPNG(tex, CyclePath + "skybox/", tex.name + ".jpg");
            }
        }
    }

    public void DelAssets(string path)
    {
        DirectoryInfo di = new DirectoryInfo(path);
        // Deletes only files directly in the folder; subfolders and their files are kept.
        FileInfo[] files = di.GetFiles("*.*", SearchOption.TopDirectoryOnly);
        foreach (FileInfo file in files)
        {
            file.Delete();
        }
    }
}

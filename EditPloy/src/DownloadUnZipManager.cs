/*
 * Downloads the asset file named in item json and stores it locally. DownloadUnzip draws progress
 * on a bar, then either unpacks a zip into persistentDataPath/OBJ/ or parses the body as json into
 * the json field, depending on type and name. When it unpacks, it records the name of an obj file
 * in path and skips entries that would land outside that folder. DeleteMeshJson removes the
 * unpacked files.
 */
using LitJson;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using ICSharpCode.SharpZipLib.Zip;
public class DownloadUnZipManager : Singleton<DownloadUnZipManager>
{
    /// <summary>
    /// Set only for wardrobe items whose name lacks 拉手 and 把手; otherwise it keeps its earlier
    /// value.
    /// </summary>
    public JsonData json;
    /// <summary>
    /// Name of the last unpacked file whose name contains "obj".
    /// </summary>
    public string path;
    private string cyclePathJson;
    public string CyclePathJson
    {
        // Each read creates the folder if it is missing, so callers can write into it straight
        // away.
        get
        {
            cyclePathJson = Application.persistentDataPath + "/" + "OBJ/";
            if (!Directory.Exists(Application.persistentDataPath + "/" + "OBJ/"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/" + "OBJ/");
            }
            return cyclePathJson;
        }
    }

    public IEnumerator DownloadUnzip(JsonData _json, GameObject pBar = null)
    {
        if (_json == null)
        {
            yield break;
        }
        string resPath = _json["data"]["file"].ToString();
        UnityWebRequest www = UnityWebRequest.Get(resPath);
        CommonUtils.SendHead(www);
        // The request is not awaited here; the loop below polls it at each end of frame so
        // progress can be drawn.
        www.SendWebRequest();
        Debug.Log(resPath);
        while (!www.isDone)
        {
            if (pBar != null)
            {
                // Progress is shown by scaling the bar's first child in y from 0 to 1.
                pBar.transform.GetChild(0).localScale = new Vector3(1, www.downloadProgress, 1);
            }
            yield return new WaitForEndOfFrame();
        }
        // On an error nothing is stored, and json and path keep their previous values.
        if (www.isDone && www.error == null)
        {
            if (pBar)
            {
                pBar.transform.GetChild(0).localScale = Vector3.one;
            }
            string filepath = Application.persistentDataPath;
            if (!Directory.Exists(filepath))
            {
                Directory.CreateDirectory(filepath);
            }
            switch (_json["data"]["type"].ToString())
            {
                case "model":
                    UnzipFile(www.downloadHandler.data);
                    break;
                case "wardrobe":
                    // Wardrobe items named with 拉手 or 把手 are unpacked as zips; other wardrobe
                    // items are read as json text.
                    if (_json["data"]["name"].ToString().Contains("拉手") || _json["data"]["name"].ToString().Contains("把手"))
                        UnzipFile(www.downloadHandler.data);
                    else
                        json = JsonMapper.ToObject(www.downloadHandler.text);
                    break;
                // Other types are downloaded but nothing is stored.
                default:
                    break;
            }
        }
        www.Dispose();
        yield return null;
    }
    private bool UnzipFile(byte[] zipByte)
    {
        if (zipByte == null) return false;
        return SaveZip(zipByte);
    }
    private bool SaveZip(byte[] zipByte, string password = null)
    {
        bool success = true;
        FileStream streamWriter = null;
        ZipInputStream zipInputStream = null;
        ZipEntry entry = null;
        if (!Directory.Exists(CyclePathJson))
        {
            Directory.CreateDirectory(CyclePathJson);
        }
        try
        {
            zipInputStream = new ZipInputStream(new MemoryStream(zipByte));
            if (!string.IsNullOrEmpty(password))
            {
                zipInputStream.Password = password;
            }
            while ((entry = zipInputStream.GetNextEntry()) != null)
            {
                if (!string.IsNullOrEmpty(entry.Name))
                {
                    string entryPath = Path.Combine(CyclePathJson, entry.Name);
                    //统一使用/分割目录
                    entryPath = entryPath.Replace('\\', '/');
                    // Path.Combine with a rooted entry name, or one holding "..", can point
                    // outside OBJ/; IsInsideFolder catches both, so "../x.obj" is skipped.
                    if (!IsInsideFolder(CyclePathJson, entryPath))
                    {
                        Debug.Log("跳过目录外的条目:" + entry.Name);
                        continue;
                    }
                    // Zip directory entries end with "/".
                    if (entryPath.EndsWith("/"))
                    {
                        if (!Directory.Exists(entryPath))
                        {
                            Directory.CreateDirectory(entryPath);
                        }
                    }
                    else
                    {
                        string[] pathParts = entryPath.Split('/');
                        string fileName = pathParts[pathParts.Length - 1];
                        // The match is a plain substring, so both "chair.obj" and "objtex.png"
                        // qualify, and the later entry in the zip wins.
                        if (fileName.Contains("obj"))
                        {
                            this.path = fileName;
                        }
                        // Overwrites an existing file. The parent directory is made when the zip
                        // has no entry of its own for it.
                        Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
                        streamWriter = File.Create(entryPath);
                        // Copies in 2048-byte chunks until Read returns 0 at the end of the entry.
                        int size = 2048;
                        byte[] data = new byte[size];
                        while (true)
                        {
                            size = zipInputStream.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }

                        }
                        streamWriter.Close();
                        streamWriter = null;
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log("错误:" + ex);
            success = false;
        }
        finally
        {
            // Closes a file left open when an exception struck in the middle of a copy.
            if (streamWriter != null)
            {
                streamWriter.Close();
                streamWriter.Dispose();
            }
            if (zipInputStream != null)
            {
                zipInputStream.Close();
                zipInputStream.Dispose();
            }
            if (entry != null)
            {
                entry = null;
            }

            System.GC.Collect();
            System.GC.Collect(1);
        }
        return success;
    }
    private static bool IsInsideFolder(string baseDir, string target)
    {
        string basePath = Path.GetFullPath(baseDir);
        // The trailing separator stops a sibling folder such as ".../OBJ2/x" from passing the
        // prefix test against ".../OBJ".
        if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            basePath += Path.DirectorySeparatorChar;
        }
        string fullPath = Path.GetFullPath(target);
        // Ordinal comparison, so a difference in case counts as outside.
        return fullPath.StartsWith(basePath, System.StringComparison.Ordinal);
    }
    /// <summary>
    /// 删除之前下载解压的obj
    /// </summary>
    public void DeleteMeshJson()
    {
        if (Directory.Exists(CyclePathJson))
        {
            DirectoryInfo dataDirectory = new DirectoryInfo(CyclePathJson);
            // Only files are deleted; subfolders stay behind, empty.
            FileInfo[] files = dataDirectory.GetFiles("*.*", SearchOption.AllDirectories);
            foreach (FileInfo file in files)
            {
                file.Delete();
            }
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Render album: the rendered pictures stored on the back end, one UI item (RawImage) each, and
/// the item of the render in progress.
/// </summary>
public class RendedTexturesList : Singleton<RendedTexturesList>
{
    /// <summary>
    /// True once the list was asked from the server; cleared so the next show reads it again.
    /// </summary>
    public bool readedTextures;
    private bool reading;
    /// <summary>
    /// Records of the server ({id, url, type, room, planid, token, time}).
    /// </summary>
    public List<JsonData> serverTextures = new List<JsonData>();
    /// <summary>
    /// Album items by render id.
    /// </summary>
    public Dictionary<string, GameObject> items = new Dictionary<string, GameObject>();
    /// <summary>
    /// Item of the render in progress: preview in its RawImage, progress in Image/Slider,
    /// Image/SurplusTime and Image/Ratio.
    /// </summary>
    public GameObject currRendUiItemGo;

    public void ReadServerTextures()
    {
        if (readedTextures)
            return;
        readedTextures = true;
        SystemEvt.StartCoroutineAction(ReadTextures());
    }

    private IEnumerator ReadTextures()
    {
        reading = true;
        UnityWebRequest www = UnityWebRequest.Get(IUrl._instance.renderList + "&token=" + script.loginRegister.LoginSucces.tokens);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        if (www.error == null)
        {
            JsonData data = JsonMapper.ToObject(www.downloadHandler.text);
            if (data["code"].ToString() == "200")
            {
                serverTextures.Clear();
                for (int i = 0; i < data["data"].Count; i++)
                {
                    serverTextures.Add(data["data"][i]);
                }
            }
        }
        else
        {
            Debug.LogError(www.error);
            // Lets the next show try again.
            readedTextures = false;
        }
        reading = false;
    }

    /// <summary>
    /// Fills the open album panel: one item per server picture (downloaded once) plus the item of
    /// the render in progress.
    /// </summary>
    public IEnumerator LoadJson()
    {
        ReadServerTextures();
        while (reading)
            yield return null;

        foreach (JsonData data in serverTextures.ToArray())
        {
            string id = data["id"].ToString();
            if (!items.ContainsKey(id))
            {
                GameObject item = NewItem();
                items[id] = item;
                UnityWebRequest www = UnityWebRequestTexture.GetTexture(data["url"].ToString());
                yield return www.SendWebRequest();
                if (www.error == null)
                    item.GetComponent<RawImage>().texture = DownloadHandlerTexture.GetContent(www);
                else
                    Debug.LogError(www.error);
            }
            ToAlbum(items[id]);
        }
        if (currRendUiItemGo != null)
            ToAlbum(currRendUiItemGo);
    }

    /// <summary>
    /// Adds the item of a new render.
    /// </summary>
    public void CreateUiItem()
    {
        currRendUiItemGo = NewItem();
        ToAlbum(currRendUiItemGo);
    }

    /// <summary>
    /// Uploads the finished picture as PNG with its type ("1" normal, "2" top, "3" VR) and the
    /// index of the room the camera stood in.
    /// </summary>
    public void WriteTextureToServer(string typeName, Texture2D image, int roomIndex)
    {
        WWWForm form = new WWWForm();
        form.AddField("token", script.loginRegister.LoginSucces.tokens ?? "");
        form.AddField("type", typeName);
        form.AddField("room", roomIndex.ToString());
        form.AddField("planid", script.loginRegister.LoginSucces.OrderID ?? "");
        form.AddField("img", Convert.ToBase64String(image.EncodeToPNG()));
        UnityWebRequest www = UnityWebRequest.Post(IUrl._instance.renderUpload, form);
        CommonUtils.SendHead(www);
        SystemEvt.StartCoroutineAction(Upload(www, currRendUiItemGo));
    }

    private IEnumerator Upload(UnityWebRequest www, GameObject item)
    {
        yield return www.SendWebRequest();
        if (www.error != null)
        {
            Debug.LogError(www.error);
            yield break;
        }
        JsonData data = JsonMapper.ToObject(www.downloadHandler.text);
        if (data["code"].ToString() != "200")
        {
            Debug.LogError(www.downloadHandler.text);
            yield break;
        }
        serverTextures.Add(data["data"]);
        if (item != null)
        {
            items[data["data"]["id"].ToString()] = item;
            // The picture is done, so its progress overlay goes.
            item.transform.Find("Image").gameObject.SetActive(false);
        }
    }

    private GameObject NewItem()
    {
        GameObject item = new GameObject("RendUiItem");
        item.AddComponent<RawImage>();
        Transform image = AddChild<Image>("Image", item.transform).transform;
        AddChild<Slider>("Slider", image);
        AddChild<Text>("SurplusTime", image);
        AddChild<Text>("Ratio", image);
        // The progress overlay shows once the render reports progress.
        image.gameObject.SetActive(false);
        return item;
    }

    private static T AddChild<T>(string name, Transform parent) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent, false);
        return child.AddComponent<T>();
    }

    /// <summary>
    /// Puts the item into the open album's list, if an album is open.
    /// </summary>
    private void ToAlbum(GameObject item)
    {
        UIRenderAlbum[] albums = Object.FindObjectsOfType<UIRenderAlbum>();
        if (albums.Length == 0)
            return;
        Transform content = albums[0].parent != null ? albums[0].parent : albums[0].transform;
        item.transform.SetParent(content, false);
    }
}

/*
 * Fetches a JSON descriptor for a model and, when it reports code 200 and a data.file link,
 * downloads and loads that file through TriLib, then hands the root object to a stored callback.
 * LoadM_P1 must run first, because it stores the callback and caller data that OnLoad reads when
 * TriLib finishes.
 */
using System.Collections;
using UnityEngine.Networking;
using System;
using TriLibCore;
using TriLibCore.Utils;
using UnityEngine;
using LitJson;
using TriLibCore.General;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class DIYDownLoadObj : ReadAssetBase // 基础的下载模型
{
    [SerializeField]
    protected AssetLoaderOptions _assetLoaderOptions;
    private AssetDownloadMgr.LoadModelCpl func;
    private object _data;
    protected override IEnumerator LoadingObj(string url)
    {
        string url_extension = FileUtils.GetFileExtension(url, false);
        // The extension taken from the link is passed so TriLib can pick a loader;
        // _downloadWithGet from the base class chooses GET or POST.
        yield return AssetDownloader.LoadModelFromUri(AssetDownloader.CreateWebRequest(url, _downloadWithGet? AssetDownloader.HttpRequestMethod.Get: AssetDownloader.HttpRequestMethod.Post, null, 2000), OnLoad, OnTexturesLoad, OnProgress, OnError, null, _assetLoaderOptions, null, url_extension); // 下载模型
    }

    protected override void OnLoad(object data)
    {
        AssetLoaderContext assetLoaderContext = data as AssetLoaderContext;
        base.OnLoad(assetLoaderContext);

        // If TriLib yields no root object, the callback is never called.
        if (assetLoaderContext.RootGameObject != null)
        {
            GameObject go = assetLoaderContext.RootGameObject;
            func?.Invoke(go, _data);
        }
    }

    /// <summary>
    /// The fields hold one callback per instance, which is why LoadModel makes a new object for
    /// each call.
    /// </summary>
    public IEnumerator LoadM_P1(string url, AssetDownloadMgr.LoadModelCpl _func, object data_)
    {
        func = _func;
        _data = data_;
        using UnityWebRequest www = UnityWebRequest.Get(url);
        CommonUtils.SendHead(www); // 发送头部
        yield return www.SendWebRequest();
        while (!www.isDone) { }
        if (www.isDone && www.error == null) // 请求数据完成
        {
            // 接口信息
            string[] codeArr = Regex.Split(url, "&goods_id=", RegexOptions.IgnoreCase);

            // Only a body naming both code and data is parsed; any other body ends the coroutine
            // without a callback.
            if (www.downloadHandler.text.Contains("code") && www.downloadHandler.text.Contains("data"))
            {          
                JsonData json = JsonMapper.ToObject(www.downloadHandler.text);
                // Any code other than "200" stops here, again leaving the callback uncalled.
                if (ReadJsonTool.Instance.Check_Json(json, "code") != "200")
                {
                    yield break;
                }
                if (ReadJsonTool.Instance.ContainsKey(json["data"], "file"))
                {
                    string modelUrl = json["data"]["file"].ToString(); // 模型下载链接
                    using UnityWebRequest modelRequest = UnityWebRequest.Get(modelUrl);
                    CommonUtils.SendHead(modelRequest); // 发送头部
                    modelRequest.SendWebRequest();
                    // LoadingObj issues its own TriLib request for the same link, so the result of
                    // modelRequest is not read; it is disposed at the end of this block.
                    SystemEvt.StartCoroutineAction(LoadingObj(modelUrl));
                }
            }
        }
    }
}

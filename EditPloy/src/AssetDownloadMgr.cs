/*
 * Gives a static entry point that starts a fresh DIYDownLoadObj coroutine for each call, which
 * later hands the loaded model and the caller's data to the callback.
 */
using UnityEngine;
using UnityEngine.Networking;
using DG.Tweening;
using TriLibCore;
using TriLibCore.Utils;
using LitJson;
using UnityEngine.UI;

public class AssetDownloadMgr : Singleton<AssetDownloadMgr>
{
    public delegate void LoadModelCpl(GameObject go, object data);
    public static void LoadModel(string url, LoadModelCpl func, object data)
    {
        SystemEvt.StartCoroutineAction(new DIYDownLoadObj().LoadM_P1(url, func, data));
    }
}

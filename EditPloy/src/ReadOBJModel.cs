/*
 * Downloads a model file with TriLib and places it in the scene. ReadObjM stores its arguments in
 * fields that the TriLib callbacks read later, creates a progress bar for new placements and
 * starts the download. OnLoad recenters the loaded root and hands it to InitObjModel or
 * InitDWModel by position code, choosing restore, new placement or replacement. OnError, and
 * OnLoad with a null root, just run the callback, and both destroy the progress bar.
 */
using LitJson;
using System.Collections;
using TriLibCore;
using TriLibCore.Utils;
using UnityEngine;


/// <summary>
/// 创建OBJ模型
/// </summary>
public class ReadOBJModel : ReadAssetBase
{
    [SerializeField]
    protected AssetLoaderOptions _assetLoaderOptions;

    /// <summary>
    /// Per-load state read by the callbacks; DownAssetController creates a new instance for each
    /// load, so loads do not share it.
    /// </summary>
    JsonData json;
    BaseStorageGood storageModelData;
    Transform replacedObj;
    GameObject pBar;
    System.Action callback;

    public IEnumerator ReadObjM(JsonData _json, BaseStorageGood _storageModelData, Transform _replacedObj = null, System.Action _callback = null)
    {
        json = _json;
        storageModelData = _storageModelData;
        replacedObj = _replacedObj;
        callback = _callback;
        pBar = null;
        // A restore gets no progress bar.
        if (storageModelData == null)
            pBar = new BaseInitGood().PBarControl(json);
        string file = json["data"]["file"].ToString();
        yield return LoadingObj(file);
    }

    protected override void OnLoad(object data)
    {
        var result = data as AssetLoaderContext;
        base.OnLoad(result);
        if (result.RootGameObject != null)
        {
            GameObject rootObj = result.RootGameObject;
            rootObj.transform.position = Vector3.zero;
            Singleton<AxisConversionNew>.Instance.ResetCenterPosition(rootObj);//模型轴心归零
            // Codes 1, 2, 3, 10 and 11 go to InitObjModel and codes 4 to 9 go to InitDWModel; any
            // other code is only logged.
            switch (json["data"]["position"].ToString())
            {
                case "1":
                case "2":
                case "3":
                case "10":
                case "11":
                    InitObjModel initObjModel = new InitObjModel();
                    initObjModel.layerType = json["data"]["position"].ToString();
                    // Restore takes precedence over replacement: replacedObj is checked only when
                    // there is no saved data.
                    if (storageModelData != null)
                    {
                        SystemEvt.StartCoroutineAction(initObjModel.RestoreModel(rootObj, json, storageModelData, callback));
                    }
                    else
                    {
                        if (replacedObj == null)//非替换模型
                        {
                            SystemEvt.StartCoroutineAction(initObjModel.InitCreateSuccess(rootObj, json, callback));
                        }
                        else  //替换模型
                        {
                            SystemEvt.StartCoroutineAction(initObjModel.ReplaceModel(rootObj, json, replacedObj, callback));
                        }
                    }
                    // Runs once the init coroutine has been started, and only if rootObj has a
                    // parent by then; the sizes are taken from that parent.
                    if (null != rootObj.transform.parent)
                    {
                        //保存物体下发之后的宽度长度数据
                        initObjModel.SaveObjOriginData(rootObj.transform.parent.gameObject);
                    }
                    break;
                case "4":
                case "5":
                case "6":
                case "7":
                case "8":
                case "9":
                    InitDWModel initDWModel = new InitDWModel();
                    initDWModel.layerType = json["data"]["position"].ToString();
                    if (storageModelData != null)
                    {
                        SystemEvt.StartCoroutineAction(initDWModel.RestoreModel(rootObj, json, storageModelData, callback));
                    }
                    else
                    {
                        // InitDWModel has no replace path, so replacedObj is ignored here.
                        SystemEvt.StartCoroutineAction(initDWModel.InitCreateSuccess(rootObj, json, callback)); //普通绘制
                    }
                    break;
                default:
                    Debug.Log("未分配的类型");
                    break;
            }
        }
        else
        {
            // Without a root the callback runs directly, so the caller's StopDown still happens.
            callback?.Invoke();
        }
        if (pBar)
            GameObject.Destroy(pBar);
    }

  
    protected override void OnError(object context)
    {
        base.OnError(context);
        // A failed download or parse also runs the callback and destroys the bar.
        callback?.Invoke();
        if (pBar)
            GameObject.Destroy(pBar);
    }

    protected override void OnTexturesLoad(object data)
    {
        
    }

    protected override void OnProgress(float value)
    {
        base.OnProgress(value);
        // Values above 0.99999 are skipped, so this path never fills the bar; the bar is destroyed
        // on load instead.
        if (pBar != null && value <= 0.99999f)
        {
            pBar.transform.GetChild(0).localScale = new Vector3(1, value, 1);
        }


    }


    protected override IEnumerator LoadingObj(string url)
    {
        // _downloadWithGet, from the base class, chooses GET or POST; the url's extension is
        // passed along with the request.
        var extension = FileUtils.GetFileExtension(url, false);
        yield return AssetDownloader.LoadModelFromUri(AssetDownloader.CreateWebRequest(url, _downloadWithGet ? AssetDownloader.HttpRequestMethod.Get : AssetDownloader.HttpRequestMethod.Post), OnLoad, OnTexturesLoad, OnProgress, OnError, null, _assetLoaderOptions, null,extension);
    }
}

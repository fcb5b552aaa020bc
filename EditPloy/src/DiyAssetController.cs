/*
 * Downloads a custom closet's structure file, rebuilds the model from it and places it in the
 * scene. LoadBlock fetches the file while driving an optional progress bar. LoadCloset then parses
 * it, waits for RegainModel to finish the sub-models, parents the result under a group for the
 * current project and hands it to InitDiyModel. Branches that find nothing to load invoke the
 * callback directly.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;
using System;
using TriLibCore.Utils;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;

public class DiyAssetController : ReadAssetBase
{
    public Transform YiGui;
    public Transform ChuGui;
    private JsonData _json;
    public IEnumerator LoadBlock(JsonData json, BaseStorageGood baseStorageModel, Action callback)
    {
        if (ReadJsonTool.Instance.ContainsKey(json["data"], "file")) // 如果包含下载链接
        {
            GameObject pBar = null;
            // A progress bar is made only for a first placement; when stored data is being
            // replaced there is none.
            if (baseStorageModel == null)
            {
                pBar = new BaseInitGood().PBarControl(json);
            }
            string modelUrl = json["data"]["file"].ToString(); // 模型下载链接
            using UnityWebRequest www = UnityWebRequest.Get(modelUrl);
            CommonUtils.SendHead(www); // 发送头部
            www.SendWebRequest();
            while (!www.isDone)
            {
                // The bar's first child is scaled on y by the download progress from 0 to 1, so
                // 0.4 shows it 40 percent full; it is updated once per frame.
                if (pBar != null) { pBar.transform.GetChild(0).localScale = new Vector3(1, www.downloadProgress, 1); }
                yield return new WaitForEndOfFrame();
            }

            if (www.error == null)
            {
                if (pBar) { pBar.transform.GetChild(0).localScale = Vector3.one; }

                // Only wardrobe or cupboard items not named as handles parse the response;
                // otherwise _json keeps its earlier value, possibly null, and that is what
                // LoadCloset receives.
                if (json["data"]["type"].ToString() == "wardrobe" || json["data"]["type"].ToString() == "cupboard")
                {
                    if (!json["data"]["name"].ToString().Contains("拉手") && !json["data"]["name"].ToString().Contains("把手"))
                    {
                        _json = JsonMapper.ToObject(www.downloadHandler.text);
                    }
                }

                yield return LoadCloset(json, _json, pBar, baseStorageModel, callback);
            }
            else
            {
                if (pBar) GameObject.Destroy(pBar);
                callback?.Invoke();
            }
        }
        else
        {
            callback?.Invoke();
        }
    }
    private IEnumerator LoadCloset(JsonData json, JsonData jsonObj, GameObject pBar, BaseStorageGood baseStorageModel, Action callback)
    {
        string urlStr = json["data"]["file"].ToString();
        Debug.Log(urlStr);
        ReadJsonTool.Instance.ParseJson(urlStr, jsonObj);
        GameObject closet = RegainModel.Instance.Regain(urlStr);
        // Waits one frame at a time until the loaded count meets the total; if they never meet,
        // nothing after this runs and the callback isn't called.
        while (RegainModel.loadEndCout != RegainModel.allModelCout)
        {
            yield return new WaitForEndOfFrame();
        }
         
        if (pBar) GameObject.Destroy(pBar);

        AxisConversionNew.Instance.ResetCenterPosition(closet, null);
        if (ReadJsonTool.Instance.zeroSubModelsDataDic.ContainsKey(urlStr))
        {
            OneSubModels info = ReadJsonTool.Instance.zeroSubModelsDataDic[urlStr];
            closet.name = info.modelName;
            Vector3 boxSize = ReadJsonTool.Instance.zeroSubModelsDataDic[urlStr].boxSize / 1000;
            switch (EnumList.payProject)
            {
                case EnumList.PayProjec.YiGui:
                    // The YiGui group is found by path each time and created if it is missing;
                    // ChuGui below is cached in the field and only created while it is null.
                    if (GameObject.Find("ROOT/YiGui") == null) { YiGui = new GameObject("YiGui").transform; }
                    else { YiGui = GameObject.Find("ROOT/YiGui").transform; }
                    YiGui.SetParent(HouseMng.Root);
                    closet.transform.SetParent(YiGui, false);
                    break;
                case EnumList.PayProjec.ChuGui:
                    if (ChuGui == null)
                    {
                        ChuGui = new GameObject("ChuGui").transform;
                        ChuGui.SetParent(HouseMng.Root);
                    }
                    closet.transform.SetParent(ChuGui, false);
                    break;
            }

            string position = json["data"]["position"].ToString();
            InitDiyModel initDiyModel = new InitDiyModel();

            initDiyModel.layerType = "0";
            // Stored data means an edit of an existing closet and goes to RestoreModel; otherwise
            // it is a first download and goes to InitCreateSuccess.
            if (baseStorageModel != null) // 编辑换背板
            {
                yield return initDiyModel.RestoreModel(closet, json, baseStorageModel, callback);
            }
            else // 首次下载
            {
                yield return initDiyModel.InitCreateSuccess(closet, json, callback);
            }
        }
        else
        {
            callback?.Invoke();
        }
    }
}

/*
 * Fetches a catalogue item's info by id and hands it to the loader for its type. Each load is one
 * instance, and its running coroutine is registered in the static loadings set through
 * DownCoroutine, so Loaded reports whether any load is still pending. Loads end in StopDown, which
 * stops the coroutine and unregisters it. On success StopDown is passed to the loader as its
 * callback; on failure it is called directly.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class DownAssetController
{
    public static GameObject Model;

    public static GameObject GroupModel;
    /// <summary>
    /// True when no registered load remains, including when none was ever started.
    /// </summary>
    public static bool Loaded() { return loadings.Count <= 0; }
    public static void ClearDown()
    {
        // Iterates over a copy because StopDown removes each item from loadings through the
        // DownCoroutine setter.
        foreach (var item in new HashSet<DownAssetController>(loadings))
        {
            loadings.Remove(item);
            item.StopDown(null);
        }
        loadings = new HashSet<DownAssetController>();
    }
    public static HashSet<DownAssetController> loadings = new HashSet<DownAssetController>();
    private Coroutine coroutine;
    /// <summary>
    /// Setting a coroutine registers this load; setting null unregisters it.
    /// </summary>
    public Coroutine DownCoroutine
    {
        get { return coroutine; }
        set
        {
            if (value != null) loadings.Add(this);
            else loadings.Remove(this);
            coroutine = value;
        }
    }

    public void StopDown(BaseStorageGood storageModelData = null)
    {
        // Advances UIWaitFor's counter only for loads that restore saved data.
        if (storageModelData != null)
            UIWaitFor.m_currNum++;

        SystemEvt.StopCoroutineCorouDelgate(DownCoroutine);
        DownCoroutine = null;
    }

    /// <summary>
    /// 读取模型
    /// </summary>
    /// <param name="id"></param>
    /// <param name="showCurs"></param>
    /// <param name="storageModelData"></param>
    /// <returns></returns>
    public void LoadGood(string id, bool showCurs = false, BaseStorageGood storageModelData = null, Transform trans = null, EnumList.ProgramMapType programMapType = EnumList.ProgramMapType.WuFengZhiPu, System.Action<Texture2D> actionTex = null, System.Action<GameObject> actionObj = null)
    {
        // The assignment runs only after the start call returns, so a StopDown reached before that
        // point would be undone here and leave the load registered.
        DownCoroutine = SystemEvt.StartCoroutineCorouDelgate(_LoadGood(id, showCurs, storageModelData, trans, programMapType, actionTex, actionObj));
    }
    private IEnumerator _LoadGood(string id, bool showCurs, BaseStorageGood storageModelData, Transform trans, EnumList.ProgramMapType programMapType, System.Action<Texture2D> actionTex, System.Action<GameObject> actionObj)
    {
        // This id is never requested and counts as finished on the next frame, once LoadGood has
        // registered the coroutine.
        if (id == "R75RRIRTVXEV")
        {
            yield return null;
            StopDown(storageModelData);
            yield break;
        }

        // The token and the id are appended to the goods_info url as query values.
        UnityWebRequest www = UnityWebRequest.Get(IUrl._instance.goods_info + "&id=" + id + "&token=" + script.loginRegister.LoginSucces.tokens);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        if (www.error != null)
        {
            www.Abort();
            Debug.Log(www.error);
            StopDown(storageModelData);
        }
        else if (www.isDone)
        {
            JsonData json = JsonMapper.ToObject(www.downloadHandler.text);
            // A response whose code is not "200" is logged and ends the load.
            if (json["code"].ToString() == "200")
            {
                string _id = json["data"]["id"].ToString();
                // BuildAsset keeps ids and names in parallel lists the first time an id is seen,
                // plus a per-id count: a third load of one id leaves countDic at 3.
                if (BuildAsset.excelIDs.Contains(_id))
                {
                    BuildAsset.countDic[_id] += 1;
                }
                else
                {
                    BuildAsset.excelIDs.Add(_id);
                    BuildAsset.excelNames.Add(json["data"]["name"].ToString());
                    BuildAsset.countDic[_id] = 1;
                }
                // StopDown is left to the loader's callback here, so the load stays registered
                // until the asset finishes.
                yield return LoadGoodforJson(json, showCurs, storageModelData, trans, programMapType, actionTex, actionObj);
            }
            else
            {
                Debug.Log(json["code"].ToString());
                StopDown(storageModelData);
            }

        }
        // Reached on every path except the early id branch, after any loader has finished.
        www.Dispose();
    }
    /// <summary>
    /// 请求到json后调用
    /// </summary>
    /// <param name="json"></param>
    /// <param name="showCurs"></param>
    /// <returns></returns>
    private IEnumerator LoadGoodforJson(JsonData json, bool showCurs, BaseStorageGood storageModelData, Transform trans, EnumList.ProgramMapType programMapType, System.Action<Texture2D> actionTex, System.Action<GameObject> actionObj)
    {
        // A missing type ends the load without requesting the asset.
        if (json == null || !ReadJsonTool.Instance.ContainsKey(json["data"], "type"))
        {
            StopDown(storageModelData);
            yield break;
        }

        string type = json["data"]["type"].ToString();
        string guid = json["data"]["guid"].ToString();
        switch (type)
        {
            case "tile":   //瓷砖
                // Every known type passes StopDown as the completion callback, so the load stays
                // registered until the loader calls it.
                yield return new DownTextures().DownTex(json, storageModelData, guid, showCurs, programMapType, actionTex, () =>
                {
                    StopDown(storageModelData);
                });
                yield break;
            case "model":
                yield return new ReadOBJModel().ReadObjM(json, storageModelData, trans, () => {
                    StopDown(storageModelData);
                });
                yield break;
            case "cupboard":  //橱柜，衣柜
            case "wardrobe":
                yield return new DiyAssetController().LoadBlock(json, storageModelData, () =>
                {
                    StopDown(storageModelData);
                });
                yield break;
            // Unknown types end the load at once.
            default:
                StopDown(storageModelData);
                Debug.Log("未分配的类型");
                yield break;
        }
    }
}

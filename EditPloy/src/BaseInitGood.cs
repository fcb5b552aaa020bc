/*
 * Shared base for the classes that turn a loaded asset into a scene object. The virtual coroutines
 * here only yield once and do nothing else. The concrete helpers create a download progress bar,
 * attach a fetched thumbnail through ModelInfo, and record an object's measured size and pose in
 * ModeOriInfo. PBarControl also sets layerType, which the instance keeps afterwards.
 */
using LitJson;
using System.Collections;
using UnityEngine;

public class BaseInitGood
{
    public static GameObject downingMoveCtrObj;
    /// <summary>
    /// Position code taken from the asset json; PBarControl overwrites it with data.position.
    /// </summary>
    public string layerType = "1";
    /// <summary>
    /// 普通绘制
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="json"></param>
    /// <returns></returns>
    public virtual IEnumerator InitCreateSuccess(System.Object obj, JsonData json, System.Action callback = null)
    {
        yield return null;
    }
    /// <summary>
    /// 替换材质
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="json"></param>
    /// <param name="action"></param>
    /// <returns></returns>
    public virtual IEnumerator InitCreateSuccess(System.Object obj, JsonData json, EnumList.ProgramMapType programMapType = EnumList.ProgramMapType.WuFengZhiPu, System.Action<Texture2D> action = null, System.Action callback = null)
    {
        yield return null;
    }
    /// <summary>
    /// 替换拉手
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="json"></param>
    /// <param name="action"></param>
    /// <returns></returns>
    public virtual IEnumerator InitCreateSuccess(System.Object obj, JsonData json, System.Action<GameObject> action = null, System.Action callback = null)
    {
        yield return null;
    }

    public virtual IEnumerator RestoreModel(System.Object obj, JsonData json, BaseStorageGood storageModelData, System.Action callback = null)
    {
        yield return null;
    }
    /// <summary>
    /// 加载图片
    /// </summary>
    /// <param name="url"></param>
    /// <param name="info"></param>
    /// <param name="obj"></param>
    /// <returns></returns>
    public IEnumerator LoadProfileImage(string url, MessageDef.CurrentGoodInfo info, GameObject obj)
    {
        // The texture download is stepped by hand, one step per end of frame, and its last yielded
        // value is taken as the result.
        var e = new DownTextures().GetTextur(url);
        while (e.MoveNext())
        {
            yield return new WaitForEndOfFrame();
        }
        // The as-cast gives null when the final value is not a Texture; ModelInfo is added either
        // way.
        info.m_texture = e.Current as Texture;
        obj.AddComponent<ModelInfo>().info = info;
    }

    /// <summary>
    /// 进度管理
    /// </summary>
    /// <param name="jsonP"></param>
    /// <returns></returns>
    public GameObject PBarControl(JsonData jsonP)
    {
        GameObject pBar = null;
        layerType = jsonP["data"]["position"].ToString();
        // int.Parse throws if data.id is not an integer string.
        pBar = CommonUtils.LoadProgressbar(int.Parse(jsonP["data"]["id"].ToString()), jsonP["data"]["name"].ToString(), "0");
        pBar.tag = "pBar";
        // DowningMoveCtr.obj is static, so a later PBarControl call replaces it.
        DowningMoveCtr.obj = pBar;
        pBar.AddComponent<DowningMoveCtr>().layer = layerType;
        // Only positions "0" and "1" activate the bar here; for any other code it keeps whatever
        // active state CommonUtils gave it.
        switch (layerType)
        {
            case "0":
            case "1":
                pBar.SetActive(true);
                break;
        }
        return pBar;
    }

    public void SaveObjOriginData(GameObject obj)
    {
        // ModeOriInfo is added even when the object has no MeshFilter, and in that case it is left
        // without modelOriData.
        ModeOriInfo info = obj.AddComponent<ModeOriInfo>();
        if (obj.GetComponent<MeshFilter>() == null)//缺失MeshFilter判断
            return;
        // Sizes are world-scaled bounds times 1000, rounded, passed in x, z, y order; e.g.
        // lossyScale.x 2 with a bounds width of 0.45 gives 900. The y rotation is cast to int, so
        // 89.9 becomes 89.
        ModelOriData oriData = new ModelOriData(Mathf.Round(obj.transform.lossyScale.x * obj.GetComponent<MeshFilter>().mesh.bounds.size.x * 1000),
                                            Mathf.Round(obj.transform.lossyScale.z * obj.GetComponent<MeshFilter>().mesh.bounds.size.z * 1000),
                                            Mathf.Round(obj.transform.lossyScale.y * obj.GetComponent<MeshFilter>().mesh.bounds.size.y * 1000),
                                            (int)obj.transform.eulerAngles.y,
                                            Mathf.Round(obj.transform.position.y * 1000),
                                            obj.transform.localScale
                                            );
        info.modelOriData = oriData;
    }
}

using System;
using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// Sets up a door/window model (positions "4"–"9") once its download finishes: wrapped and sized,
/// made a door/window of its kind, given its info, then the callback releases the download.
/// </summary>
public class InitDWModel : BaseInitGood
{
    public override IEnumerator InitCreateSuccess(object _obj, JsonData json, Action callback)
    {
        GameObject obj = CreateDW(_obj, json, false);
        yield return LoadProfileImage(json["data"]["img"].ToString(), Info(json), obj);
        callback?.Invoke();
    }

    public override IEnumerator RestoreModel(object _obj, JsonData json, BaseStorageGood storageModelData, Action callback)
    {
        GameObject obj = CreateDW(_obj, json, true);
        GoodData data = storageModelData as GoodData;
        obj.transform.eulerAngles = data.angle;
        obj.transform.localScale = data.scale;
        obj.transform.position = data.position;
        yield return LoadProfileImage(json["data"]["img"].ToString(), Info(json), obj);
        callback?.Invoke();
    }

    GameObject CreateDW(object model, JsonData json, bool restore)
    {
        return Singleton<DWManager>.Instance.CreateDW(DWManager.kinds[int.Parse(layerType) - 4], json["data"]["guid"].ToString(), AxisConversion.ResetCenterPosition(model as GameObject, layerType), restore);
    }

    MessageDef.CurrentGoodInfo Info(JsonData json)
    {
        return new MessageDef.CurrentGoodInfo { json = json["data"], type = layerType };
    }
}

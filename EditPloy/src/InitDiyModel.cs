/*
 * Sets up a freshly built closet for placement. It links a new DowningMoveCtr to the model through
 * a shared HitInfo, gives the model a box collider sized from ClosetTools data, stands it on the
 * ground and records its info for undo and components. RestoreModel runs the callback only when
 * stored data is given.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using System;
using TriLibCore.Utils;
using static UnityEngine.Networking.UnityWebRequest;
using UnityEngine.Networking;

using UnityEngine.UI;


public class InitDiyModel : BaseInitGood
{
    public override IEnumerator InitCreateSuccess(object _obj, JsonData json, Action callback)
    {
        GameObject obj = (_obj as GameObject);
        HitInfo hitInfo = new HitInfo();
        downingMoveCtrObj = new GameObject("DowningMoveCtr");
        downingMoveCtrObj.AddComponent<DowningMoveCtr>().hitInfo = hitInfo;
        downingMoveCtrObj.GetComponent<DowningMoveCtr>().layer = layerType;

        obj.tag = "ClosetFloor";
        // 这些已经装过, 针对订制模型下载完成获取尺寸
        Vector3 boxSize = ClosetTools.ClosetDic[obj].boxSize / 1000;
        BoxCollider boxCollider = obj.AddComponent<BoxCollider>();
        // The stored size is in millimetres, and y and z swap here: 1200, 600, 2400 gives a
        // collider of 1.2, 2.4, 0.6 and a y position of 1.2 plus offGround, which rests its base
        // at that height.
        boxCollider.size = new Vector3(boxSize.x, boxSize.z, boxSize.y);
        obj.transform.position = new Vector3(boxCollider.center.x, boxSize.z / 2 + RegainModel.offGround, boxCollider.center.z); // 记录z轴为长度大小

        DowningMoveCtr.obj = hitInfo.model = obj; // 赋值
        if (hitInfo.hitPosition != Vector3.zero)
        {
            obj.transform.position = new Vector3(hitInfo.hitPosition.x, DowningMoveCtr.obj.transform.position.y, hitInfo.hitPosition.z);
        }

        MessageDef.CurrentGoodInfo info = new MessageDef.CurrentGoodInfo();
        info.size = obj.GetComponent<BoxCollider>().size;
        info.json = json["data"];
        info.type = layerType;
        yield return LoadProfileImage(json["data"]["img"].ToString(), info, obj);
        new ModelUndoRedo().info = info;
        // int.Parse throws if fitrule isn't an integer, and then the callback below is not
        // reached.
        ReceiveMessage.SetCompont(obj, layerType, int.Parse(json["data"]["fitrule"].ToString()), false);

        callback?.Invoke();

        yield return null;
    }
    public override IEnumerator RestoreModel(object _obj, JsonData json, BaseStorageGood storageModelData, Action callback)
    {
        if (storageModelData == null) { yield break; }
        GameObject obj = (_obj as GameObject);

        callback?.Invoke();
    }
}

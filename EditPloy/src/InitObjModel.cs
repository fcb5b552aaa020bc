/*
 * Finishes setting up a downloaded model GameObject in three cases: placing a new one, restoring
 * one from saved GoodData, and swapping one in for an existing model. Each placing path recentres
 * the object with AxisConversion.ResetCenterPosition using layerType. It then names the object
 * with a new GUID, "&" and the JSON data id, tags it "model", loads its image in a coroutine and
 * calls ReceiveMessage.SetCompont before the callback. A new placement also registers the object
 * with a fresh DowningMoveCtr and its static obj field. A replacement calls ReDelete on the old
 * model and records an undo step.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;

public class InitObjModel : BaseInitGood {
    public override IEnumerator InitCreateSuccess(object _obj,JsonData json,Action callback)
    {
        GameObject obj = _obj as GameObject;
        HitInfo hitInfo = new HitInfo();
        downingMoveCtrObj=new GameObject("DowningMoveCtr");
        downingMoveCtrObj.AddComponent<DowningMoveCtr>().hitInfo=hitInfo;
        downingMoveCtrObj.GetComponent<DowningMoveCtr>().layer=layerType;

        // In top view, layers "1" and "3" cannot be placed; the move controller made above and the
        // loaded model are destroyed, and the callback still releases the download.
        if(EnumList.viewMode==EnumList.ViewType.Top && (layerType=="1" || layerType=="3")){
            CommonUtils.SetTips(true, "顶面模式不能选取家具模型放置", false); 
            GameObject.Destroy(downingMoveCtrObj);
            GameObject.Destroy(obj);
            callback?.Invoke();
            yield break;
        }

        obj.tag="model";
        // The return value of ResetCenterPosition is used in place of the passed object and is
        // written to obj, hitInfo.model and the static DowningMoveCtr.obj, so every later step
        // acts on it.
        hitInfo.model=DowningMoveCtr.obj = obj = AxisConversion.ResetCenterPosition(obj,layerType);
        obj.name=ShareFunction.GetGUID()+"&"+json["data"]["id"];
        obj.transform.SetParent(ShareFunction.CreateModelParent());
        // A zero hitPosition counts as no hit and leaves the recentred position. Otherwise the
        // model takes x and z from the hit but keeps its own height: a hit at (2, 0.5, 3) with the
        // model at y 1 gives (2, 1, 3).
        if(hitInfo.hitPosition!=Vector3.zero){
            obj.transform.position=new Vector3(hitInfo.hitPosition.x,DowningMoveCtr.obj.transform.position.y,hitInfo.hitPosition.z);
        }
        
        MessageDef.CurrentGoodInfo info = new MessageDef.CurrentGoodInfo();
        // The model must carry a BoxCollider, or this line throws.
        info.size = obj.GetComponent<BoxCollider>().size;
        info.json = json["data"];
        info.type = layerType;
        // The coroutine waits here until the image step finishes, before components are attached.
        yield return LoadProfileImage(json["data"]["img"].ToString(), info,obj);
        ModelUndoRedo model = new ModelUndoRedo();
        model.info = info;
        // The last argument is false for a new placement and true on the restore and replace
        // paths.
        ReceiveMessage.SetCompont(obj, layerType, type: 0, false);
        if(obj.GetComponent<ModelSelect>()!=null){
            obj.GetComponent<ModelSelect>().json=json;
        }
        // Reports the item's use to the server with the login token and JSON guid, in a separate
        // coroutine that is not awaited.
        SystemEvt.StartCoroutineAction(CommonUtils.OnAddJilu(IUrl._instance.addshiyongjilu + script.loginRegister.LoginSucces.tokens + "&id=" + json["data"]["guid"].ToString()));
        callback?.Invoke();
        yield return null;
    }

    /// <summary>
    /// 模型还原数据的时候调用
    /// </summary>
    /// <param name="_obj"></param>
    /// <param name="json"></param>
    /// <param name="storageModelData"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public override IEnumerator RestoreModel(object _obj,JsonData json,BaseStorageGood storageModelData,Action callback)
    {
        GameObject obj = _obj as GameObject;
        GoodData data = storageModelData as GoodData;
        obj = AxisConversion.ResetCenterPosition(obj,layerType);

        // Only ungrouped models go under the common model parent; a grouped model keeps its
        // current parent.
        if(data.groupid==""||string.IsNullOrEmpty(data.groupid)){
            obj.transform.SetParent(ShareFunction.CreateModelParent());
        }
        obj.transform.eulerAngles = data.angle;
        obj.transform.localScale = data.scale;
        obj.name = ShareFunction.GetGUID() + "&" + json["data"]["id"];
        obj.tag = "model";
        // The saved position is assigned last, so it replaces whatever position the recentring
        // left.
        obj.transform.position = data.position;

        TuoDongFloor tuodongfloor=obj.GetComponent<TuoDongFloor>();
        OpenGLOutLine openGLOutLine=obj.GetComponent<OpenGLOutLine>();
        // A grouped model marks its drag and outline components with the group id, when those
        // components exist.
        if(!string.IsNullOrEmpty(data.groupid)&&data.groupid!=null){
            if(tuodongfloor!=null)
                tuodongfloor.SetCommbinary(data.groupid);
            if(openGLOutLine!=null){
                openGLOutLine.SetCommbinary(true,data.groupid);
            }
        }

        // The callback runs only after the image has been fetched and stored in ModelInfo.
        yield return AddModelInfo(obj, json["data"]);
        ReceiveMessage.SetCompont(obj, layerType, type: 0, true);
        callback?.Invoke();
    }
    
    /// <summary>
    /// 模型替换的时候调用
    /// </summary>
    /// <param name="_obj"></param>
    /// <param name="json"></param>
    /// <param name="oriObj"></param>
    /// <param name="callBack"></param>
    /// <returns></returns>
    public IEnumerator ReplaceModel(object _obj, JsonData json,Transform oriObj, Action callBack)
    {
        GameObject obj = _obj as GameObject;
        obj = AxisConversion.ResetCenterPosition(obj,layerType);
        // The new model takes the original's parent, rotation, scale and position, so it stands
        // exactly where the old one stood.
        obj.transform.SetParent(oriObj.parent);
        obj.transform.eulerAngles = oriObj.eulerAngles;
        obj.transform.localScale = oriObj.localScale;
        obj.name = ShareFunction.GetGUID() + "&" + json["data"]["id"];
        obj.tag = "model";
        obj.transform.position = oriObj.position;
        var outLineCtr=obj.GetComponent<OpenGLOutLine>();
        yield return AddModelInfo(obj, json["data"]);
        DowningMoveCtr.follow=false;
        OperateTool.UpdateTool();
        // The original must carry a ModelSelect; ReDelete is called on it only after the new model
        // has copied its transform.
        oriObj.gameObject.GetComponent<ModelSelect>().ReDelete(true);
        ReceiveMessage.SetCompont(obj, layerType, type: 0, true);
        // The undo entry keeps the original Transform as pretran, next to the new one.
        AddTihuanModelUndoRedo(oriObj, obj.transform);
        callBack?.Invoke();
        yield return null;
    }

    /// <summary>
    /// Reuses or adds a ModelInfo, then fetches json["img"] by stepping GetTextur by hand with one
    /// frame wait per step. It stores the JSON, the texture and the BoxCollider size in info.info.
    /// A failed download never yields a Texture2D, so the cast leaves m_texture null.
    /// </summary>
    private IEnumerator AddModelInfo(GameObject obj, JsonData json)
    {
        var info = obj.GetComponent<ModelInfo>();
        if (info == null)
            info = obj.AddComponent<ModelInfo>();
        var enumerator=new DownTextures().GetTextur(json["img"].ToString());
        while (enumerator.MoveNext())
        {
            yield return new WaitForEndOfFrame();
        }
        Texture2D texture= enumerator.Current as Texture2D;
        SystemEvt.StopCorouttineAction.Invoke(enumerator);
        info.info.json=json;
        info.info.m_texture = texture;

        info.info.size = obj.GetComponent<BoxCollider>().size;
    }
    /// <summary>
    /// 加入替换模型的撤销 和恢复
    /// </summary>
    /// <param name="preTran"></param>
    /// <param name="curTran"></param>
    private void AddTihuanModelUndoRedo(Transform preTran,Transform curTran){
        // Copies the new transform's values at replacement time, so later edits to the model do
        // not change this entry.
        ModelUndoRedo model = new ModelUndoRedo()
        {
            viewtype = EnumList.viewMode
            ,position = new Vector3(curTran.position.x, curTran.position.y, curTran.position.z)
            ,scale = new Vector3(curTran.localScale.x, curTran.localScale.y, curTran.localScale.z)
            ,anagle = new Vector3(curTran.eulerAngles.x, curTran.eulerAngles.y, curTran.eulerAngles.z)
            ,guidname = curTran.gameObject.name
            ,pretran=preTran
            ,tran=curTran,
            iscommbinary=false
        };

        var funutureundoredo=new FunitureUndoRedo(model,EnumList.FunitureRedoUndo.FunitureRedoUndo_TihuanModel);
        // The command is numbered one past the current node number, then pushed to the command
        // history and to DataMgr.
        funutureundoredo.SetNumIndex(CollectCommandManager.curnodenum+1);
        CollectCommandManager.ForwardCommand (funutureundoredo);
        DataMgr.AddFunitureCommand(funutureundoredo);
    }
}

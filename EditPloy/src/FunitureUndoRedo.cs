using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One furniture undo step. Deleted models are only deactivated, so undo reactivates them; a copy
/// is deactivated on undo; a replacement swaps the old and new model; every other kind puts the
/// pose before the change back.
/// </summary>
public class FunitureUndoRedo : BaseCommand
{
    public List<ModelUndoRedo> models;
    public EnumList.FunitureRedoUndo type;

    public FunitureUndoRedo(ModelUndoRedo model, EnumList.FunitureRedoUndo type)
        : this(new List<ModelUndoRedo> { model }, type)
    {
    }

    public FunitureUndoRedo(List<ModelUndoRedo> models, EnumList.FunitureRedoUndo type)
    {
        this.models = models;
        this.type = type;
    }

    public void SetNumIndex(int index)
    {
    }

    public override void Revoke()
    {
        foreach (ModelUndoRedo model in models)
        {
            switch (type)
            {
                case EnumList.FunitureRedoUndo.FunitureRedoUndo_Add:
                    Hide(model.tran);
                    break;
                case EnumList.FunitureRedoUndo.FunitureRedoUndo_Delete:
                case EnumList.FunitureRedoUndo.FunitureRedoUndo_AllDelete:
                    Show(model);
                    break;
                case EnumList.FunitureRedoUndo.FunitureRedoUndo_TihuanModel:
                    Hide(model.tran);
                    Show(model.pretran);
                    break;
                default:
                    SetPose(model.tran, model.prePosition, model.preAnagle, model.preScale);
                    break;
            }
        }
    }

    public override void Recovery()
    {
        foreach (ModelUndoRedo model in models)
        {
            switch (type)
            {
                case EnumList.FunitureRedoUndo.FunitureRedoUndo_Add:
                    // The copy stays where it was dropped, so only its activity comes back.
                    Show(model.tran);
                    break;
                case EnumList.FunitureRedoUndo.FunitureRedoUndo_Delete:
                case EnumList.FunitureRedoUndo.FunitureRedoUndo_AllDelete:
                    Hide(model.tran);
                    break;
                case EnumList.FunitureRedoUndo.FunitureRedoUndo_TihuanModel:
                    Hide(model.pretran);
                    Show(model);
                    break;
                default:
                    SetPose(model.tran, model.position, model.anagle, model.scale);
                    break;
            }
        }
    }

    /// <summary>
    /// Reactivates the recorded model under its recorded parent at its recorded pose.
    /// </summary>
    public static void Show(ModelUndoRedo model)
    {
        if (model.tran == null)
            return;
        if (model.parent != null)
            model.tran.SetParent(model.parent);
        SetPose(model.tran, model.position, model.anagle, model.scale);
        Show(model.tran);
    }

    public static void Show(Transform tran)
    {
        if (tran == null || tran.gameObject.activeSelf)
            return;
        tran.gameObject.SetActive(true);
        Count(tran.gameObject, 1);
    }

    /// <summary>
    /// Deletes like ModelSelect.ReDelete: deactivates the model and lowers its count.
    /// </summary>
    public static void Hide(Transform tran)
    {
        if (tran == null || !tran.gameObject.activeSelf)
            return;
        tran.gameObject.SetActive(false);
        Count(tran.gameObject, -1);
    }

    // 清单数量
    static void Count(GameObject model, int change)
    {
        ModelInfo modelInfo = model.GetComponent<ModelInfo>();
        if (modelInfo == null || modelInfo.info == null || modelInfo.info.json == null)
            return;
        string id = modelInfo.info.json["id"].ToString();
        if (BuildAsset.countDic.ContainsKey(id))
            BuildAsset.countDic[id] = Mathf.Max(0, BuildAsset.countDic[id] + change);
        else if (change > 0)
            BuildAsset.countDic[id] = change;
    }

    public static void SetPose(Transform tran, Vector3 position, Vector3 angle, Vector3 scale)
    {
        if (tran == null)
            return;
        tran.position = position;
        tran.eulerAngles = angle;
        tran.localScale = scale;
    }
}

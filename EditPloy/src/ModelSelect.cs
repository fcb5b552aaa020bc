using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Selection of a placed model: a click makes it the model the tool bar, the context menu and
/// replacement act on.
/// </summary>
public class ModelSelect : MonoBehaviour
{
    public JsonData json;
    public object modelData;

    void OnMouseDown()
    {
        // No selection while a model is still being placed.
        if (!DowningMoveCtr.follow || DowningMoveCtr.obj == null)
            Select();
    }

    public void Select()
    {
        OverrideModelToolPlaneController.GetSelectObj(gameObject);
        OverrideModelToolPlaneController.yigui = gameObject;
        CommData.m_seleObject = gameObject;
        OperateTool.UpdateTool(gameObject);
    }

    /// <summary>
    /// Deletes the model by deactivating it (undo reactivates it) and lowers its count in the bill
    /// of materials. A user delete (false) records one undo step, unless the model is deleted with
    /// its combination or the multi-selection, whose callers record one step for all, and drops the
    /// selection and the tool bar; clearing and replacement (true) leave both to their callers.
    /// </summary>
    public void ReDelete(bool silent = true)
    {
        TuoDongRecord record = GetComponent<TuoDongRecord>();
        if (!silent && record != null && !InCombination() && !DataMgr.MultipleSelecteMgr.Contains(gameObject))
            record.AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_Delete);
        gameObject.SetActive(false);
        ModelInfo modelInfo = GetComponent<ModelInfo>();
        if (modelInfo != null && modelInfo.info.json != null)
        {
            string id = modelInfo.info.json["id"].ToString();
            if (BuildAsset.countDic.ContainsKey(id) && BuildAsset.countDic[id] > 0)
                BuildAsset.countDic[id]--;
        }
        if (silent)
            return;
        CloseUI();
        OperateTool.UpdateTool(null);
    }

    // Del deletes a combination of several members as a whole.
    bool InCombination()
    {
        CombinaryCompent combinary = GetComponent<CombinaryCompent>();
        List<GameObject> members;
        return combinary != null && combinary.CommbinaryGuid != null &&
               DataMgr.GroupGos.TryGetValue(combinary.CommbinaryGuid, out members) && members.Count > 1;
    }

    /// <summary>
    /// Drops the selection and hides the model's context menu.
    /// </summary>
    public static void CloseUI()
    {
        OverrideModelToolPlaneController.GetSelectObj(null);
        OverrideModelToolPlaneController.yigui = null;
        CommData.m_seleObject = null;
        CommonUtils.ClosePnl(null);
    }
}

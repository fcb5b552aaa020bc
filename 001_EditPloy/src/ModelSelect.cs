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
    /// of materials. A user delete also drops the selection and hides the tool bar; a replacement
    /// (isReplace) leaves that to its caller.
    /// </summary>
    public void ReDelete(bool isReplace = false)
    {
        gameObject.SetActive(false);
        ModelInfo modelInfo = GetComponent<ModelInfo>();
        if (modelInfo != null && modelInfo.info.json != null)
        {
            string id = modelInfo.info.json["id"].ToString();
            if (BuildAsset.countDic.ContainsKey(id) && BuildAsset.countDic[id] > 0)
                BuildAsset.countDic[id]--;
        }
        if (isReplace)
            return;
        CloseUI();
        OperateTool.UpdateTool(null);
    }

    /// <summary>
    /// Drops the selection and hides the model's context menu.
    /// </summary>
    public static void CloseUI()
    {
        OverrideModelToolPlaneController.GetSelectObj(null);
        OverrideModelToolPlaneController.yigui = null;
        CommData.m_seleObject = null;
        foreach (menu contextMenu in FindObjectsOfType<menu>())
            contextMenu.gameObject.SetActive(false);
    }
}

using UnityEngine;

/// <summary>
/// Move/rotate toolbar (panel UITools) of the selected model.
/// </summary>
public class OperateTool
{
    /// <summary>
    /// Opens the toolbar for target; null (or no argument) closes it.
    /// </summary>
    public static void UpdateTool(GameObject target = null)
    {
        if (target == null)
            CommInter.OnCloseWindow(EnumList.PanelName.UITools);
        else
            CommInter.OnOpenWindow(EnumList.PanelName.UITools, target);
    }
}

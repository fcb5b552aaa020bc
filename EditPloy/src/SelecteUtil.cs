using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The highlighted selection. OverrideModelToolPlaneController.yigui is left as it is: menu.Copy
/// reads it after UnSelecteAll.
/// </summary>
public class SelecteUtil
{
    public static List<GameObject> selecteObjs = new List<GameObject>();// 当前选中的物体

    /// <summary>
    /// Turns off the outline of every selected and multi-selected model, empties both lists and
    /// hides the move/rotate toolbar.
    /// </summary>
    public static void UnSelecteAll()
    {
        List<GameObject> all = new List<GameObject>(selecteObjs);
        all.AddRange(DataMgr.MultipleSelecteMgr);
        foreach (var obj in all)
        {
            if (obj == null) continue;
            OpenGLOutLine outLine = obj.GetComponent<OpenGLOutLine>();
            if (outLine != null) outLine.enabled = false;
        }
        selecteObjs.Clear();
        DataMgr.MultipleSelecteMgr.Clear();
        OperateTool.UpdateTool(null);
    }
}

/*
 * Resets the editor scene in two layers. CleanScenes clears model assets, command history,
 * furniture, the house layout and material groups, then returns to the 2D view, deselects
 * everything, closes the wall panel, reloads the default floor texture and sets
 * MainFrame.HasCleaned. ReCleanFurniture can also run alone: it clears assets, deletes every piece
 * of furniture through RedeleteAllFuniture and closes the tool and product panels.
 */
using System.Collections.Generic;
using UnityEngine;

public class Clean
{
    /// <summary>
    /// 存放家具指令
    /// </summary>
    public static List<BaseCommand> FunitureCommandList = new List<BaseCommand>();
    /// <summary>
    /// Returns true only when DrawHouseUnit holds no points.
    /// </summary>
    public static bool AliveHouse()
    {
        return DrawHouseUnit.Instance.allPoints.Count == 0;
    }

    /// <summary>
    /// 清除场景
    /// </summary>
    public static void CleanScenes()
    {
        //清空模型资源
        BuildAsset.CleanAll();
        // Command history is cleared before furniture is removed; ReCleanFurniture below runs with
        // isJiaJu false, so no all-delete command is added to the emptied history.
        CollectCommandManager.Clear();
        //清空家具
        ReCleanFurniture();
        //清空户型
        DrawHouseUnit.Instance.Clear();
        //清空材质组
        Singleton<MatsUtil>.Instance.Clear();

        CommonUtils.CloseAttr(EnumList.AttrNameType.struct_zhuzi);

        //重置视图
        ViewState.OnViewState(EnumList.ViewType.TwoD);
        //取消选中
        SelecteUtil.UnSelecteAll();

        //关闭墙面属性
        CommInter.OnCloseWindow(EnumList.PanelName.UIEditorWall, true);
        //刷新地板贴图
        SystemEvt.StartCoroutineAction(Singleton<DHConfig>.Instance.GetDefaultTex());
        // XuanRanPanel.OnRendClicked reads this flag and refuses to render while it is true, even
        // if the scene was saved.
        MainFrame.HasCleaned = true;
    }

    /// <summary>
    /// 清空家具
    /// </summary>
    public static void ReCleanFurniture(bool isJiaJu = false)
    {
        BuildAsset.CleanAll();
        //清空家具
        RedeleteAllFuniture(isJiaJu);
        //关闭移动工具栏
        OperateTool.UpdateTool(null);
        //关闭操作栏
        ModelSelect.CloseUI();
        //清空选中的模型
        CommInter.OnCloseWindow(EnumList.PanelName.UIProduct);
        CommInter.OnCloseWindow(EnumList.PanelName.UIHoleAtt);
    }
    /// <summary>
    /// Calls ReDelete on every group under GroupModel and on every active model under Model; only
    /// with isJiaJu does it push an undo step for the deleted models.
    /// </summary>
    public static void RedeleteAllFuniture(bool isJiaJu = false)
    {
        // Nothing to delete when neither root exists; the method then returns without any undo
        // entry.
        if (DownAssetController.Model == null && DownAssetController.GroupModel == null)
            return;
        // 遍历组合模式下的模拟点
        if (DownAssetController.GroupModel != null)
        {
            // GetComponentsInChildren without includeInactive skips groups on inactive objects.
            var groups = DownAssetController.GroupModel.transform.GetComponentsInChildren<TuoDongFloorGroup>();
            foreach (var item in groups)
            {
                item.ReDelete();
            }
        }
        // 遍历模型模式下的模拟点
        if (DownAssetController.Model != null)
        {
            ModelInfo[] modelInfos = DownAssetController.Model.transform.GetComponentsInChildren<ModelInfo>();
            List<ModelUndoRedo> undos = new List<ModelUndoRedo>();
            for (int i = 0; i < modelInfos.Length; i++)
            {
                if (modelInfos[i].gameObject.activeSelf)
                {
                    // Only models carrying TuoDongRecord add undo data; the rest are still deleted
                    // but cannot be restored by the bundled command.
                    if (modelInfos[i].GetComponent<TuoDongRecord>() != null)
                    {
                        //记录撤销回退删除时的相关参数
                        ModelUndoRedo undoRedo = modelInfos[i].GetComponent<TuoDongRecord>().AddModelUndoRedo();
                        undos.Add(undoRedo);
                    }
                    // Each active ModelInfo object is expected to also carry a ModelSelect
                    // component.
                    modelInfos[i].GetComponent<ModelSelect>().ReDelete();
                }
            }
            // With three recorded models and isJiaJu true, one FunitureUndoRedo holding three
            // entries is built, so one undo restores all three.
            if (isJiaJu && undos.Count > 0)
            {
                FunitureUndoRedo funitureUndoRedo = new FunitureUndoRedo(undos, EnumList.FunitureRedoUndo.FunitureRedoUndo_AllDelete);
                CollectCommandManager.ForwardCommand(funitureUndoRedo);
                DataMgr.AddFunitureCommand(funitureUndoRedo);
            }
        }

    }
}

/*
 * Runs the model tools on copies of catalogue item 1001 and checks the scene objects, counters and
 * undo history they change. Place downloads and drops a model. Act selects it through
 * OverrideModelToolPlaneController and calls CommonFun with a tool name. Undo and Redo step
 * CollectCommandManager, and each of these helpers lets one frame pass afterwards. Selection,
 * history, counters and loaded models all live in static fields, so the constructor, which xUnit
 * runs before every test, resets each of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Tool = OverrideModelToolPlaneController;

// Model tools and context menu, undo/redo and cleaning the scene, on models placed from the catalogue (item 1001).
public class ModelToolTests : AppTest
{
    public ModelToolTests()
    {
        CollectCommandManager.Clear();
        Clean.FunitureCommandList.Clear();
        DataMgr.AllModelInfoList.Clear();
        DataMgr.MultipleSelecteMgr.Clear();
        DataMgr.GroupGos.Clear();
        BuildAsset.CleanAll();
        DownAssetController.loadings.Clear();
        Tool.GetSelectObj(null);
        Tool.yigui = null;
        Tool.SType = Tool.ToolSelect.None;
        DowningMoveCtr.follow = false;
        TuoDongFloor._isDelete = false;
        EnumList.OnIsXian = EnumList.IsXian.none;
    }

    // Places item 1001 through the catalogue download and drops it under the cursor.
    static GameObject Place(float x = 400)
    {
        // LoadGood only starts the download. DowningMoveCtr.obj is read once Loaded reports the
        // download done. The click then drops the model at screen (x, 300), after which follow is
        // off.
        new DownAssetController().LoadGood("1001");
        Assert.True(Wait(DownAssetController.Loaded));
        GameObject model = DowningMoveCtr.obj;
        Player.SetMousePosition(new Vector3(x, 300, 0));
        Click();
        Assert.False(DowningMoveCtr.follow);
        return model;
    }

    static void Click()
    {
        Player.Step();
        Player.SetMouseButton(0, true);
        Player.Step();
        Player.SetMouseButton(0, false);
        Player.Step();
    }

    static void Act(GameObject model, string name, string type = "")
    {
        Tool.GetSelectObj(model);
        Tool.CommonFun(name, type);
        Player.Step();
    }

    static int Steps => CollectCommandManager.linkedListCommand.Count;
    static void Undo() { CollectCommandManager.RevokeCommand(); Player.Step(); }
    static void Redo() { CollectCommandManager.RecoveryCommand(); Player.Step(); }
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-4f, $"{expected} != {actual}");
    /// <summary>
    /// Yaw is rounded to whole degrees so that rotated models compare as 0, 90 or 270 despite float
    /// error.
    /// </summary>
    static float Yaw(GameObject model) => Mathf.Round(model.transform.eulerAngles.y);

    [Fact]
    public void MaterialModeCombinesTheMeshesAndShowsOnlyTheModel()
    {
        GameObject model = Place();
        string name = model.name;
        int mask = Camera.main.cullingMask;
        Act(model, "TiHuanMaterial");

        // Material mode adds the suffix "th" to the model's name and moves its mesh from box into
        // a merged child under Combine.
        Assert.Equal(name + "th", model.name);
        Assert.Null(model.transform.Find("box/stool"));
        Transform merged = model.transform.Find("Combine/stool");
        Near(model.transform.position, merged.GetComponent<MeshFilter>().sharedMesh.bounds.center);
        Assert.True(merged.GetComponent<MeshCollider>() && merged.GetComponent<MouseEnter>() && merged.gameObject.layer == LyMgr.L_Tihuan_material);
        Assert.False(model.GetComponent<BoxCollider>().enabled);
        Assert.Same(model.transform.Find("Plane").gameObject, MaterialTiHuanController.plane);
        Assert.Null(MaterialTiHuanController.plane.GetComponent<MeshCollider>());
        // The camera mask switches to Mask_TiHuan, while Tool.initLayer keeps the mask from
        // before.
        Assert.Equal((LyMgr.Mask_TiHuan, mask), (Camera.main.cullingMask, Tool.initLayer));
        Assert.NotNull(GameObject.Find("Canvas/DefUI/UITihuanMaterial"));
        Assert.Equal(EnumList.MainState.ReplacementModel, EnumList.m_mainState);
    }

    [Fact]
    public void MaterialModeKeepsTheScaleOfChildrenAfterACube()
    {
        GameObject model = Place();
        Mesh mesh = model.transform.Find("box/stool").GetComponent<MeshFilter>().sharedMesh;
        model.transform.localScale = Vector3.one * 2;
        // Both children show the stool mesh at local x 0.5 under a model scaled by 2. Only leg
        // gets a renderer and a material.
        foreach (string name in new[] { "Cube", "leg" })
        {
            var child = new GameObject(name);
            child.transform.SetParent(model.transform, false);
            child.transform.localPosition = new Vector3(0.5f, 0, 0);
            child.AddComponent<MeshFilter>().sharedMesh = mesh;
        }
        model.transform.Find("leg").gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "leg" };
        // This is the leg's mesh centre in world space before merging: the scale doubles both the
        // 0.5 offset and the mesh centre.
        Vector3 shown = model.transform.TransformPoint(new Vector3(0.5f, 0, 0) + mesh.bounds.center);
        Act(model, "TiHuanMaterial");

        Transform leg = model.transform.Find("Combine/leg");
        Bounds merged = leg.GetComponent<MeshFilter>().sharedMesh.bounds;
        Near(shown, leg.TransformPoint(merged.center));
        // Bounds twice the source size show that the factor 2 is built into the merged vertices,
        // while the world centre stays where it was drawn.
        Near(mesh.bounds.size * 2, merged.size);
    }

    [Fact]
    public void CopyFollowsTheCursorUntilDroppedWithANewNameAndOneUndoStep()
    {
        GameObject model = Place();
        Act(model, "Copy");
        // The copy sits at child index 1 under DownAssetController.Model, after the original at
        // index 0.
        GameObject copy = DownAssetController.Model.transform.GetChild(1).gameObject;
        Assert.EndsWith("&1001FZ", copy.name);
        // Copying raises the catalogue count for 1001 from 1 to 2 and records one undo step.
        Assert.Equal((2, 1), (BuildAsset.countDic["1001"], Steps));

        Player.SetMousePosition(new Vector3(600, 300, 0));
        Click();
        Vector3 dropped = copy.transform.position;
        Assert.True(dropped.x > model.transform.position.x + 0.5f);
        Assert.Equal(model.transform.position.y, dropped.y, 4);
        // After the drop the copy no longer follows: moving the mouse to x 200 leaves it where it
        // fell.
        Player.SetMousePosition(new Vector3(200, 300, 0));
        Player.Step();
        Assert.Equal(dropped, copy.transform.position);

        // Undo hides the copy rather than destroying it and takes the count back to 1. Redo shows
        // the same object again.
        Undo();
        Assert.False(copy.activeSelf);
        Assert.Equal(1, BuildAsset.countDic["1001"]);
        Redo();
        Assert.True(copy.activeSelf);
    }

    [Fact]
    public void ReplaceModelListsTheCategoryAndPutsThePickedItemInThePlace()
    {
        GameObject model = Place();
        model.GetComponent<ModelSelect>().Select();
        model.transform.eulerAngles = new Vector3(0, 90, 0);
        // Type "11" opens the replacement list for that category. The wait ends once the button
        // for item 1005 exists in the slider panel.
        Act(model, "TiHuanModel", "11");
        Assert.True(Wait(() => GameObject.Find("Canvas/DefUI/UICommSliderPanel/1005") != null));
        Assert.Equal(FunctionInterFace.ModelTiHuan.open, FunctionInterFace.modelTiHuan);

        Assert.True(Host.Click("Canvas/DefUI/UICommSliderPanel/1001"));
        Assert.True(Wait(DownAssetController.Loaded));
        GameObject fresh = DownAssetController.Model.transform.GetChild(1).gameObject;
        // The picked item replaces the model as one undo step: the old model is hidden, and the
        // new one takes its position and its 90-degree yaw.
        Assert.True(!model.activeSelf && fresh.activeSelf);
        Near(model.transform.position, fresh.transform.position);
        Assert.Equal((90f, 1), (Yaw(fresh), Steps));
        Undo();
        Assert.True(model.activeSelf && !fresh.activeSelf);
    }

    [Fact]
    public void MirrorAndRotateGoBackAndForth()
    {
        GameObject model = Place();
        Act(model, "FanZhuan");
        Act(model, "XuanZhuan");
        // After one mirror and one rotation, the scale's z is -1, the yaw is 90 and the history
        // holds 2 steps. Undo reverses them newest first.
        Assert.Equal((new Vector3(1, 1, -1), 90f, 2), (model.transform.localScale, Yaw(model), Steps));

        Undo();
        Assert.Equal(0, Yaw(model));
        Undo();
        Assert.Equal(Vector3.one, model.transform.localScale);
        Redo();
        Redo();
        Assert.Equal((new Vector3(1, 1, -1), 90f), (model.transform.localScale, Yaw(model)));
    }

    [Theory]
    [InlineData("single")]
    [InlineData("combination")]
    [InlineData("multi")]
    public void DeleteIsOneUndoStep(string kind)
    {
        GameObject a = Place(300), b = Place(500);
        // Kind "combination" links a and b by the shared guid "c1" in GroupGos, and kind "multi"
        // puts both in the multiple selection. Either way, deleting a takes b with it.
        if (kind == "combination")
        {
            a.AddComponent<CombinaryCompent>().CommbinaryGuid = b.AddComponent<CombinaryCompent>().CommbinaryGuid = "c1";
            DataMgr.GroupGos["c1"] = new List<GameObject> { a, b };
        }
        if (kind == "multi")
            DataMgr.MultipleSelecteMgr.AddRange(new[] { a, b });
        bool both = kind != "single";

        Act(a, "Del");
        // The tuple reads: a hidden, b hidden unless single, the 1001 count at 0 or 1, and one
        // undo step whether one model goes or both.
        Assert.Equal((false, !both, both ? 0 : 1, 1), (a.activeSelf, b.activeSelf, BuildAsset.countDic["1001"], Steps));
        Undo();
        Assert.Equal((true, true, 2), (a.activeSelf, b.activeSelf, BuildAsset.countDic["1001"]));
        Redo();
        Assert.Equal((false, !both), (a.activeSelf, b.activeSelf));
    }

    [Fact]
    public void ToolsNeedASelectedModel()
    {
        GameObject model = Place();
        Tool.GetSelectObj(null);
        // With no selection, both calls leave the model, its yaw and the history untouched.
        Tool.CommonFun("Del", "");
        Tool.CommonFun("XuanZhuan", "");
        Assert.Equal((true, 0f, 0), (model.activeSelf, Yaw(model), Steps));
    }

    [Fact]
    public void GroupSitsAtTheMembersMeanWithTheirMeshAndUngroups()
    {
        GameObject a = Place(300), b = Place(500);
        Vector3 pa = a.transform.position, pb = b.transform.position;
        DataMgr.MultipleSelecteMgr.AddRange(new[] { a, b });
        // Stderr is swapped for a StringWriter during grouping, so any error written there fails
        // the empty-string check.
        var log = new System.IO.StringWriter();
        var stderr = Console.Error;
        Console.SetError(log);
        Act(a, "AddGroup");
        Console.SetError(stderr);
        Assert.Equal("", log.ToString());
        GameObject group = a.transform.parent.gameObject;
        Assert.Same(group, b.transform.parent.gameObject);
        // The group sits at the mean of the members, while the members keep their world positions.
        Near((pa + pb) / 2, group.transform.position);
        Near(pa, a.transform.position);
        Bounds mesh = group.GetComponent<MeshFilter>().sharedMesh.bounds;
        Near((pa + pb) / 2, mesh.center);
        // The group mesh spans from a's outer side to b's: the distance between centres plus 0.4
        // for the half-widths at both ends.
        Assert.Equal(pb.x - pa.x + 0.4f, mesh.size.x, 3);
        Assert.False(a.GetComponent<BoxCollider>().enabled || a.GetComponent<MeshCollider>().enabled || a.GetComponent<TuoDongFloor>().enabled);

        Act(group, "RemoveGroup");
        // Unity's == null is true for a destroyed object. Ungrouping destroys the group, returns
        // the members to Model and switches their colliders and TuoDongFloor back on.
        Assert.True(group == null);
        Assert.True(a.transform.parent == DownAssetController.Model.transform && b.transform.parent == DownAssetController.Model.transform);
        Assert.True(a.GetComponent<BoxCollider>().enabled && a.GetComponent<MeshCollider>().enabled && a.GetComponent<TuoDongFloor>().enabled);
        Near(pb, b.transform.position);
    }

    [Fact]
    public void ContextMenuCopiesSplitsAndDeletes()
    {
        GameObject model = Place();
        GameObject menuGo = GameObject.Find("Canvas").transform.Find("menu").gameObject;
        Assert.False(menuGo.activeSelf);
        model.GetComponent<ModelSelect>().Select();

        menuGo.SetActive(true);
        // btn3 clones the model at its position with tag "model" and records no undo step.
        Assert.True(Host.Click("Canvas/menu/Four/btn3"));
        GameObject clone = DownAssetController.Model.transform.GetChild(1).gameObject;
        Assert.Equal((model.transform.position, "model", 0), (clone.transform.position, clone.tag, Steps));

        // btn2 sets JunFen, closes the menu and opens the sure/cancel panel.
        Assert.True(Host.Click("Canvas/menu/Four/btn2"));
        Assert.Equal(EnumList.IsXian.JunFen, EnumList.OnIsXian);
        Assert.False(menuGo.activeSelf);
        Assert.NotNull(GameObject.Find("Canvas/DefUI/UISureAndCancle"));

        menuGo.SetActive(true);
        // btn1 deletes: the model is hidden, Tool.yigui is cleared, the menu is closed and one
        // step is recorded.
        Assert.True(Host.Click("Canvas/menu/Four/btn1"));
        Assert.True(!model.activeSelf && Tool.yigui == null && !menuGo.activeSelf && Steps == 1);
        Undo();
        Assert.True(model.activeSelf);
    }

    [Fact]
    public void DraggedModelMovesBackAndForth()
    {
        GameObject model = Place();
        Vector3 start = model.transform.position;
        Player.SetMousePosition(Camera.main.WorldToScreenPoint(model.transform.position));
        Player.SetMouseButton(0, true);
        Player.Step();
        Player.SetMousePosition(new Vector3(700, 200, 0));
        Player.Step();
        Player.SetMouseButton(0, false);
        // The whole drag, from press to release, makes one undo step, checked two frames after the
        // release.
        Player.Frames(2);
        Vector3 moved = model.transform.position;
        Assert.True(Vector3.Distance(start, moved) > 0.5f);
        Assert.Equal(1, Steps);

        Undo();
        Near(start, model.transform.position);
        // A second undo with nothing left, and a second redo past the end, leave the position as
        // it is.
        Undo();
        Near(start, model.transform.position);
        Redo();
        Near(moved, model.transform.position);
        Redo();
        Near(moved, model.transform.position);
    }

    [Fact]
    public void HistoryKeepsTheLast16Steps()
    {
        GameObject model = Place();
        // 17 rotations leave only 16 entries because the oldest is dropped. So 17 undos, the last
        // with nothing to undo, bring the yaw back only to 90, the first rotation's result.
        for (int i = 0; i < 17; i++)
            Act(model, "XuanZhuan");
        Assert.Equal((16, 16), (Steps, Clean.FunitureCommandList.Count));
        for (int i = 0; i < 17; i++)
            Undo();
        Assert.Equal(90, Yaw(model));
    }

    [Fact]
    public void NewStepAfterUndoDropsTheRedoTail()
    {
        GameObject model = Place();
        for (int i = 0; i < 3; i++)
            Act(model, "XuanZhuan");
        Undo();
        Undo();
        // After 3 rotations (yaw 270) and 2 undos (yaw 90), the mirror drops the 2 undone
        // rotations. That leaves 2 steps and nothing to redo.
        Act(model, "FanZhuan");
        Assert.Equal(2, Steps);
        Redo();
        Assert.Equal(90, Yaw(model));
        Undo();
        Assert.Equal((Vector3.one, 90f), (model.transform.localScale, Yaw(model)));
    }

    [Fact]
    public void UndoAndRedoWaitWhileADownloadRuns()
    {
        GameObject model = Place();
        Act(model, "XuanZhuan");
        // While a download runs, undo and redo are ignored. Once Loaded reports it done, they work
        // again.
        new DownAssetController().LoadGood("1001");
        Undo();
        Assert.Equal(90, Yaw(model));
        Assert.True(Wait(DownAssetController.Loaded));
        Undo();
        Assert.Equal(0, Yaw(model));
        new DownAssetController().LoadGood("1001");
        Redo();
        Assert.Equal(0, Yaw(model));
        Assert.True(Wait(DownAssetController.Loaded));
        Redo();
        Assert.Equal(90, Yaw(model));
    }

    [Fact]
    public void CleanScenesEmptiesModelsGroupsHouseMaterialsAndHistory()
    {
        // Builds every kind of state the clean must reset: a group of b and c, a rotation on a, a
        // house point, a house material, the 3D view and the open tools panel.
        GameObject a = Place(300), b = Place(500), c = Place(400);
        DataMgr.MultipleSelecteMgr.AddRange(new[] { b, c });
        Act(b, "AddGroup");
        GameObject group = b.transform.parent.gameObject;
        Act(a, "XuanZhuan");
        Transform house = HouseMng.House3D;
        DrawHouseUnit.Instance.allPoints.Add(new DHPoint(0, 0));
        Singleton<MatsUtil>.Instance.SetMat(new MatInfoEx(null, house.gameObject, default, default, 0, 0, 0, 0, 1, 1));
        ViewState.OnViewState(EnumList.ViewType.ThreeD);
        a.GetComponent<ModelSelect>().Select();
        Assert.NotNull(GameObject.Find("Canvas/DefUI/UITools"));

        Clean.CleanScenes();
        Player.Step();
        Assert.False(a.activeSelf || b.activeSelf || c.activeSelf || group.activeSelf);
        // A destroyed house transform compares equal to null. The history node and the selected
        // model are cleared too.
        Assert.True(house == null && Tool.yigui == null && CollectCommandManager.CurNode == null);
        Assert.Equal((0, 0, 0, 0), (DrawHouseUnit.Instance.allPoints.Count, Singleton<MatsUtil>.Instance.matInfos.Count, BuildAsset.countDic.Count, Steps));
        Assert.Equal((EnumList.ViewType.TwoD, LyMgr.Mask_2D), (EnumList.viewMode, Camera.main.cullingMask));
        Assert.Null(GameObject.Find("Canvas/DefUI/UITools"));
    }

    [Fact]
    public void ClearingTheFurnitureIsOneUndoStep()
    {
        GameObject a = Place(300), b = Place(500);
        // Clearing all furniture hides both models as one undo step, and undo shows both again
        // with the count back at 2.
        Clean.ReCleanFurniture(true);
        Player.Step();
        Assert.Equal((false, false, 1), (a.activeSelf, b.activeSelf, Steps));
        Undo();
        Assert.Equal((true, true, 2), (a.activeSelf, b.activeSelf, BuildAsset.countDic["1001"]));
        Redo();
        Assert.False(a.activeSelf || b.activeSelf);
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Static tool facade for per-model actions; every action reads the current model from the shared
/// static _pTool, and instance exists only to swap that holder.
/// </summary>
public class OverrideModelToolPlaneController
{
    // 偷懒 写外面
    static ProductTool _pTool = new ProductTool();
    public static readonly OverrideModelToolPlaneController instance = new OverrideModelToolPlaneController();
    /// 赋值
    public static GameObject yigui;
    public static Action<string, string> SelectType;

    public enum ToolSelect
    {
        TiHuanMaterial,
        Copy,
        TiHuanModel,
        FanZhuan,
        XuanZhuan,
        ShouCang,
        Del,
        Tip,
        AddGroup,
        RemoveGroup,
        None
    };

    private static ToolSelect sType = ToolSelect.None;
    public static int initLayer = 0; //临时

    public ProductTool pTool
    {
        set => _pTool = value;
        get => _pTool;
    }

    public static ToolSelect SType
    {
        get => sType;
        set => sType = value;
    }

    public static int childCount = 0;
    public static EnumList.ViewType oriView = EnumList.ViewType.ThreeD;

    public static void GetSelectObj(GameObject obj)
    {
        // Replaces the shared holder rather than editing it, so each selection starts from a fresh
        // ProductTool.
        instance.pTool = new ProductTool
        {
            current = obj
        };
    }

    #region 公共方法

    static void BuildFloor()
    {
        // Needs a selected model; objSize is read but not used, and the current model must carry a
        // BoxCollider or this throws.
        if (_pTool.current)
        {
            var objSize = _pTool.current.GetComponent<BoxCollider>().bounds.size;
            GameObject plane = GameObject.CreatePrimitive(PrimitiveType.Plane);
            plane.transform.SetParent(_pTool.current.transform);
            // Lifted 0.01 above the model origin so the plane does not z-fight with the model's
            // own floor.
            plane.transform.localPosition = new Vector3(0, 0.01f, 0);
            plane.transform.localScale = Vector3.one / 2;
            plane.transform.eulerAngles = Vector3.zero;
            plane.gameObject.layer = LyMgr.L_Tihuan_material;
            // The collider is removed so raycasts for picking pass through the preview plane.
            GameObject.Destroy(plane.GetComponent<MeshCollider>());
            plane.GetComponent<MeshRenderer>().material = Resources.Load<Material>("materials/Plane");
            MaterialTiHuanController.plane = plane;
        }
    }

    static void Copy()
    {
        if (!_pTool.current)
            return;
        // The selection helper child is hidden before instantiating, so the copy does not clone it
        // in a visible state.
        if (_pTool.current.transform.Find("rayParent"))
        {
            _pTool.current.transform.Find("rayParent").gameObject.SetActive(false);
        }

        GameObject copy = GameObject.Instantiate(_pTool.current);
        copy.transform.SetParent(_pTool.current.transform.parent);
        copy.transform.position = _pTool.current.transform.position;
        copy.transform.localScale = _pTool.current.transform.localScale;
        copy.tag = _pTool.current.tag;
        copy.layer = _pTool.current.layer;
        CopyFollowMouse follow = copy.AddComponent<CopyFollowMouse>();
        follow.ReferenceHight = _pTool.current.transform.position.y;
        follow.ori = _pTool.current;

        // A group parent's children each carry their own ModelInfo, so ids, info and usage counts
        // are copied per child; countDic must already hold every id or the increment throws.
        if (DownAssetController.GroupModel != null &&
            _pTool.current.transform.parent == DownAssetController.GroupModel.transform) //如果是组合体
        {
            // Relies on the copy having the same child order and count as the original, which
            // Instantiate gives.
            for (int i = 0; i < _pTool.current.transform.childCount; i++)
            {
                // Name format is GUID&id plus "FZ", so each copy gets a unique name while keeping
                // the source id.
                copy.transform.GetChild(i).name = ShareFunction.GetGUID() + "&" +
                                                  _pTool.current.transform.GetChild(i)
                                                      .GetComponent<ModelInfo>()
                                                      .info.json["id"] + "FZ";
                copy.transform.GetChild(i).GetComponent<ModelInfo>().info =
                    _pTool.current.transform.GetChild(i).GetComponent<ModelInfo>().info;
                copy.transform.GetChild(i).GetComponent<ModeOriInfo>().modelOriData =
                    _pTool.current.transform.GetChild(i).GetComponent<ModeOriInfo>().modelOriData;

                BuildAsset.countDic[_pTool.current.transform.GetChild(i).GetComponent<ModelInfo>().info.json["id"]
                    .ToString()] += 1;
                copy.transform.GetChild(i).GetComponent<ModelSelect>().json =
                    _pTool.current.transform.GetChild(i).GetComponent<ModelSelect>().json;
            }
        }
        else //普通物体
        {
            copy.name =
                ShareFunction.GetGUID() + "&" + _pTool.current.GetComponent<ModelInfo>().info.json["id"] + "FZ";
            copy.GetComponent<ModelInfo>().info = _pTool.current.GetComponent<ModelInfo>().info;
            copy.GetComponent<ModeOriInfo>().modelOriData = _pTool.current.GetComponent<ModeOriInfo>().modelOriData;
            BuildAsset.countDic[_pTool.current.GetComponent<ModelInfo>().info.json["id"].ToString()] += 1;

            copy.GetComponent<ModelSelect>().json = _pTool.current.GetComponent<ModelSelect>().json;
        }

        // Registered before the undo record, so undo of the add can find the copy in the model
        // list.
        DataMgr.AllModelInfoList.Add(copy);

        #region 撤销

        var record = copy.GetComponent<TuoDongRecord>();
        if (record)
        {
            // Origin position, angle and scale are captured first so the Add undo entry restores
            // this exact pose.
            record.SetOriginPositon();
            record.SetOriginAngle();
            record.SetOriginScale();
            FunitureUndoRedo undoData =
                new FunitureUndoRedo(record.AddModelUndoRedo(), EnumList.FunitureRedoUndo.FunitureRedoUndo_Add);
            // The command is numbered one past the current node so it becomes the next step in the
            // undo chain.
            undoData.SetNumIndex(CollectCommandManager.curnodenum + 1);
            CollectCommandManager.ForwardCommand(undoData);
            DataMgr.AddFunitureCommand(undoData);
        }

        #endregion
    }


    static void FanZhuan()
    {
        // A model whose parent has a parent sits inside a group, so the whole group parent is
        // mirrored; that path records no undo.
        if (_pTool.current.transform.parent.parent != null) //镜像组合体
        {
            Vector3 m_scale = _pTool.current.transform.parent.localScale;
            // Mirroring flips the sign of z scale, so calling it twice restores the original.
            _pTool.current.transform.parent.localScale = new Vector3(m_scale.x, m_scale.y, -m_scale.z);
        }
        else
        {
            Vector3 m_scale = _pTool.current.transform.localScale;
            _pTool.current.transform.localScale = new Vector3(m_scale.x, m_scale.y, -m_scale.z);
            TuoDongRecord record = _pTool.current.GetComponent<TuoDongRecord>();
            if (record != null && !record.IsCommbinary)
            {
                record.AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_MoveOrRotate);
            }
        }
    }

    static void XuanZhuan()
    {
        Vector3 angles = _pTool.current.transform.eulerAngles;
        // Each call adds 90 degrees around y; four calls return to the start angle.
        _pTool.current.transform.eulerAngles = new Vector3(angles.x, angles.y + 90, angles.z);
        TuoDongRecord record = _pTool.current.GetComponent<TuoDongRecord>();
        // Models inside a combination skip per-model undo, since the combination records its own.
        if (record != null && !record.IsCommbinary)
        {
            record.AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_Rotate);
        }
    }

    public static void Del()
    {
        // Multi-selection takes precedence over the single current model.
        if (DataMgr.MultipleSelecteMgr.Count > 0)
        {
            OnMultipleSelectedObjsDelete();
            return;
        }

        if (!_pTool.current)
            return;
        CombinaryCompent combinaryCompent = _pTool.current.transform.GetComponent<CombinaryCompent>();
        // A combination of one member is deleted like a plain model.
        if (combinaryCompent && DataMgr.GroupGos[combinaryCompent.CommbinaryGuid].Count > 1)
        {
            combinaryCompent.EndPreRotate();
            var keyStr = combinaryCompent.CommbinaryGuid;
            for (int i = 0; i < DataMgr.GroupGos[keyStr].Count; i++)
            {
                var modelName = DataMgr.GroupGos[keyStr][i].GetComponent<ModelInfo>().info.json["name"].ToString();
            }

            //组合的撤销
            List<ModelUndoRedo> modelList = new List<ModelUndoRedo>();
            // Undo data for every member is collected before any member is deleted, so the single
            // combined undo entry sees them all.
            for (int i = 0; i < DataMgr.GroupGos[keyStr].Count; i++)
            {
                TuoDongRecord record = DataMgr.GroupGos[keyStr][i].GetComponent<TuoDongRecord>();
                if (record)
                {
                    var redodata = record.AddModelUndoRedo();
                    modelList.Add(redodata);
                }
            }

            FunitureCombinaryUndoRedo undoData =
                new FunitureCombinaryUndoRedo(modelList, EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryDelete);
            CollectCommandManager.ForwardCommand(undoData);
            DataMgr.AddFunitureCommand(undoData);
            for (int i = 0; i < DataMgr.GroupGos[keyStr].Count; i++)
            {
                DataMgr.GroupGos[keyStr][i].GetComponent<ModelSelect>().ReDelete(false);
            }
        }
        else
        {
            _pTool.current.GetComponent<ModelSelect>().ReDelete(false);
        }
    }

    /// <summary>
    /// Dispatches a tool button by name; unknown names do nothing, and every action needs a current
    /// model.
    /// </summary>
    public static void CommonFun(string m_name, string m_type)
    {
        if (_pTool.current == null)
            return;
        switch (m_name)
        {
            case "TiHuanMaterial":
                // Appends "th" to the name each time material swap starts, so repeated entries
                // stack the suffix.
                _pTool.current.name += "th";
                SType = ToolSelect.TiHuanMaterial;
                _pTool.current.GetComponent<ComebinMesheDemo>().StartInit();
                // The view mode is saved so it can be restored when leaving material swap.
                oriView = EnumList.viewMode;
                Message_Deal.IsTagType(true, EnumList.MainState.ReplacementModel);
                CommInter.OnOpenWindow(EnumList.PanelName.UITihuanMaterial, new UITihuanMaterialData(_pTool.current), true,
                    null,
                    UIManager.UITrasType.DefUI);
                OperateTool.UpdateTool(null);
                EnumList.isCZTH = true;

                // Floor plane and camera mask are set after the window opens; SetCameraRenderLayer
                // saves the previous mask in initLayer.
                BuildFloor();
                SetCameraRenderLayer();
                MaterialTiHuanController.ChildObjMaterialController(_pTool.current);

                break;
            case "Copy":
                SType = ToolSelect.Copy;
                Copy();
                SelecteUtil.UnSelecteAll(); //复制之后以后取消选中
                break;
            case "TiHuanModel":
                SType = ToolSelect.TiHuanModel;
                CommInter.OnCloseWindow(EnumList.PanelName.UIProduct, true);
                FunctionInterFace.modelTiHuan = FunctionInterFace.ModelTiHuan.open;
                // Combinations cannot be swapped for another model, only singles are loaded.
                if (!_pTool.current.GetComponent<CombinaryCompent>())
                {
                    TiHuanModel(m_type);
                }

                break;
            case "FanZhuan":
                SType = ToolSelect.FanZhuan;
                FanZhuan();
                break;
            case "XuanZhuan":
                SType = ToolSelect.XuanZhuan;
                XuanZhuan();
                break;
            case "ShouCang":
                SType = ToolSelect.ShouCang;
                break;
            case "Del":
                SType = ToolSelect.Del;
                Del();
                break;
            case "Tip":
                SType = ToolSelect.Tip;
                break;
            case "AddGroup":
                SType = ToolSelect.AddGroup;
                AddGroup(DataMgr.MultipleSelecteMgr);
                break;
            case "RemoveGroup":
                SType = ToolSelect.RemoveGroup;
                // Child count is taken before RemoveGroup, because reparenting children shrinks
                // the live count.
                childCount = _pTool.current.transform.childCount;
                RemoveGroup();
                break;
        }
    }

    public static void RemoveGroup()
    {
        Debug.Log(childCount);
        // Walks backward since each SetParent removes the child from this transform and shifts
        // later indices.
        for (int i = childCount - 1; i >= 0; i--)
        {
            _pTool.current.transform.GetChild(i).GetComponent<BoxCollider>().enabled = true;
            _pTool.current.transform.GetChild(i).GetComponent<MeshCollider>().enabled = true;
            _pTool.current.transform.GetChild(i).GetComponent<TuoDongFloor>().enabled = true;
            _pTool.current.transform.GetChild(i).SetParent(ShareFunction.CreateModelParent());
        }

        // The emptied group parent is destroyed and the selection cleared, so no later action
        // touches it.
        GameObject.Destroy(_pTool.current);
        _pTool.current = null;
    }

    public static void OnMultipleSelectedObjsDelete()
    {
        List<ModelUndoRedo> nodeData = new List<ModelUndoRedo>();
        for (int i = 0; i < DataMgr.MultipleSelecteMgr.Count; i++)
        {
            // Inactive objects are skipped; they are treated as already deleted.
            if (DataMgr.MultipleSelecteMgr[i].activeSelf)
            {
                if (DataMgr.MultipleSelecteMgr[i].GetComponent<TuoDongRecord>() != null)
                {
                    var redodata = DataMgr.MultipleSelecteMgr[i].GetComponent<TuoDongRecord>().AddModelUndoRedo();
                    nodeData.Add(redodata);
                }

                DataMgr.MultipleSelecteMgr[i].GetComponent<ModelSelect>().ReDelete(false);
            }
        }

        // Only pushes an undo entry when at least one object had a record, so an empty delete adds
        // no step.
        if (nodeData.Count > 0)
        {
            FunitureUndoRedo undoData =
                new FunitureUndoRedo(nodeData, EnumList.FunitureRedoUndo.FunitureRedoUndo_AllDelete);
            CollectCommandManager.ForwardCommand(undoData);
            DataMgr.AddFunitureCommand(undoData);
        }

        TuoDongFloor._isDelete = true;
    }

    private static void SetCameraRenderLayer()
    {
        initLayer = Camera.main.cullingMask;
        Camera.main.cullingMask = LyMgr.Mask_TiHuan;
    }

    public static void TiHuanModel(string m_type)
    {
        CommData.curSpecies = m_type;
        string src;
        // Page index is taken from the slider panel, so the request follows whatever page it
        // shows.
        src = IUrl._instance.goods_by_cate + CommData.curSpecies + "&curpage=" + UICommSliderPanel.pageIndex;

        SystemEvt.StartCoroutineAction(LoadModel(src, m_type));
    }

    static IEnumerator LoadModel(string src, string typeID)
    {
        UnityWebRequest www = UnityWebRequest.Get(src);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        // Non-200 codes and network errors end the coroutine silently.
        if (www.isDone && www.error == null)
        {
            JsonData data = JsonMapper.ToObject(www.downloadHandler.text);
            if (data["code"].ToString() == "200")
            {
                // Passes the last index of the data array; an empty array gives -1.
                yield return CreateContain(data["data"].Count - 1, data["data"], typeID);
            }
        }
        www.Dispose();
    }

    static IEnumerator CreateContain(int value, JsonData info, string typeID)
    {
        EnumList.m_commType = EnumList.CommIngType.modelLibrary;

        //重新打开选择界面
        CommInter.OnOpenWindow(EnumList.PanelName.UICommSliderPanel,
            new UICommSliderPanelData(EnumList.CommIngType.none, 0, 1, null), true, UIMain.share_panelTrans,
            UIManager.UITrasType.DefUI);
        //----刷新UI
        if (typeID == "51" || typeID == "52")
        {
            yield return FunctionInterFace.RefreshSpeciesList("166");
        }
        else if (typeID == "41" || typeID == "42" || typeID == "43")
        {
            yield return FunctionInterFace.RefreshSpeciesList("165");
        }
        else
        {
            yield return FunctionInterFace.RefreshSpeciesList(typeID); //获取二级目录
        }
    }

    public static void AddGroup(List<GameObject> objs)
    {
        // Called first so the group root exists before the new parent is attached to it.
        ShareFunction.CreateGroupModelParent();

        float posx = 0;
        float posy = 0;
        float posz = 0;
        List<Vector3> positions = new List<Vector3>();
        GameObject Parent = new GameObject("Parent");
        Parent.AddComponent<MeshCollider>();
        // Colliders and floor dragging are turned off on members so only the group parent takes
        // input.
        for (int i = 0; i < objs.Count; i++)
        {
            positions.Add(objs[i].transform.position);
            objs[i].GetComponent<MeshCollider>().enabled = false;
            objs[i].GetComponent<BoxCollider>().enabled = false;
            objs[i].GetComponent<TuoDongFloor>().enabled = false;
            objs[i].transform.SetParent(Parent.transform);
        }

        for (int j = 0; j < Parent.transform.childCount; j++)
        {
            posx += Parent.transform.GetChild(j).transform.position.x;
            posy += Parent.transform.GetChild(j).transform.position.y;
            posz += Parent.transform.GetChild(j).transform.position.z;
        }

        // Parent moves to the mean of member positions, e.g. members at x 0 and 4 put it at 2; an
        // empty list divides by zero.
        Parent.transform.position = new Vector3(posx / Parent.transform.childCount,
            posy / Parent.transform.childCount, posz / Parent.transform.childCount);
        // Moving the parent drags its children, so their saved world positions are put back.
        for (int j = 0; j < positions.Count; j++)
        {
            Parent.transform.GetChild(j).position = positions[j];
        }


        Parent.AddComponent<BoxCollider>();
        Parent.AddComponent<MeshFilter>();

        // The parent's own filter has no mesh yet; only the members' meshes are combined.
        MeshFilter[] filters = System.Array.FindAll(Parent.GetComponentsInChildren<MeshFilter>(), f => f.gameObject != Parent);
        CombineInstance[] combine = new CombineInstance[filters.Length];
        // Uses world matrices, so the combined mesh sits in world space on the parent, not
        // relative to it.
        for (int j = 0; j < filters.Length; j++)
        {
            combine[j].mesh = filters[j].sharedMesh;
            combine[j].transform = filters[j].transform.localToWorldMatrix;
        }

        Parent.GetComponent<MeshFilter>().mesh = new Mesh();
        Parent.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);

        Parent.AddComponent<TuoDongFloorGroup>();
        Parent.AddComponent<OpenGLOutLine>();

        Parent.transform.SetParent(ShareFunction.CreateGroupModelParent());
        // Group holders left with no children are destroyed after the new group is attached.
        for (int i = 0; i < ShareFunction.CreateGroupModelParent().childCount; i++)
        {
            if (ShareFunction.CreateGroupModelParent().GetChild(i).childCount == 0)
            {
                GameObject.Destroy(ShareFunction.CreateGroupModelParent().GetChild(i).gameObject);
            }
        }
    }

    #endregion
}

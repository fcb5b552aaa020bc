/*
 * CalCAD collects per-room CAD outlines and opens a drawing panel with them. For each room it
 * builds a floor outline at height 0, a roof outline at DHConfig.WallHeight, and one entry per
 * inner wall holding its outline and hole polygons, each shifted by the wall object's position.
 * The results go into cadData, keyed first by the room key and then by the outline list. cadData
 * is cleared at the start of CalCAD, so each call rebuilds it from scratch before handing it to
 * CommInter.OnOpenTopPanelData. The remaining classes are data holders: CADDataBase stores
 * transforms, a type and an outline, and CADDataWallRoofFloor adds holes, models and the source
 * edge.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// CAD导出-管理脚本
/// </summary>
public class DrawCADManager : Singleton<DrawCADManager>
{
    /// <summary>
    /// Inner keys are List&lt;Vector3&gt; instances, which compare by reference, so two lists with
    /// equal points still count as different keys.
    /// </summary>
    private Dictionary<AnalyticGeometry2D.Point, Dictionary<List<Vector3>, CADDataWallRoofFloor>> cadData = new Dictionary<AnalyticGeometry2D.Point, Dictionary<List<Vector3>, CADDataWallRoofFloor>>();
/// <summary>
/// 计算CAD数据
/// </summary>
    public void CalCAD()
    {
        cadData.Clear();
        var roomsEnumerator = CreateHouse.roomsInfos.GetEnumerator();
        while (roomsEnumerator.MoveNext())
        {
            var roomKey = roomsEnumerator.Current.Key;
            var room = roomsEnumerator.Current.Value;
            List<Vector3> allPoints = new List<Vector3>();//当前拐角所有点{位置利用g_params.inDHEdge位置但平面图y轴就是高度}
            List<Vector3> allPointsHeight = new List<Vector3>();//当前拐角所有点顶部点位置
            //当前拐角live墙体Transform(key), 墙体需要打孔的点(value)
            Dictionary<Transform, InWallPointList> InWallPointLists = new Dictionary<Transform, InWallPointList>();
            //获取当前拐角位置及高度点位
            for (int i = 0; i < room.points.Count; i++)
            {
                // A room's 2D point (x, y) becomes world (x, 0, y), and the roof copy raises the
                // same point to wall height.
                Vector3 floorPoint = new Vector3(room.points[i].x, 0f, room.points[i].y);
                allPoints.Add(floorPoint);
                Vector3 roofPoint = new Vector3(room.points[i].x, DHConfig.WallHeight, room.points[i].y);
                allPointsHeight.Add(roofPoint);
            }
            //获取当前拐角下live墙体及墙体需要打孔的点
            for (int i = 0; i < room.inDHEdges.Count; i++)
            {
                var edge = room.inDHEdges[i];
                var edgePolygon = edge.instanceObj.GetComponent<PolygonInfo>();
                List<Vector3> outCutPoints = new List<Vector3>();//单个live墙体开口点
                List<List<Vector3>> holdCutPoints = new List<List<Vector3>>();//单个live墙体开洞点
                for (int j = 0; j < edgePolygon.outPolygon.Count; j++)
                {
                    // Only the wall object's position is added to each outline point.
                    outCutPoints.Add(edgePolygon.outPolygon[j] + edge.instanceObj.transform.position);
                }
                for (int j = 0; j < edgePolygon.holdPolygons.Count; j++)
                {
                    var holePoints = new List<Vector3>(edgePolygon.holdPolygons[j]);
                    for (int k = 0; k < holePoints.Count; k++)
                    {
                        // Shifts a copy of the hole polygon, so the stored outline stays as it is.
                        holePoints[k] = holePoints[k] + edge.instanceObj.transform.position;
                    }
                    holdCutPoints.Add(holePoints);
                }
                // If several edges share one wall object, only the first edge's outline and holes
                // are kept.
                if (!InWallPointLists.ContainsKey(edge.instanceObj.transform))
                    InWallPointLists.Add(edge.instanceObj.transform, new InWallPointList(outCutPoints, holdCutPoints, edge));
            }
            if (!cadData.ContainsKey(roomKey))
                cadData.Add(roomKey, new Dictionary<List<Vector3>, CADDataWallRoofFloor>());
            var cadDataDict = cadData[roomKey];
            // allPoints and allPointsHeight are new lists for every room, so these reference
            // checks pass for each room's first floor and roof entry.
            if (!cadDataDict.ContainsKey(allPoints))
                cadDataDict.Add(allPoints, new CADDataWallRoofFloor(new List<Transform>() { HouseMng.floorObjs[roomKey].transform },  CADDataType.Floor, allPoints, new List<List<Vector3>>(), new List<CADModelData>(),null));
            if (!cadDataDict.ContainsKey(allPointsHeight))
                cadDataDict.Add(allPointsHeight, new CADDataWallRoofFloor(new List<Transform>() { CreateHouse.roofObjs[roomKey].transform }, CADDataType.Roof, allPointsHeight, new List<List<Vector3>>(), new List<CADModelData>(), null));
            foreach (var item in InWallPointLists)
            {
                // Each wall outline is a list created just above, so Add never meets an existing
                // key.
                cadDataDict.Add(item.Value.outPoints, new CADDataWallRoofFloor(new List<Transform>() { item.Key }, CADDataType.Wall, item.Value.outPoints, item.Value.holdsPoints, new List<CADModelData>(), item.Value.inOutDHEdge));
            }

        }
        // Sends the whole per-room dictionary to the UICalPlanDrawing panel in the top UI layer.
        CommInter.OnOpenTopPanelData(EnumList.PanelName.UICalPlanDrawing, cadData, UIManager.UITrasType.TopUI);
    }
    List<Vector3> vector3s = new List<Vector3>();
    void Export()
    {
        Dictionary<GameObject, CADDataBase> aliveObjs = new Dictionary<GameObject, CADDataBase>();
        Debug.LogError(aliveObjs.Values.Count);
        foreach (var item in aliveObjs.Values)
        {
            for (int j = 0; j < item.outLinePoints.Count; j++)
            {
                vector3s.Add(item.outLinePoints[j]);
            }
        }
        // vector3s is read in blocks of four, where index i + 3i = 4i; item 2 uses points 8 to 11
        // to build one face.
        for (int i = 0; i < aliveObjs.Values.Count; i++)
        {
            if (i == 0)
            {
                CADExport.Instance.GetFace(vector3s[0], vector3s[1], vector3s[2], vector3s[3]);
            }
            else
            {
                CADExport.Instance.GetFace(vector3s[i + 3 * i], vector3s[i + 1 + 3 * i], vector3s[i + 2 + 3 * i], vector3s[i + 3 + 3 * i]);
            }
        }
        
    }
    /// <summary>
    /// Per-wall working data in CalCAD: the shifted outline, the hole polygons and the edge they
    /// came from.
    /// </summary>
    public class InWallPointList
    {
        public List<Vector3> outPoints;
        public List<List<Vector3>> holdsPoints;
        public InOutDHEdge inOutDHEdge;
        public InWallPointList(List<Vector3> _outPoints, List<List<Vector3>> _holdsPoints, InOutDHEdge _inOutDHEdge)
        {
            this.outPoints = _outPoints;
            this.holdsPoints = _holdsPoints;
            this.inOutDHEdge = _inOutDHEdge;
        }
    }
}
/// <summary>
/// CAD墙体数据类，包含墙、天花、地面数据
/// </summary>
public class CADDataWallRoofFloor: CADDataBase
{
    /// <summary>
    /// Null for floor and roof entries; only wall entries built in CalCAD carry their edge.
    /// </summary>
    public InOutDHEdge inDHEdge;
    public List<List<Vector3>> holdsPoints = new List<List<Vector3>>();
    public List<CADModelData> modelData = new List<CADModelData>();
    public CADDataWallRoofFloor(List<Transform> _objTrans, CADDataType _cADDataType, List<Vector3> _outLinePoints, List<List<Vector3>> _holdsPoints, List<CADModelData> _modelData,InOutDHEdge _inDHEdge) : base(_objTrans, _cADDataType, _outLinePoints)
    {
        this.holdsPoints = _holdsPoints;
        this.modelData = _modelData;
        this.inDHEdge = _inDHEdge;
    }
}
/// <summary>
/// CAD家具数据类
/// </summary>
public class CADModelData : CADDataBase
{
    /// <summary>
    /// Adds nothing to CADDataBase and exists as a separate type for furniture entries.
    /// </summary>
    public CADModelData(List<Transform> _objTrans, CADDataType _cADDataType, List<Vector3> _outLinePoints) : base(_objTrans, _cADDataType, _outLinePoints)
    {
    }
}
/// <summary>
/// Shared base for CAD entries; the constructor keeps the given lists themselves, so changes the
/// caller makes later show up here.
/// </summary>
public class CADDataBase
{
    public List<Transform> objTrans;
    public CADDataType cADDataType;
    public List<Vector3> outLinePoints = new List<Vector3>();
    public CADDataBase(List<Transform> _objTrans, CADDataType _cADDataType, List<Vector3> _outLinePoints)
    {
        this.objTrans = _objTrans;
        this.cADDataType = _cADDataType;
        this.outLinePoints = _outLinePoints;
    }
}

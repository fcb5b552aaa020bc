/*
 * Holds the static state of the house scene. This includes a lazily built object tree with ROOT
 * above Draft2D, House3D and HouseFloor. It also holds dictionaries mapping house indexes and room
 * points to transforms, floor objects and labels, plus switches for room names, areas, size lines
 * and roofs. Room naming goes through OpenRoomPanel, which subscribes On_Mess to OnRoomName
 * messages until CloseRoomPanel, while Regain applies saved names from JSON. Clear destroys the
 * tree and labels and empties the registries so a new house can be built.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class HouseMng
{
    // 顶层目录
    static Transform root;
    /// <summary>
    /// Created on first access and again after the old ROOT has been destroyed, because Unity's ==
    /// null is true for destroyed objects.
    /// </summary>
    public static Transform Root
    {
        get
        {
            if (root == null)
            {
                root = new GameObject("ROOT").transform;
            }
            return root;
        }
    }

    // 图纸2D层
    static Transform draft2D = null;
    /// <summary>
    /// Each layer getter builds its object under Root on first use. After Clear destroys ROOT, the
    /// cached field compares equal to null once Unity has destroyed it, so the layer is made again.
    /// </summary>
    public static Transform Draft2D
    {
        get
        {
            if (draft2D == null)
            {
                draft2D = new GameObject("Draft2D").transform;
                draft2D.SetParent(Root);
            }
            return draft2D;
        }
    }

    public static string CurHuxingName
    {
        get { return curHuxingName; }
        set { curHuxingName = value; }
    }

    // 模型
    static Transform house3D = null;
    public static Transform House3D
    {
        get
        {
            if (house3D == null)
            {
                house3D = new GameObject("House3D").transform;
                house3D.SetParent(Root);
            }
            return house3D;
        }
    }

    //地板物体层
    static Transform houseFL = null;
    public static Transform HouseFL
    {
        get
        {
            if (houseFL == null)
            {
                houseFL = new GameObject("HouseFloor").transform;
                houseFL.SetParent(Root);
            }
            return houseFL;
        }
    }

    public static void SetHouseFLActive(bool b)
    {
        HouseFL.gameObject.SetActive(b);
    }

    public static Dictionary<int, Transform> houses = new Dictionary<int, Transform>();
    public static Dictionary<AnalyticGeometry2D.Point, Transform> rooms = new Dictionary<AnalyticGeometry2D.Point, Transform>();
    /// <summary>
    /// Each uiObj has "name" and "area" children, which the naming and visibility code look up by
    /// those names.
    /// </summary>
    public static Dictionary<AnalyticGeometry2D.Point, RoomInfo> roomsInfos = new Dictionary<AnalyticGeometry2D.Point, RoomInfo>();// 记录UI位置和房间名称
    public class RoomInfo
    {
        public GameObject uiObj;// 房间UI
        public AnalyticGeometry2D.Point uiPos;// UI位置
        public string roomName;// 房间名称
        public RoomInfo(GameObject ui, AnalyticGeometry2D.Point center, string name)
        {
            uiObj = ui;
            uiPos = center;
            roomName = name;
        }
    }

    public static Dictionary<AnalyticGeometry2D.Point, GameObject> floorObjs = new Dictionary<AnalyticGeometry2D.Point, GameObject>();
    static Dictionary<AnalyticGeometry2D.Point, GameObject> floorToDel = new Dictionary<AnalyticGeometry2D.Point, GameObject>();

    static Dictionary<int, GameObject> outWallGap = new Dictionary<int, GameObject>();

    static float totalArea = 0f;
    static string curHuxingName = "未命名户型";

    public static bool UIactive = true;

    static bool showRoom = true;
    static bool shouArea = true;
    static bool roofVisible = true;

    /// <summary>
    /// Destroys the ROOT tree and every label and size-line object, then empties the registries;
    /// floorToDel and totalArea are not touched.
    /// </summary>
    public static void Clear()
    {
        if (Root) {
            GameObject.Destroy(Root.gameObject);
        }
        houses.Clear();
        rooms.Clear();

        CreateHouse.roofObjs.Clear();

        floorObjs.Clear();
        
        outWallGap.Clear();

        foreach (var item in DrawHouseUnit.sizeLineUi)
        {
            GameObject.Destroy(item.Key);
        }
        DrawHouseUnit.sizeLineUi.Clear();

        foreach (var item in roomsInfos)
        {
            GameObject.Destroy(item.Value.uiObj);
        }
        roomsInfos.Clear();
    }

    /// <summary>
    /// Destroys every room label and clears its position but keeps the entries, returning their
    /// keys as a set.
    /// </summary>
    static HashSet<AnalyticGeometry2D.Point> RefreshRoomInfo()
    {
        HashSet<AnalyticGeometry2D.Point> set = new HashSet<AnalyticGeometry2D.Point>();
        foreach (var item in roomsInfos)
        {
            set.Add(item.Key);
            GameObject.Destroy(item.Value.uiObj);
            item.Value.uiPos = null;
        }

        return set;
    }

    /// <summary>
    /// Records the choice in UIactive and toggles room labels and size lines together;
    /// SetRoomChiCunActive toggles only the size lines and leaves UIactive as it is.
    /// </summary>
    public static void SetRoomUIActive(bool b)
    {
        UIactive = b;
        foreach (var item in roomsInfos)
        {
            item.Value.uiObj.SetActive(b);
        }
        foreach (var item in DrawHouseUnit.sizeLineUi)
        {
            item.Key.SetActive(b);
        }
    }

    public static void SetRoomChiCunActive(bool b)
    {
        foreach (var item in DrawHouseUnit.sizeLineUi)
        {
            item.Key.SetActive(b);
        }
    }

    /// <summary>
    /// 只在俯视模式下显示房间
    /// </summary>
    public static bool ShowRoom
    {
        get
        {
            // True only when names are switched on and the view is TwoD or Top; ShouArea applies
            // the same rule to areas.
            return showRoom && (EnumList.viewMode == EnumList.ViewType.TwoD || EnumList.viewMode == EnumList.ViewType.Top);
        }
    }
    /// <summary>
    /// Like OnShowArea, the guard checks the raw field, so names can be turned off in any view.
    /// </summary>
    public static void OnShowRoom(bool b)
    {
        if (showRoom == b) return;
        showRoom = b;

        foreach (var item in roomsInfos)
        {
            item.Value.uiObj.transform.Find("name").gameObject.SetActive(b);
        }
    }

    public static bool ShouArea
    {
        get
        {
            return shouArea && (EnumList.viewMode == EnumList.ViewType.TwoD || EnumList.viewMode == EnumList.ViewType.Top);
        }
    }
    /// <summary>
    /// The guard checks the raw field, so it ignores the current view mode.
    /// </summary>
    public static void OnShowArea(bool b)
    {
        if (shouArea == b) return;
        shouArea = b;
        foreach (var item in roomsInfos)
        {
            item.Value.uiObj.transform.Find("area").gameObject.SetActive(b);
        }
    }

    /// <summary>
    /// 屋顶显示隐藏
    /// </summary>
    public static void RoofVisible(bool b)
    {
        // The flag changes only when b differs from it, so repeated calls with the same value move
        // nothing. Hiding moves each roof 2 units down in its own local space, and showing moves
        // it back up.
        if (b == roofVisible) return;
        roofVisible = !roofVisible;
        if (b) {
            foreach (var item in CreateHouse.roofObjs)
            {
                item.Value.transform.Translate(0, 2f, 0);
            }
        }
        else
        {
            foreach (var item in CreateHouse.roofObjs)
            {
                item.Value.transform.Translate(0, -2f, 0);
            }
        }
    }


    /// <summary>
    /// The room the naming panel is open for: set by OpenRoomPanel, cleared by CloseRoomPanel and
    /// read by On_Mess.
    /// </summary>
    static AnalyticGeometry2D.Point roomIDX = null;

    // 打开窗口之前请记录 房间位置——index 
    public static string GetRoomName(AnalyticGeometry2D.Point index)
    {
        // The name is read from the label's Text rather than roomName; a null or unknown key
        // returns the default name.
        if (index != null && roomsInfos.ContainsKey(index))
        {
            return roomsInfos[index].uiObj.transform.Find("name").GetComponent<UnityEngine.UI.Text>().text;
        }
        return "未命名";
    }

    public static float GetTotalArea()
    {
        return totalArea;
    }

    public static void OpenRoomPanel(AnalyticGeometry2D.Point index)
    {
        CommInter.OnOpenWindow(EnumList.PanelName.UIRoomPanel);
        roomIDX = index;
        // Each call adds one subscription, so it should be matched by one CloseRoomPanel call,
        // which removes it.
        MessageInterface<MessageDef.OnRoomName>.msgHandler += On_Mess;
    }

    public static void CloseRoomPanel()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UIRoomPanel);
        roomIDX = null;
        MessageInterface<MessageDef.OnRoomName>.msgHandler -= On_Mess;
    }

    static void On_Mess(MessageDef.OnRoomName info)
    {
        // Acts only while a room is selected, and the new name goes to both roomName and the label
        // text.
        if (roomIDX != null && roomsInfos.ContainsKey(roomIDX))
        {
            roomsInfos[roomIDX].roomName = info.arg_name;
            roomsInfos[roomIDX].uiObj.transform.Find("name").GetComponent<UnityEngine.UI.Text>().text = roomsInfos[roomIDX].roomName;
        }
    }

    public static void Regain(JsonData data)
    {
        for (int n = 0; n < data.Count; n++)
        {

            // Each entry needs "hi", "ri" and "name"; hi and ri must parse as integers or
            // int.Parse throws, and entries for rooms not in roomsInfos are skipped.
            int hi = int.Parse(data[n]["hi"].ToString());
            int ri = int.Parse(data[n]["ri"].ToString());
            var index = new AnalyticGeometry2D.Point(hi, ri);

            if (roomsInfos.ContainsKey(index))
            {
                roomsInfos[index].roomName = data[n]["name"].ToString();
                roomsInfos[index].uiObj.transform.Find("name").GetComponent<UnityEngine.UI.Text>().text = roomsInfos[index].roomName;
            }
        }
    }
}

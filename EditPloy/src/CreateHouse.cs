using System.Collections.Generic;
using AnalyticGeometry2D;
using UnityEngine;

/// <summary>
/// Per-room data of the 3D house that HouseMng does not hold: roofs and the room records CAD reads.
/// Rooms are keyed by Point(house index, room index), like HouseMng's.
/// </summary>
public class CreateHouse : Singleton<CreateHouse>
{
    public static Dictionary<Point, GameObject> roofObjs = new Dictionary<Point, GameObject>();
    public static Dictionary<Point, RoomData> roomsInfos = new Dictionary<Point, RoomData>();

    public class RoomData
    {
        public List<Point> points;// 房间轮廓点 (x = 世界X, y = 世界Z)
        public List<InOutDHEdge> inDHEdges;// 房间内墙
        public RoomData(List<Point> _points, List<InOutDHEdge> _inDHEdges)
        {
            points = _points;
            inDHEdges = _inDHEdges;
        }
    }

    /// <summary>
    /// One entry per room label as {hi, ri, name}, the form HouseMng.Regain reads back.
    /// </summary>
    public class RoomName
    {
        public int hi;
        public int ri;
        public string name;
    }

    public List<RoomName> SaveData()
    {
        List<RoomName> list = new List<RoomName>();
        foreach (var item in HouseMng.roomsInfos)
        {
            list.Add(new RoomName { hi = (int)item.Key.x, ri = (int)item.Key.y, name = item.Value.roomName });
        }
        return list;
    }
}

/*
 * Stored state of one placed model: transform values, size, center, group, ids, type, floor layer
 * and source JSON.
 */
using UnityEngine;
using LitJson;

public class GoodData : BaseStorageGood
{
    public string name;
    public int goodCount;
    public Vector3 position;
    public Vector3 angle;
    public Vector3 scale;
    public Vector3 size;
    public Vector3 center;
    public string groupid;
    public string goodID;
    public string goodType;
    public string floorLayer;
    public JsonData jsonData;
}

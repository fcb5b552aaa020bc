using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Outline data of a generated wall or floor mesh. polygon is in the object's local space;
/// outPolygon (outer cut outline) and holdPolygons (door and window holes) are offsets from
/// transform.position, rotation not applied.
/// </summary>
public class PolygonInfo : MonoBehaviour
{
    public List<Vector3> polygon = new List<Vector3>();
    public List<Vector3> outPolygon = new List<Vector3>();
    public List<List<Vector3>> holdPolygons = new List<List<Vector3>>();
}

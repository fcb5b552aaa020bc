/*
 * Holds one hit: the objects involved, the hit point, the surface normal and a face label.
 */
using UnityEngine;
public class HitInfo
{
    public GameObject hitObj;
    public GameObject model;
    public Vector3 hitPosition;
    public Vector3 hitNormal; //碰撞面法线
    public string face;
}

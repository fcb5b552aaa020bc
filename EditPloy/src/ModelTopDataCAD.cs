using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Top-view data of models for the CAD parts layer.
/// </summary>
public class ModelTopDataCAD : Singleton<ModelTopDataCAD>
{
    /// <summary>
    /// The four world corners of the model's footprint (its BoxCollider, else its mesh bounds) at
    /// the bottom of the box, in order around it; empty when the model has neither.
    /// </summary>
    public List<Vector3> GetV3New(GameObject model)
    {
        Vector3 center;
        Vector3 size;
        BoxCollider box = model.GetComponent<BoxCollider>();
        MeshFilter filter = model.GetComponent<MeshFilter>();
        if (box != null)
        {
            center = box.center;
            size = box.size;
        }
        else if (filter != null && filter.sharedMesh != null)
        {
            center = filter.sharedMesh.bounds.center;
            size = filter.sharedMesh.bounds.size;
        }
        else
        {
            return new List<Vector3>();
        }
        Vector3 h = size / 2;
        float y = center.y - h.y;
        return new List<Vector3>
        {
            model.transform.TransformPoint(new Vector3(center.x - h.x, y, center.z - h.z)),
            model.transform.TransformPoint(new Vector3(center.x + h.x, y, center.z - h.z)),
            model.transform.TransformPoint(new Vector3(center.x + h.x, y, center.z + h.z)),
            model.transform.TransformPoint(new Vector3(center.x - h.x, y, center.z + h.z))
        };
    }
}

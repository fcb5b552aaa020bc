using UnityEngine;

/// <summary>
/// Wraps a loaded model in a new parent at the centre of its bounds, carrying the model's merged
/// mesh and a BoxCollider of its size, set on the layer of its position code and standing at that
/// layer's height.
/// </summary>
public class AxisConversion
{
    /// <summary>
    /// Returns the new parent, which callers use as the model from then on.
    /// </summary>
    public static GameObject ResetCenterPosition(GameObject model, string layerType)
    {
        Bounds bounds = new Bounds(model.transform.position, Vector3.zero);
        Renderer[] renderers = model.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            if (i == 0) bounds = renderers[i].bounds;
            else bounds.Encapsulate(renderers[i].bounds);
        }

        // The parent takes over the model's name and tag.
        GameObject parent = new GameObject(model.name);
        parent.tag = model.tag;
        model.tag = "Untagged";
        parent.transform.position = bounds.center;
        model.transform.SetParent(parent.transform);
        // The model's meshes merged in the parent's space give the parent its own mesh data.
        MeshFilter[] filters = model.GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[filters.Length];
        for (int i = 0; i < filters.Length; i++)
        {
            combine[i].mesh = filters[i].sharedMesh;
            combine[i].transform = parent.transform.worldToLocalMatrix * filters[i].transform.localToWorldMatrix;
        }
        parent.AddComponent<MeshFilter>().mesh = new Mesh();
        parent.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        parent.AddComponent<BoxCollider>().size = bounds.size;
        // Floor items stand on the floor, roof items hang from the ceiling, wall items keep their height.
        float y = bounds.size.y / 2;
        if (layerType == "2") y = DHConfig.WallHeight - bounds.size.y / 2;
        else if (layerType == "3") y = bounds.center.y;
        parent.transform.position = new Vector3(bounds.center.x, y, bounds.center.z);
        ShareFunction.SetLayer(parent, LayerOf(layerType));
        return parent;
    }

    /// <summary>
    /// Unity layer of an item position code: "0" closet, "2" roof, "3" wall, "4"–"9" doors and
    /// windows (part of the wall), anything else floor.
    /// </summary>
    public static int LayerOf(string layerType)
    {
        switch (layerType)
        {
            case "0": return LyMgr.L_Closet;
            case "2": return LyMgr.L_Jiaju_roof;
            case "3": return LyMgr.L_Jiaju_wall;
            case "4":
            case "5":
            case "6":
            case "7":
            case "8":
            case "9": return LyMgr.L_WallLayer;
            default: return LyMgr.L_Jiaju_floor;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 添加灯带物理特效
/// </summary>
public class AddPhysicsLight : Singleton<AddPhysicsLight>
{
    /// <summary>
    /// Collects child meshes whose object or material name contains "lightglow", then tags one glow
    /// object per model; several glow meshes are merged into one under a new parent.
    /// </summary>
    public void AddLightData(GameObject obj, string type)
    {
        if (obj != null)
        {
            Transform[] trans = obj.GetComponentsInChildren<Transform>();
            List<GameObject> glowGo = new List<GameObject>();
            foreach (var item in trans)
            {
                if (item.gameObject.name.Contains("lightglow_ixvovik") && item.GetComponent<MeshFilter>() && item.GetComponent<MeshRenderer>())
                {
                    glowGo.Add(item.gameObject);
                }
                if (item.GetComponent<MeshRenderer>())
                {
                    // Reading .material makes a per-renderer material instance, whose name gains
                    // an "(Instance)" suffix, so the match uses Contains.
                    if (item.GetComponent<MeshRenderer>().material.name.Contains("lightglow_ixvovik") || item.GetComponent<MeshRenderer>().material.name.Contains("lightglow"))
                    {
                        if (item.gameObject.GetComponent<MeshFilter>() && !glowGo.Contains(item.gameObject))
                        {
                            glowGo.Add(item.gameObject);
                        }
                    }
                }
            }
            // With no glow meshes found, nothing is added.
            if (glowGo.Count == 1)
            {
                AddPhysicsLightData(glowGo[0], obj,  type);
                AddPhysicsModelLightData(glowGo[0],  type);
            }
            else if (glowGo.Count > 1)
            {
                // The parent is placed at the average world position of all glow objects,
                // including any whose components were skipped.
                Vector3 pos = Vector3.zero;
                // The merged mesh takes the first glow object's material only, so differing
                // materials are lost.
                Material mat = glowGo[0].GetComponent<MeshRenderer>().material;
                List<MeshFilter> list = new List<MeshFilter>();
                List<MeshRenderer> meshRenderer = new List<MeshRenderer>();
                for (int i = 0; i < glowGo.Count; i++)
                {
                    MeshFilter _meshFilter = glowGo[i].GetComponent<MeshFilter>();
                    MeshRenderer _renderer = glowGo[i].GetComponent<MeshRenderer>();
                    if (_meshFilter&&_renderer)
                    {
                        list.Add(_meshFilter);
                        meshRenderer.Add(_renderer);
                    }
                    pos += glowGo[i].transform.position;
                }
                pos = pos / glowGo.Count;
                CombineInstance[] combine = new CombineInstance[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    combine[i].mesh = list[i].sharedMesh;
                    // Baking each world matrix lets the merged mesh sit in world coordinates under
                    // a child at the origin of a parent placed at pos.
                    combine[i].transform = list[i].transform.localToWorldMatrix;
                    // Destroy is deferred to the end of the frame, so the sharedMesh references
                    // above stay usable for CombineMeshes.
                    GameObject.Destroy(list[i].gameObject);
                }
                GameObject parent = new GameObject("lightGlowParent");
                parent.transform.position = pos;
                GameObject go = new GameObject("lightGlow");
                go.transform.SetParent(parent.transform);
                go.AddComponent<MeshFilter>().mesh.CombineMeshes(combine, true);
                go.AddComponent<MeshRenderer>().sharedMaterial = mat;
                parent.transform.SetParent(obj.transform);
                // Copies the model's layer so layer-based rendering and picking treat the merged
                // glow like the rest of the model.
                go.layer = parent.layer = obj.layer;
                AddPhysicsLightData(parent, obj, type);
                AddPhysicsModelLightData(go,  type);
            }
        }
    }
    /// <summary>
    /// Type codes other than "61" to "64" leave lightType at its default.
    /// </summary>
    void AddPhysicsModelLightData(GameObject glowGo, string type)
    {
        PhysicsModelLightData light = glowGo.AddComponent<PhysicsModelLightData>();
        
        switch (type)
        {
            case "61":
                light.lightType = RendLightType.CraneLight_61;
                break;
            case "62":
                light.lightType = RendLightType.WallLight_62;
                break;
            case "63":
                light.lightType = RendLightType.FloorLight_63;
                break;
            case "64":
                light.lightType = RendLightType.Spotlight_64;
                break;
            default:
                break;
        }
    }
    void AddPhysicsLightData(GameObject go, GameObject obj,  string type)
    {
        // Only one PhysicsLightData is kept per model; a repeat call keeps the first glow
        // reference.
        if (obj.GetComponent<PhysicsLightData>() != null)
            return;
        PhysicsLightData physica = obj.AddComponent<PhysicsLightData>();
        physica.glowGo = go;
        switch (type)
        {
            case "61":
                physica.rendLightType = RendLightType.CraneLight_61;
                break;
            case "62":
                physica.rendLightType = RendLightType.WallLight_62;
                break;
            case "63":
                physica.rendLightType = RendLightType.FloorLight_63;
                break;

            case "64":
                physica.rendLightType = RendLightType.Spotlight_64;
                break;
            default:
                break;
        }
    }
}

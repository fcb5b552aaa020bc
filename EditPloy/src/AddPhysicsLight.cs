/*
 * Gathers the glow meshes under a lamp model and tags them for physical light rendering.
 * AddLightData picks every descendant, the model included, that has a MeshFilter and MeshRenderer
 * and is either named with lightglow_ixvovik or uses a material whose name contains lightglow. A
 * single match is tagged directly, while several are merged into one world-space mesh under a new
 * child of the model. The model gets a PhysicsLightData pointing at the glow object, and the glow
 * mesh gets a PhysicsModelLightData, both with a light type mapped from the type code.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 添加灯带物理特效
/// </summary>
public class AddPhysicsLight : Singleton<AddPhysicsLight>
{
    public void AddLightData(GameObject model, string type)
    {
        if (model != null)
        {
            Transform[] children = model.GetComponentsInChildren<Transform>();
            List<GameObject> glowObjects = new List<GameObject>();
            foreach (var item in children)
            {
                if (item.gameObject.name.Contains("lightglow_ixvovik") && item.GetComponent<MeshFilter>() && item.GetComponent<MeshRenderer>())
                {
                    glowObjects.Add(item.gameObject);
                }
                if (item.GetComponent<MeshRenderer>())
                {
                    if (item.GetComponent<MeshRenderer>().material.name.Contains("lightglow_ixvovik") || item.GetComponent<MeshRenderer>().material.name.Contains("lightglow"))
                    {
                        // The list check keeps an object already taken for its name from being
                        // added a second time.
                        if (item.gameObject.GetComponent<MeshFilter>() && !glowObjects.Contains(item.gameObject))
                        {
                            glowObjects.Add(item.gameObject);
                        }
                    }
                }
            }
            if (glowObjects.Count == 1)
            {
                AddPhysicsLightData(glowObjects[0], model,  type);
                AddPhysicsModelLightData(glowObjects[0],  type);
            }
            else if (glowObjects.Count > 1)
            {
                // Every glow object has both components by the way it was selected, so the
                // averaged position and the combine array cover the same objects.
                Vector3 pos = Vector3.zero;
                // Only the first object's material is kept, and the merged mesh renders with it
                // alone.
                Material mat = glowObjects[0].GetComponent<MeshRenderer>().material;
                List<MeshFilter> meshFilters = new List<MeshFilter>();
                List<MeshRenderer> meshRenderers = new List<MeshRenderer>();
                for (int i = 0; i < glowObjects.Count; i++)
                {
                    MeshFilter meshFilter = glowObjects[i].GetComponent<MeshFilter>();
                    MeshRenderer meshRenderer = glowObjects[i].GetComponent<MeshRenderer>();
                    if (meshFilter&&meshRenderer)
                    {
                        meshFilters.Add(meshFilter);
                        meshRenderers.Add(meshRenderer);
                    }
                    pos += glowObjects[i].transform.position;
                }
                pos = pos / glowObjects.Count;
                CombineInstance[] combine = new CombineInstance[meshFilters.Count];
                for (int i = 0; i < meshFilters.Count; i++)
                {
                    // Each mesh is baked with its localToWorldMatrix, so the combined vertices are
                    // in world space. Destroy takes effect at frame end, so the mesh and matrix
                    // are still readable here.
                    combine[i].mesh = meshFilters[i].sharedMesh;
                    combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
                    GameObject.Destroy(meshFilters[i].gameObject);
                }
                GameObject parent = new GameObject("lightGlowParent");
                parent.transform.position = pos;
                // lightGlow starts at the origin with identity rotation, and SetParent keeps its
                // world pose, so its transform stays identity. Its world-space vertices therefore
                // draw where the originals were, while parent only carries the averaged centre.
                GameObject go = new GameObject("lightGlow");
                go.transform.SetParent(parent.transform);
                // Passing true merges all meshes into a single submesh.
                go.AddComponent<MeshFilter>().mesh.CombineMeshes(combine, true);
                go.AddComponent<MeshRenderer>().sharedMaterial = mat;
                parent.transform.SetParent(model.transform);
                // Layers are copied from the model so the new objects are drawn by the same
                // cameras as the originals.
                go.layer = parent.layer = model.layer;
                AddPhysicsLightData(parent, model, type);
                AddPhysicsModelLightData(go,  type);
            }
        }
    }
    /// <summary>
    /// Adds a PhysicsModelLightData on each call and maps codes 61 to 64 to a RendLightType; any
    /// other code leaves the field at its default.
    /// </summary>
    void AddPhysicsModelLightData(GameObject glowGo, string type)
    {
        PhysicsModelLightData modelLightData = glowGo.AddComponent<PhysicsModelLightData>();
        
        switch (type)
        {
            case "61":
                modelLightData.lightType = RendLightType.CraneLight_61;
                break;
            case "62":
                modelLightData.lightType = RendLightType.WallLight_62;
                break;
            case "63":
                modelLightData.lightType = RendLightType.FloorLight_63;
                break;
            case "64":
                modelLightData.lightType = RendLightType.Spotlight_64;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Returns early if the model already has a PhysicsLightData, so the first call's glow object
    /// and type stay. Otherwise it links the new component to glowGo and maps the type code the
    /// same way.
    /// </summary>
    void AddPhysicsLightData(GameObject glowGo, GameObject model,  string type)
    {
        if (model.GetComponent<PhysicsLightData>() != null)
            return;
        PhysicsLightData lightData = model.AddComponent<PhysicsLightData>();
        lightData.glowGo = glowGo;
        switch (type)
        {
            case "61":
                lightData.rendLightType = RendLightType.CraneLight_61;
                break;
            case "62":
                lightData.rendLightType = RendLightType.WallLight_62;
                break;
            case "63":
                lightData.rendLightType = RendLightType.FloorLight_63;
                break;

            case "64":
                lightData.rendLightType = RendLightType.Spotlight_64;
                break;
            default:
                break;
        }
    }
}

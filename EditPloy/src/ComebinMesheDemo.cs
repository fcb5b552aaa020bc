/*
 * Merges this object's child meshes into one mesh per material. StartInit records each child's
 * world matrix and groups the single-material children by material name. It then destroys those
 * children and builds a "Combine" object with one child per material, each holding the merged mesh
 * and a renderer. Material names that do not contain "Instance" are added to returnMaterial for
 * callers.
 */
using UnityEngine;

public class ComebinMesheDemo : MonoBehaviour {
    //创建字典用来保存当前MeshRenderer用到的材质
    public System.Collections.Generic.Dictionary<string, Material> returnMaterial = new System.Collections.Generic.Dictionary<string, Material>();

    public void StartInit()
    {

        // A "Combine" child means the merge has already happened, so a second call does nothing.
        if (transform.Find("Combine"))
        {
            return;
        }
        //获取当前物体（父物体下所有的MeshFilter）
        MeshFilter[] meshFilters = this.gameObject.GetComponentsInChildren<MeshFilter>();
        // World matrices are taken before any scale reset below, so every merged child keeps the
        // size it is shown at.
        Matrix4x4[] matrices = System.Array.ConvertAll(meshFilters, f => f.transform.localToWorldMatrix);
        //（Key:材质名称，Value：材质球）
        System.Collections.Generic.Dictionary<string, Material> materialDictionary = new System.Collections.Generic.Dictionary<string, Material>();
        //（Key:材质名称，Value：CombineInstances concrete）
        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<CombineInstance>> combineList = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<CombineInstance>>();

        //遍历
        for (int i = 0; i < meshFilters.Length; i++)
        {
            CombineInstance instance = new CombineInstance();
            // A child named "Cube" is kept as it is. It is briefly unparented so that this
            // transform's scale can be reset to one, then it is re-attached; the others keep the
            // matrices taken above.
            if (meshFilters[i].transform.name == "Cube")
            {
                meshFilters[i].transform.parent = transform.parent;
                transform.localScale = Vector3.one;
                meshFilters[i].transform.parent = transform;
                continue;
            }

            //保存mesh对象
            instance.mesh = meshFilters[i].sharedMesh;
            //保存world坐标系矩阵
            instance.transform = matrices[i];
            if (meshFilters[i].GetComponent<MeshRenderer>())
            {
                //sharedMaterials不会实例化出多余得材质球
                Material[] materialsArray = meshFilters[i].GetComponent<MeshRenderer>().sharedMaterials;
                // Children with several materials, or with no renderer, are neither merged nor
                // destroyed.
                if (materialsArray.Length == 1)
                {
                    //保存材质球
                    if (!materialDictionary.ContainsKey(materialsArray[0].name))
                    {
                        materialDictionary.Add(materialsArray[0].name, materialsArray[0]);
                    }
                    if (combineList.ContainsKey(materialsArray[0].name))
                    {
                        combineList[materialsArray[0].name].Add(instance);
                    }
                    else
                    {
                        System.Collections.Generic.List<CombineInstance> list = new System.Collections.Generic.List<CombineInstance>();
                        //添加MeshInstance对象到已经准备好的list
                        list.Add(instance);
                        combineList[materialsArray[0].name] = list;
                    }
                    // Destroy takes effect at the end of the frame, so descendants of this child
                    // that appear later in meshFilters can still be read in this loop.
                    Destroy(meshFilters[i].gameObject);
                }
            }
        }
        GameObject Combine = new GameObject("Combine");
        // Combine starts at the world origin and the merged vertices are already in world space,
        // so each part appears where it was.
        Combine.transform.localScale = Vector3.one;
        Combine.transform.localPosition = Vector3.zero;

        int groupCount = 0;
        foreach (var item in materialDictionary)
        {
            groupCount++;
            GameObject obj = new GameObject(item.Key);
            obj.transform.parent = Combine.transform;
            obj.transform.localPosition = Vector3.zero;
            MeshFilter filter = obj.AddComponent<MeshFilter>();
            filter.mesh = new Mesh();
            if (combineList.ContainsKey(item.Key))
            {
                try
                {
                    // A failed combine is only printed; the group object is still given a renderer
                    // below.
                    filter.mesh.CombineMeshes(combineList[item.Key].ToArray());
                }
                catch (System.Exception e)
                {
                    print(e);
                }

                MeshRenderer renderer = obj.AddComponent<MeshRenderer>();
                renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                renderer.sharedMaterial = item.Value;
                renderer.receiveShadows = true;
                // Find looks only among Combine's direct children, so a group named
                // "Default-Material (Instance)", made now or earlier, is destroyed once a name
                // containing "Instance" is reached.
                if (item.Key.Contains("Instance"))
                {
                    if (Combine.transform.Find("Default-Material (Instance)"))
                    {
                        Destroy(Combine.transform.Find("Default-Material (Instance)").gameObject);
                        groupCount--;
                    }
                }
                else
                {
                    if (!returnMaterial.ContainsKey(item.Key))
                    {
                        returnMaterial.Add(item.Key, item.Value);
                    }
                }

            }
        }

        // Setting parent keeps the world transform, so the merged meshes stay in place under this
        // object.
        Combine.transform.parent = transform;

    }
}

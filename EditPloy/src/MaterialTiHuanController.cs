/*
 * Switches a model between a material-replacement state and a background state by changing layers
 * and colliders. ChildObjMaterialController disables the root BoxCollider unless the model's info
 * type is "24" and puts the root on LyMgr.L_Tihuan_material. It then walks the children, giving
 * each child that has a MeshRenderer that layer, a MeshCollider and a MouseEnter.
 * BackSelectObjLayer puts the object and its descendants on layer 11, re-enables BoxColliders and
 * destroys MeshColliders. Delete_Plane destroys the shared static plane.
 */
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public class MaterialTiHuanController {
    public enum EditorStyle{
        None,
        Free,
        Plan
    }
    public static GameObject plane;
    public static EditorStyle styleModel;
    public static void Delete_Plane()
    {
        GameObject.Destroy(plane);
    }

    //还原layer到后台层
    public static void BackSelectObjLayer(GameObject selectedObj)
    {
        selectedObj.layer = 11;
        SetLayer(selectedObj);
    }
    //设置layer为后台层
    static void SetLayer(GameObject obj)
    {
        if (obj.GetComponent<BoxCollider>())
        {
            obj.GetComponent<BoxCollider>().enabled = true;
        }
        if (obj.transform.childCount != 0)
        {
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                GameObject child = obj.transform.GetChild(i).gameObject;
                // Children named rotation or up, with everything below them, keep their layer and
                // colliders.
                if (child.name != "rotation" && child.name != "up")
                {
                    child.layer = 11;
                    GameObject.Destroy(child.GetComponent<MeshCollider>());
                    SetLayer(child);
                }
            }
        }
    }
    public static void ChildObjMaterialController(GameObject obj)
    {
        if(obj.transform.GetComponent<ModelInfo>().info.type!="24"){
            obj.GetComponent<BoxCollider>().enabled = false;
        }
        obj.layer = LyMgr.L_Tihuan_material;
        // The JSON id must be an integer string, or int.Parse throws.
        int modelid = int.Parse(obj.GetComponent<ModelInfo>().info.json["id"].ToString());
        FindChildren(obj, modelid);
    }

    static void FindChildren(GameObject obj, int modelID)
    {
        int childCount = obj.transform.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                GameObject child = obj.transform.GetChild(i).gameObject;
                // Children named Cube, Plane, rotation or up are skipped with their whole
                // subtrees. A child with a MeshRenderer is prepared here and not searched further;
                // other children are searched recursively.
                if (child.name == "Cube" || child.name == "Plane" || child.name == "rotation" || child.name == "up")
                {

                }
                else
                {
                    child.layer = LyMgr.L_Tihuan_material;

                    if (child.GetComponent<MeshRenderer>())
                    {
                        child.AddComponent<MeshCollider>();
                        if(!child.GetComponent<MouseEnter>()){
                            child.AddComponent<MouseEnter>();
                        }
                        child.layer = LyMgr.L_Tihuan_material;
                    }
                    else
                    {
                        FindChildren(child, modelID);
                    }
                }
            }
        }
    }
}

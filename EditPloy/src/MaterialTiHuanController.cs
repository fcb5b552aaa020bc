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
    public static void BackSelectObjLayer(GameObject m_SelectObj)
    {
        // 11 is the background layer; the same number is used for the children in SetLayer.
        m_SelectObj.layer = 11;
        SetLayer(m_SelectObj);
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
                GameObject t_go = obj.transform.GetChild(i).gameObject;
                // Children named "rotation" and "up" are skipped, together with everything under
                // them.
                if (t_go.name != "rotation" && t_go.name != "up")
                {
                    t_go.layer = 11;
                    // Mesh colliders added for material picking are removed when leaving picking
                    // mode.
                    GameObject.Destroy(t_go.GetComponent<MeshCollider>());
                    SetLayer(t_go);
                }
            }
        }
    }
    public static void ChildObjMaterialController(GameObject obj)
    {
        // Only type "24" keeps its BoxCollider on during picking; for all other types, clicks
        // reach the child meshes.
        if(obj.transform.GetComponent<ModelInfo>().info.type!="24"){
            obj.GetComponent<BoxCollider>().enabled = false;
        }
        obj.layer = LyMgr.L_Tihuan_material;
        // Throws if the json id is not an integer.
        int modelid = int.Parse(obj.GetComponent<ModelInfo>().info.json["id"].ToString());
        FindChildren(obj, modelid);
    }

    static void FindChildren(GameObject obj, int modelID)
    {
        int num = obj.transform.childCount;
        if (num > 0)
        {
            for (int i = 0; i < num; i++)
            {
                GameObject t_go = obj.transform.GetChild(i).gameObject;
                // These helper children are skipped, and so is everything under them.
                if (t_go.name == "Cube" || t_go.name == "Plane" || t_go.name == "rotation" || t_go.name == "up")
                {

                }
                else
                {
                    t_go.layer = LyMgr.L_Tihuan_material;

                    // Only mesh-bearing children are made pickable; objects without a mesh are
                    // searched deeper instead.
                    if (t_go.GetComponent<MeshRenderer>())
                    {
                        // This is added every time, so running the pass twice gives duplicate
                        // colliders.
                        t_go.AddComponent<MeshCollider>();
                        if(!t_go.GetComponent<MouseEnter>()){
                            t_go.AddComponent<MouseEnter>();
                        }
                        t_go.layer = LyMgr.L_Tihuan_material;
                    }
                    else
                    {
                        FindChildren(t_go, modelID);
                    }
                }
            }
        }
    }
}

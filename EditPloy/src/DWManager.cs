using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Doors and windows: creates one of a kind (from its catalogue model, or as a plain opening of the
/// kind's standard size), keeps it under ROOT/DoorWindow with a plan symbol on the UIdoorwindw
/// layer, and shows or hides those symbols.
/// </summary>
public class DWManager : Singleton<DWManager>
{
    /// <summary>
    /// Kinds in position-code order "4"–"9": single, double and sliding door, window, French window,
    /// bay window.
    /// </summary>
    public static readonly string[] kinds = { "dkm", "skm", "ym", "nw", "ld", "pw" };
    // Width, height and sill height (m) of each kind.
    static readonly Vector3[] kindSizes = { new Vector3(0.9f, 2.1f, 0), new Vector3(1.5f, 2.1f, 0), new Vector3(1.8f, 2.1f, 0), new Vector3(1.5f, 1.5f, 0.9f), new Vector3(1.8f, 2.4f, 0.1f), new Vector3(1.8f, 1.6f, 0.5f) };

    public List<GameObject> dws = new List<GameObject>();
    public bool uiVisible = true;
    Transform root;

    /// <summary>
    /// Creates a door/window of the kind named kind&amp;guid. A new one (restore false) stands at its
    /// sill height and follows the cursor until a click drops it; a restored one is placed by the
    /// caller.
    /// </summary>
    public GameObject CreateDW(string kind, string guid, GameObject model, bool restore)
    {
        Vector3 size = kindSizes[Array.IndexOf(kinds, kind)];
        if (model == null)
        {
            model = new GameObject();
            model.AddComponent<BoxCollider>().size = new Vector3(size.x, size.y, DHConfig.wallWidth);
        }
        model.name = kind + "&" + guid;
        model.transform.SetParent(Root());
        ShareFunction.SetLayer(model, LyMgr.L_WallLayer);
        GameObject symbol = new GameObject("UI");
        symbol.layer = LyMgr.L_UIdoorwindw;
        symbol.transform.SetParent(model.transform, false);
        symbol.SetActive(uiVisible);
        dws.Add(model);
        if (!restore)
        {
            Vector3 position = model.transform.position;
            model.transform.position = new Vector3(position.x, size.z + model.GetComponent<BoxCollider>().size.y / 2, position.z);
            DowningMoveCtr.obj = model;
            BaseInitGood.downingMoveCtrObj = new GameObject("DowningMoveCtr");
            DowningMoveCtr moveCtr = BaseInitGood.downingMoveCtrObj.AddComponent<DowningMoveCtr>();
            moveCtr.hitInfo = new HitInfo();
            moveCtr.layer = "3";
        }
        return model;
    }

    public void UI_Visible(bool visible)
    {
        uiVisible = visible;
        dws.RemoveAll(dw => dw == null);
        foreach (GameObject dw in dws)
            dw.transform.Find("UI").gameObject.SetActive(visible);
    }

    Transform Root()
    {
        if (root == null)
        {
            root = new GameObject("DoorWindow").transform;
            root.SetParent(HouseMng.Root);
        }
        return root;
    }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DragRectMgr
{
    public static List<GameObject> BoundList;

    /// <summary>
    /// Handles are placed at the two ends of the collider along local x, centred in y and z.
    /// </summary>
    public static void GetTwoBoundPos(GameObject obj)
    {
        Vector3 g = obj.GetComponent<BoxCollider>().bounds.center;
        Vector3 halfSize = obj.GetComponent<BoxCollider>().size / 2;
        BoundList = MBaseEvent.Instane.BoundList;

        //给另外两个移动UI创建一个新的世界坐标
        g = obj.transform.InverseTransformPoint(g);
        Vector3 a0 = new Vector3(g.x - halfSize.x, g.y, g.z);
        Vector3 a1 = new Vector3(g.x + halfSize.x, g.y, g.z);
        CreateUIBtn(new Vector3[] { a0, a1 }, obj);
    }

    static void CreateUIBtn(Vector3[] v, GameObject obj)
    {
        // If the count differs the handles are built and added, which assumes the list starts
        // empty; with an existing but different count, the new handles are appended to it.
        if (DragRectMgr.BoundList.Count != v.Length)
        {
            Sprite sp = Resources.Load<Sprite>("png/m_render/m_know");
            Resources.UnloadUnusedAssets();
            for (int i = 0; i < v.Length; i++)
            {
                var vv = v[i];
                vv = obj.transform.TransformPoint(vv);
                Vector2 pos = ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint(vv));
                CreateUI(i, sp).transform.localPosition = pos;
            }
        }
        else if (DragRectMgr.BoundList.Count == v.Length)
        {
            for (int i = 0; i < v.Length; i++)
            {
                var vv = v[i];
                vv = obj.transform.TransformPoint(vv);
                Vector2 pos = ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint(vv));
                DragRectMgr.BoundList[i].transform.localPosition = pos;
            }
       }
    }
    public static void VisibleCtr(bool bl)
    {
        if (DragRectMgr.BoundList == null) return;
        for (int i = 0; i < DragRectMgr.BoundList.Count; i++)
        {
            if (DragRectMgr.BoundList[i] == true)
            {
                DragRectMgr.BoundList[i].SetActive(bl);
            }
        }
    }

    //创建按钮
    static GameObject CreateUI(int num, Sprite sp)
    {
        GameObject obj = new GameObject("Move" + num);
        obj.transform.SetParent(CommonUtils.SetCanvas());
        Image img = obj.AddComponent<Image>();
        img.sprite = sp;
        img.color = new Color32(206, 231, 255, 128);

        obj.GetComponent<RectTransform>().sizeDelta = new Vector2(28, 28);
        obj.transform.localScale = Vector3.one;
        obj.SetActive(false);
        UIEventTriggerListener.Get(obj).onEnter = OnEnter;
        UIEventTriggerListener.Get(obj).onExit = OnExit;
        UIEventTriggerListener.Get(obj).onDrag = OnDrag;
        UIEventTriggerListener.Get(obj).onDown = OnMouseDown;
        UIEventTriggerListener.Get(obj).onUp = OnMouseUp;
        // Also adds the handle to the shared list held by MBaseEvent, since BoundList refers to
        // that list.
        BoundList.Add(obj);
        return obj;
    }

    static void OnEnter(GameObject obj)
    {
        obj.GetComponent<Image>().color = new Color32(111, 184, 255, 255);
    }

    static void OnExit(GameObject obj)
    {
        obj.GetComponent<Image>().color = new Color32(206, 231, 255, 128);
    }

    static void OnDrag(GameObject obj)
    {
        int lenth = DragRectMgr.BoundList.Count;
        if (lenth == 2)
        {
            DragRectMgr.BoundTwo(obj);
        }
    }

    static void OnMouseDown(GameObject obj)
    {
        ShareFunction.SetTarget(DragType.Start, obj);
    }

    static void OnMouseUp(GameObject obj)
    {
        ShareFunction.SetTarget(DragType.End, null);
    }

    /// <summary>
    /// Handle Move0 drags the minimum x end and Move1 the maximum x end; the opposite end stays
    /// fixed.
    /// </summary>
    public static void BoundTwo(GameObject obj)
    {
        var MovingObj = ShareFunction.SetTarget(DragType.Draging, null);
        if(MovingObj != obj)
        {
            return;
        }

        //获取世界坐标位置
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 100f));
        // The height is pinned just above the floor; only the local x of the cursor is used.
        worldPos.y = 0.1f;
        //转化成当前定点的局部坐标系（模型的局部坐标位置）
        Vector3 g = JieGouDrag.lastEelecObj.GetComponent<BoxCollider>().bounds.center;
        Vector3 halfSize = JieGouDrag.lastEelecObj.GetComponent<BoxCollider>().size / 2;

        g = JieGouDrag.lastEelecObj.transform.InverseTransformPoint(g);
        Vector3 a0 = Vector3.zero;
        Vector3 a1 = Vector3.zero;

        Vector3 pos = JieGouDrag.lastEelecObj.transform.InverseTransformPoint(worldPos);
        pos.z = g.z;
        pos.y = 0;
        if (obj.name == "Move1")
        {
            a0 = new Vector3(g.x - halfSize.x, g.y, g.z);
            a1 = new Vector3(pos.x, g.y, g.z);
        }
        else if (obj.name == "Move0")
        {
            a0 = new Vector3(pos.x, g.y, g.z);
            a1 = new Vector3(g.x + halfSize.x, g.y, g.z);
        }

        //先改变缩放方便计算距离   --:a：transform.localScale
        float x = halfSize.x * 2;

        //更新缩放
        Vector3 lstscale = JieGouDrag.lastEelecObj.transform.localScale;
        Vector3 lstpos = JieGouDrag.lastEelecObj.transform.position;
        
        Vector3 r0 = JieGouDrag.lastEelecObj.transform.TransformPoint(a0);
        Vector3 r1 = JieGouDrag.lastEelecObj.transform.TransformPoint(a1);
        // The scale factor is the new world length, signed along the object's x, divided by the
        // collider's local length. Example: an old length of 2 with ends dragged 3 apart gives a scale of 1.5.
        float tempX = Vector3.Dot(r1 - r0, JieGouDrag.lastEelecObj.transform.TransformDirection(Vector3.right)) / x;

        Vector3 midpos = (r0 + r1) / 2;
        midpos.y = lstpos.y;

        // The scale is clamped to at least 0.2, and the object is left in place when clamped, so a
        // handle dragged past the other end cannot flip it.
        if (tempX <= 0.2f)
        {
            tempX = 0.2f;
        }
        else
        {
            JieGouDrag.lastEelecObj.transform.position = midpos;
        }
        JieGouDrag.lastEelecObj.transform.localScale = new Vector3(tempX, lstscale.y, lstscale.z);

        GetTwoBoundPos(JieGouDrag.lastEelecObj);
    }
}

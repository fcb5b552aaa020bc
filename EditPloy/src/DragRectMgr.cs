/*
 * Places two square handles over the x-ends of a selected object's BoxCollider and lets either one
 * be dragged to stretch or shrink the object along its local x axis. GetTwoBoundPos finds the ends
 * in local space and CreateUIBtn builds the handles once and only moves them afterwards. BoundTwo
 * runs on each drag: it rescales and recentres JieGouDrag.lastEelecObj and then calls
 * GetTwoBoundPos so the handles follow. BoundList is the same list object as
 * MBaseEvent.Instane.BoundList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DragRectMgr
{
    public static List<GameObject> BoundList;

    public static void GetTwoBoundPos(GameObject obj)
    {
        // bounds.center is in world space while BoxCollider.size is local, so the centre is made
        // local before half the size is added. For example, a local size.x of 4 around a local
        // centre of 0 puts the ends at x = −2 and x = 2.
        Vector3 center = obj.GetComponent<BoxCollider>().bounds.center;
        Vector3 halfSize = obj.GetComponent<BoxCollider>().size / 2;
        BoundList = MBaseEvent.Instane.BoundList;

        //给另外两个移动UI创建一个新的世界坐标
        center = obj.transform.InverseTransformPoint(center);
        Vector3 a0 = new Vector3(center.x - halfSize.x, center.y, center.z);
        Vector3 a1 = new Vector3(center.x + halfSize.x, center.y, center.z);
        CreateUIBtn(new Vector3[] { a0, a1 }, obj);
    }

    static void CreateUIBtn(Vector3[] ends, GameObject obj)
    {
        // Handles are built only when the list does not already hold one per end; otherwise the
        // existing ones are moved in index order, so BoundList[0] stays Move0.
        if (DragRectMgr.BoundList.Count != ends.Length)
        {
            Sprite sprite = Resources.Load<Sprite>("png/m_render/m_know");
            Resources.UnloadUnusedAssets();
            for (int i = 0; i < ends.Length; i++)
            {
                var end = ends[i];
                end = obj.transform.TransformPoint(end);
                Vector2 pos = ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint(end));
                CreateUI(i, sprite).transform.localPosition = pos;
            }
        }
        else if (DragRectMgr.BoundList.Count == ends.Length)
        {
            for (int i = 0; i < ends.Length; i++)
            {
                var end = ends[i];
                end = obj.transform.TransformPoint(end);
                Vector2 pos = ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint(end));
                DragRectMgr.BoundList[i].transform.localPosition = pos;
            }
       }
    }
    public static void VisibleCtr(bool visible)
    {
        if (DragRectMgr.BoundList == null) return;
        for (int i = 0; i < DragRectMgr.BoundList.Count; i++)
        {
            // Unity's bool conversion is false for destroyed objects, so handles destroyed
            // elsewhere are skipped instead of throwing.
            if (DragRectMgr.BoundList[i] == true)
            {
                DragRectMgr.BoundList[i].SetActive(visible);
            }
        }
    }

    //创建按钮
    static GameObject CreateUI(int index, Sprite sprite)
    {
        // BoundTwo checks the names Move0 and Move1 to know which end is being dragged.
        GameObject obj = new GameObject("Move" + index);
        obj.transform.SetParent(CommonUtils.SetCanvas());
        Image img = obj.AddComponent<Image>();
        img.sprite = sprite;
        img.color = new Color32(206, 231, 255, 128);

        obj.GetComponent<RectTransform>().sizeDelta = new Vector2(28, 28);
        obj.transform.localScale = Vector3.one;
        obj.SetActive(false);
        UIEventTriggerListener.Get(obj).onEnter = OnEnter;
        UIEventTriggerListener.Get(obj).onExit = OnExit;
        UIEventTriggerListener.Get(obj).onDrag = OnDrag;
        UIEventTriggerListener.Get(obj).onDown = OnMouseDown;
        UIEventTriggerListener.Get(obj).onUp = OnMouseUp;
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
        if (DragRectMgr.BoundList.Count == 2)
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

    public static void BoundTwo(GameObject obj)
    {
        // ShareFunction.SetTarget is given the handle on pointer down and null on pointer up; here
        // its Draging result must match obj, or the drag is ignored.
        var movingObj = ShareFunction.SetTarget(DragType.Draging, null);
        if(movingObj != obj)
        {
            return;
        }

        //获取世界坐标位置
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 100f));
        // The cursor was projected 100 units in front of the camera; its height is fixed at 0.1,
        // and only its local x is kept below.
        worldPos.y = 0.1f;
        //转化成当前定点的局部坐标系（模型的局部坐标位置）
        Vector3 center = JieGouDrag.lastEelecObj.GetComponent<BoxCollider>().bounds.center;
        Vector3 halfSize = JieGouDrag.lastEelecObj.GetComponent<BoxCollider>().size / 2;

        center = JieGouDrag.lastEelecObj.transform.InverseTransformPoint(center);
        Vector3 a0 = Vector3.zero;
        Vector3 a1 = Vector3.zero;

        Vector3 pos = JieGouDrag.lastEelecObj.transform.InverseTransformPoint(worldPos);
        pos.z = center.z;
        pos.y = 0;
        // Dragging Move1 keeps the left end and moves the right one to the cursor; dragging Move0
        // does the opposite.
        if (obj.name == "Move1")
        {
            a0 = new Vector3(center.x - halfSize.x, center.y, center.z);
            a1 = new Vector3(pos.x, center.y, center.z);
        }
        else if (obj.name == "Move0")
        {
            a0 = new Vector3(pos.x, center.y, center.z);
            a1 = new Vector3(center.x + halfSize.x, center.y, center.z);
        }

        //先改变缩放方便计算距离   --:a：transform.localScale
        float length = halfSize.x * 2;

        //更新缩放
        Vector3 lastScale = JieGouDrag.lastEelecObj.transform.localScale;
        Vector3 lastPos = JieGouDrag.lastEelecObj.transform.position;
        
        Vector3 r0 = JieGouDrag.lastEelecObj.transform.TransformPoint(a0);
        Vector3 r1 = JieGouDrag.lastEelecObj.transform.TransformPoint(a1);
        // The scale factor is the new world length, signed along the object's x, divided by the
        // collider's local length. Example: an old length of 2 with ends dragged 3 apart gives a scale of 1.5.
        float scaleX = Vector3.Dot(r1 - r0, JieGouDrag.lastEelecObj.transform.TransformDirection(Vector3.right)) / length;

        Vector3 midpos = (r0 + r1) / 2;
        midpos.y = lastPos.y;

        // Dragging a handle past the fixed end makes scaleX negative. Any value of 0.2 or less is
        // held at 0.2 and the position is left unchanged.
        if (scaleX <= 0.2f)
        {
            scaleX = 0.2f;
        }
        else
        {
            JieGouDrag.lastEelecObj.transform.position = midpos;
        }
        // scaleX replaces localScale.x outright rather than multiplying it, because length is
        // measured in collider units before any scale.
        JieGouDrag.lastEelecObj.transform.localScale = new Vector3(scaleX, lastScale.y, lastScale.z);

        GetTwoBoundPos(JieGouDrag.lastEelecObj);
    }
}

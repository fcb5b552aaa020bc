/*
 * Binds a pointer-down handler to a build button by index 0 to 3. Each handler switches the view
 * to TwoD, freezes the camera and asks JieGouMgr to create one JieGouType: zhuzi, hengliang, ditai
 * or hole. Any other index leaves the button without a handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;

public class CreateStruct : MonoBehaviour
{
    //创建构件
    public static void CreatJieGou(GameObject btn, int index)
    {
        switch (index)
        {
            case 0:
                ShareFunction.EventSelf(btn, EventTriggerType.PointerDown, Zhuzi);
                break;
            case 1:
                ShareFunction.EventSelf(btn, EventTriggerType.PointerDown, HengLiang);
                break;
            case 2:
                ShareFunction.EventSelf(btn, EventTriggerType.PointerDown, Ditai);
                break;
            case 3:
                ShareFunction.EventSelf(btn, EventTriggerType.PointerDown, Hole);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The view switch happens only if another view is active, and Cam.freezeCam is then set. All
    /// of this runs before the single yield, which ends the coroutine a frame later.
    /// </summary>
    static System.Collections.IEnumerator TurnModel()
    {
        if (EnumList.viewMode != EnumList.ViewType.TwoD)
        {
            ViewState.OnViewState(EnumList.ViewType.TwoD);
        }
        Cam.freezeCam = true;
        yield return null;
    }

    //柱子
    static void Zhuzi(BaseEventData data)
    {
        SystemEvt.StartCoroutineAction(TurnModel());
        JieGouMgr.CreateJieGou(JieGouMgr.JieGouType.zhuzi);
    }

    //横梁
    static void HengLiang(BaseEventData data)
    {
        SystemEvt.StartCoroutineAction(TurnModel());
        JieGouMgr.CreateJieGou(JieGouMgr.JieGouType.hengliang);
    }

    //地台
    static void Ditai(BaseEventData data)
    {
        SystemEvt.StartCoroutineAction(TurnModel());
        JieGouMgr.CreateJieGou(JieGouMgr.JieGouType.ditai);
    }

    //孔洞
    static void Hole(BaseEventData data)
    {
        SystemEvt.StartCoroutineAction(TurnModel());
        JieGouMgr.CreateJieGou(JieGouMgr.JieGouType.hole);
    }
}

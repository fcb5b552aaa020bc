/*
 * Polls Unity's legacy Input each frame and passes what it finds to static Action hooks that other
 * code subscribes to. Update must be called once per frame. It runs updateEvt first, then the
 * mouse checks, and checks keys only on frames where some key went down. State carried between
 * frames lives in static fields: left-release times for double clicks, the last cursor position
 * for movement, and a drag flag held between left press and release.
 */
using System;
using UnityEngine;

/// <summary>
/// 输入事件类
/// </summary>
public class InputEvt
{
    /// <summary>
    /// Longest gap in seconds between two left releases that still counts as a double click; with
    /// 0.3, releases at 5.0 and 5.25 fire DoubleClick.
    /// </summary>
    public static float Interval = 0.3f;
    private static float firstClicked = 0;
    private static float secondClicked = 0;
    /// <summary>
    /// Starts at zero, so the first frame raises a move event unless the cursor sits at (0,0).
    /// </summary>
    private static Vector2 lastPos = Vector2.zero;
    public static Vector2 curentPos = Vector2.one;
    public static bool MouseMoveing = false;
    public static bool Draging = false;

    public static Action lastAction;    //撤销用记录上次点击
    public static Action mNull = null;  //无意义方法占位
    public static Action updateEvt = null; //利用脚本生命周期 更新函数事件容器
    public static Action lateUpdataEve = null;  //利用脚本生命周期 后更新函数事件容器
    public static Action OnMouseMove;   //鼠标移动事件
    public static Action OnMouseDrag;   //鼠标拖动事件
    public static Action LeftMouseBtnDown;  //左键按下事件
    public static Action DoubleClick;   //双击事件
    public static Action RightMouseBtnDown; //右键按下事件
    public static Action LeftMouseBtnUp;    //左键抬起事件
    public static Action RightMouseBtnUp;   //右键抬起事件
    public static Action anyKeyDown;    //任意键按下
    public static Action Key_Delete_Down;   //Delete事件
    public static Action Key_ESC_Down;   //Esc键事件
    public static Action ReturnDown;    //Return键事件
    public static Action KeypadEnterDown;//小键盘Enter键事件

    public static void Update()
    {
        updateEvt?.Invoke();
        MouseEvt();
        if (Input.anyKeyDown)
        {
            anyKeyDown?.Invoke();
            if (UnityEngine.Input.GetKeyDown(KeyCode.Delete))
            {
                Key_Delete_Down?.Invoke();
            }
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                Key_ESC_Down?.Invoke();
            }
            if (UnityEngine.Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                KeypadEnterDown?.Invoke();
            }
            if (UnityEngine.Input.GetKeyDown(KeyCode.Return))
            {
                ReturnDown?.Invoke();
            }
        }

    }

    private static void MouseEvt()
    {
        if (Input.GetMouseButtonDown(0))
        {
            LeftMouseBtnDown?.Invoke();
            Draging = true;
        }
        if (Input.GetMouseButtonDown(1))
        {
            RightMouseBtnDown?.Invoke();
        }
        if (Input.GetMouseButtonUp(0))
        {
            // realtimeSinceStartup is used so that Time.timeScale does not change double-click
            // timing.
            secondClicked = Time.realtimeSinceStartup;
            if (secondClicked - firstClicked < Interval)
            {
                DoubleClick?.Invoke();
                // A double click ends the pair, so the next release starts a new one.
                firstClicked = 0;
            }
            else
            {
                // An unpaired release becomes the first half of a possible double click.
                firstClicked = secondClicked;
            }
            // Fires after DoubleClick, so the second release of a pair raises both.
            LeftMouseBtnUp?.Invoke();
            Draging = false;
        }
        if (Input.GetMouseButtonUp(1))
        {
            RightMouseBtnUp?.Invoke();
        }

        curentPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        if (lastPos != curentPos)
        {
            OnMouseMove?.Invoke();
            // Drag fires only on frames where the cursor moved while the left button is held.
            if (Draging)
            {
                OnMouseDrag?.Invoke();
            }
            lastPos = curentPos;
            MouseMoveing = true;
        }
        else
        {
            MouseMoveing = false;
        }
    }

}

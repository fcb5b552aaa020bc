/*
 * Static helpers shared across the editor: recursive layer setting and child search over transform
 * trees, lazily created scene parents, screen-to-canvas conversion, grid content sizing,
 * event-trigger wiring, camera captures into textures, alpha blending, a log file writer and a
 * key-to-code lookup. Two pieces of static state live here: the lookup dictionary, filled on the
 * first GetSystemConvertString call, and the object held by SetTarget, which callers store, read
 * and clear by id. The capture methods render into a temporary RenderTexture and restore the
 * previously active one before they return.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using script;
using System.Linq;
using System.Net.Sockets;
using LitJson;
using System.IO;


public class ShareFunction
{

    /// <summary>
    /// Maps property keys to short codes; it stays empty until GetSystemConvertString fills it on
    /// first use.
    /// </summary>
    private static Dictionary<string, string> SystemValue = new Dictionary<string, string>();
    /// <summary>
    /// True while the pointer is over a UI element; EventSystem.current is read on every access, so
    /// the scene needs an EventSystem.
    /// </summary>
    public static bool CursorOnGUI { get { return EventSystem.current.IsPointerOverGameObject(); } }

    /// <summary>
    /// Sets the layer on obj and then, depth first, on every descendant. Each child's layer is set
    /// here and again inside the recursive call, which gives the same result.
    /// </summary>
    public static void SetLayer(GameObject obj, int layer)
    {

        obj.layer = layer;
        if (obj.transform.childCount == 0) return;
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            GameObject transChildObj = obj.transform.GetChild(i).gameObject;
            transChildObj.layer = layer;
            SetLayer(transChildObj, layer);
        }
    }

    public static Transform CreateModelParent()
    {
        // Unity's overloaded bool test also treats a destroyed object as missing, so a deleted
        // Model parent is created again here instead of being returned.
        if (!DownAssetController.Model)
        {
            DownAssetController.Model = new GameObject("Model");
            return DownAssetController.Model.transform;
        }
        else return DownAssetController.Model.transform;
    }
    public static Transform CreateGroupModelParent()
    {
        if (!DownAssetController.GroupModel)
        {
            DownAssetController.GroupModel = new GameObject("GroupModel");
            return DownAssetController.GroupModel.transform;
        }
        else return DownAssetController.GroupModel.transform;
    }
    public static string GetGUID()
    {
        // The "N" format gives 32 hex digits with no hyphens.
        return Guid.NewGuid().ToString("N");
    }
    /// <summary>
    /// Maps a screen pixel to a position measured from the canvas centre and scaled by the canvas
    /// size. Example: a 1920x1080 screen and canvas with p=(1920,1080) gives (960,540,0); the
    /// screen centre gives (0,0,0). Z is always 0.
    /// </summary>
    public static Vector3 TurnToUGUI(Vector3 p)
    {
        return new Vector3(ReceiveMessage.m_CanvasSizeDelta.x * (p.x / Screen.width - 0.5f),
            ReceiveMessage.m_CanvasSizeDelta.y * (p.y / Screen.height - 0.5f), 0);
    }
    /// <summary>
    /// 动态计算GridLayout 大小
    /// </summary>
    /// <param name="gridContentLayout"></param>
    /// <param name="i">当前父物体下标</param>
    /// <param name="id">0代表初始</param>
    public static void SetGridContentLayoutValue(GameObject gridContentLayout, int i, int id)
    {
        GridLayoutGroup gridLayout = gridContentLayout.GetComponent<GridLayoutGroup>();
        RectTransform gridRect = gridContentLayout.GetComponent<RectTransform>();
        if (id == 0) gridRect.sizeDelta = Vector2.zero;
        var left = gridLayout.padding.left;
        var right = gridLayout.padding.right;
        var top = gridLayout.padding.top;
        var bottom = gridLayout.padding.bottom;
        var row = gridLayout.constraintCount;
        var cellSize = gridLayout.cellSize;
        var spacing = gridLayout.spacing;
        var startAxis = gridLayout.startAxis;
        // Sizes the content from index i and the constraint count. When i is a multiple of the
        // count, i / count full lines are measured; otherwise one more cell is added for the
        // partial line. Example, FixedColumnCount with count 3, cell height 100, spacing 10, top
        // 5: i=4 gives 5 + 100 + 10 + 100 = 215. The other axis is count cells plus one spacing
        // plus the left or top padding. Under a Flexible constraint only the id==0 reset takes
        // effect.
        switch (gridLayout.constraint)
        {
            case GridLayoutGroup.Constraint.FixedColumnCount:
                if (i % row == 0)
                {
                    float height = top + ((i / row) * cellSize.y) + ((i / row) * spacing.y);
                    gridRect.sizeDelta = new Vector2(cellSize.x * row + spacing.x + left, height);
                    CommonUtils.SetLog("这里执行了两次????" + cellSize.x * row + "==" + height);
                }
                else
                {
                    float height = top + ((i / row) * cellSize.y) + ((i / row) * spacing.y) + cellSize.y;
                    gridRect.sizeDelta = new Vector2(cellSize.x * row + spacing.x + left, height);
                    CommonUtils.SetLog("这里执行了san次????" + cellSize.x * row + "==" + height);
                }
                break;
            case GridLayoutGroup.Constraint.FixedRowCount:

                if (i % row == 0)
                {
                    float width = left + ((i / row) * cellSize.x) + ((i / row) * spacing.x);
                    gridRect.sizeDelta = new Vector2(width, cellSize.y * row + spacing.y + top);

                }
                else
                {

                    float width = left + ((i / row) * cellSize.x) + ((i / row) * spacing.x) + cellSize.x;
                    gridRect.sizeDelta = new Vector2(width, cellSize.y * row + spacing.y + top);

                }
                break;
            default:
                break;
        }
        CommonUtils.SetLog("最终高度======" + gridRect.rect.size);
    }
    public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        // Only the y part of the cross product is used, so its sign tells which side of fwd
        // targetDir lies on in the XZ plane. Example: fwd (0,0,1) and targetDir (1,0,0) give y =
        // -1, so -1. Parallel or opposite vectors give 0, which returns 1.
        float dirNum = Vector3.Cross(targetDir, fwd).y;

        if (dirNum > 0f)
            return 1f;
        else if (dirNum < 0f)
            return -1f;
        else
            return 1f;
    }
    /// <summary>
    /// event事件触发类
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="type"></param>
    /// <param name="_action"></param>
    public static void EventSelf(GameObject obj, EventTriggerType type, Action<BaseEventData> _action)
    {
        UnityEngine.Events.UnityAction<BaseEventData> listener = new UnityEngine.Events.UnityAction<BaseEventData>(_action);
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        entry.callback.AddListener(listener);
        // Each call adds a new EventTrigger component to obj with one entry, rather than reusing a
        // trigger that is already there.
        obj.AddComponent<EventTrigger>().triggers.Add(entry);
    }
    /// <summary>
    /// 对摄像机截图
    /// </summary>
    /// <param name="camera">要截图的摄像机</param>
    /// <param name="rect">截图区域</param>
    /// <returns></returns>
    public static Texture2D CaptureCamera(Camera camera, Rect rect)
    {
        // 创建一个RenderTexture对象
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 0);
        // The active target is saved so it can be restored later; ReadPixels copies from whichever
        // RenderTexture is active.
        RenderTexture prev = RenderTexture.active;
        // 临时设置相关相机的targetTexture为rt, 并手动渲染相关相机
        camera.targetTexture = rt;
        // Render draws the camera into rt once, immediately, outside the normal frame loop.
        camera.Render();

        // 激活这个rt, 并从中中读取像素。
        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, false);
        screenShot.filterMode = FilterMode.Trilinear;
        screenShot.wrapMode = TextureWrapMode.Clamp;
        screenShot.anisoLevel = 1;
        screenShot.ReadPixels(rect, 0, 0);// 注：这个时候，它是从RenderTexture.active中读取像素
        screenShot.Apply();

        // 重置相关参数，以使用camera继续在屏幕上显示
        camera.targetTexture = null;
        RenderTexture.active = prev;
        // Destroy takes effect at the end of the frame; the returned texture is new and belongs to
        // the caller.
        GameObject.Destroy(rt);
        return screenShot;
    }
    /// <summary>
    /// Dictionary.Add throws on a repeated key, so this may run only while the table is empty,
    /// which GetSystemConvertString checks.
    /// </summary>
    private static void SystemValueInIt()
    {
        SystemValue.Add("openDirection", "KMFX");
        SystemValue.Add("handlePosition", "BSWZ");
        SystemValue.Add("handleRotate", "BSWZ");
        SystemValue.Add("coverType", "YG");
        SystemValue.Add("uCoverType", "SYG");
        SystemValue.Add("dCoverType", "XYG");
        SystemValue.Add("lCoverType", "ZYG");
        SystemValue.Add("rCoverType", "YYG");
        SystemValue.Add("uCover", "SY");
        SystemValue.Add("dCover", "XY");
        SystemValue.Add("lCover", "ZY");
        SystemValue.Add("rCover", "YY");
        SystemValue.Add("crack", "FX");
        SystemValue.Add("indent", "SJ");
        SystemValue.Add("textureAngleDegree", "CZFX");
        SystemValue.Add("textureOffset", "CZPY");
        SystemValue.Add("textureSize", "CZCC");
        SystemValue.Add("sectionTextureAngleDegree", "CBCZFX");
        SystemValue.Add("hasSlot", "KC");
        SystemValue.Add("hasTopSlot", "SKC");
        SystemValue.Add("hasBottomSlot", "XKC");
        SystemValue.Add("hasLeftSlot", "ZKC");
        SystemValue.Add("hasRightSlot", "YKC");
        SystemValue.Add("slotDepth", "CS");
        SystemValue.Add("topSlotDepth", "SCCS");
        SystemValue.Add("bottomSlotDepth", "XCCS");
        SystemValue.Add("leftSlotDepth", "ZCCS");
        SystemValue.Add("rightSlotDepth", "YCCS");
        SystemValue.Add("margin", "margin");
        SystemValue.Add("depthOffset", "depthOffset");
        SystemValue.Add("offGround", "LD");
        SystemValue.Add("location", "BFFS");
        SystemValue.Add("doorType", "MBLX");
        SystemValue.Add("leftWallThickness", "ZQH");
        SystemValue.Add("rightWallThickness", "YQH");
        SystemValue.Add("frontWallThickness", "QQH");
        SystemValue.Add("turnAngle", "ZJJD");
        SystemValue.Add("leftTurnAngle", "ZZJD");
        SystemValue.Add("rightTurnAngle", "YZJD");
        SystemValue.Add("leftWidth", "ZK");
        SystemValue.Add("rightWidth", "YK");
        SystemValue.Add("outside", "WP");
        SystemValue.Add("leftOutside", "ZWP");
        SystemValue.Add("rightOutside", "YWP");
        SystemValue.Add("frontOutside", "QWP");
        SystemValue.Add("wallThickness1", "QH1");
        SystemValue.Add("wallThickness2", "QH2");
        SystemValue.Add("wallThickness3", "QH3");
        SystemValue.Add("outside1", "WP1");
        SystemValue.Add("outside2", "WP2");
        SystemValue.Add("outside3", "WP3");
        SystemValue.Add("windowOpenDirection", "KCFX");
        SystemValue.Add("doorOpenDirection", "KM");
        SystemValue.Add("pushOrPull", "NW");
        SystemValue.Add("texturePavingStyle", "PTFS");
        SystemValue.Add("materialBrandGoodId", "CZ");
        SystemValue.Add("uProfileId", "SHK");
        SystemValue.Add("mProfileId", "ZHK");
        SystemValue.Add("dProfileId", "XHK");
        SystemValue.Add("vProfileId", "SK");
        SystemValue.Add("profileId", "LK");
    }
    private static string JudgeSystem(string key)
    {
        // Unknown keys pass through unchanged. Example: "crack" returns "FX", while "width"
        // returns "width".
        if (SystemValue.ContainsKey(key))
        {

            return SystemValue[key];
        }
        else
        {

            return key;
        }
    }
    public static string GetSystemConvertString(string key)
    {
        // The count is zero only before the first fill, so the table is built once, on first use.
        if (SystemValue.Count == 0)
        {
            SystemValueInIt();
            return JudgeSystem(key);
        }
        else
        {

            return JudgeSystem(key);
        }
    }

    static GameObject CommObj { get; set; }
    /// <summary>
    /// 控制删除按钮
    /// </summary>
    /// <param name="id"></param>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static GameObject SetTarget(int id, GameObject obj = null)
    {
        // CommObj is shared static state: id 0 stores obj, 1 returns what was stored, 2 clears it,
        // and any other id returns null and leaves it unchanged.
        switch (id)
        {
            case 0:
                CommObj = obj;
                return null;

            case 1:
                return CommObj;

            case 2:
                CommObj = null;
                return null;

            default:
                return null;
        }
    }
    /// <summary>
    /// 对摄像机截图
    /// </summary>
    /// <param name="camera">要截图的摄像机</param>
    /// <param name="camera1">第二个摄像机</param>
    /// <param name="rect">截图区域</param>
    /// <returns></returns>
    public static Texture2D CaptureTwoCamera(Camera camera, Camera camera1, Rect rect)
    {
        // 创建一个RenderTexture对象
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 0);
        RenderTexture prev = RenderTexture.active;
        // 临时设置相关相机的targetTexture为rt, 并手动渲染相关相机
        camera.targetTexture = rt;
        camera.Render();
        // Both cameras draw into the same texture; camera1 draws second, so its clear flags decide
        // whether the first camera's image stays beneath it.
        camera1.targetTexture = rt;
        camera1.Render();

        // 激活这个rt, 并从中中读取像素。
        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, false);
        screenShot.filterMode = FilterMode.Trilinear;
        screenShot.wrapMode = TextureWrapMode.Clamp;
        screenShot.anisoLevel = 1;
        screenShot.ReadPixels(rect, 0, 0);// 注：这个时候，它是从RenderTexture.active中读取像素
        screenShot.Apply();

        // 重置相关参数，以使用camera继续在屏幕上显示
        camera.targetTexture = null;
        camera1.targetTexture = null;
        RenderTexture.active = prev;
        GameObject.Destroy(rt);
        return screenShot;
    }
    public static Texture2D AlphaBlend(Texture2D aBottom, Texture2D aTop)
    {

        // A null top returns the bottom texture object itself, not a copy.
        if (aTop == null) return aBottom;
        if (aBottom.width != aTop.width || aBottom.height != aTop.height)
            throw new InvalidOperationException("AlphaBlend only works with two equal sized images");

        // GetPixels needs both textures to be readable.
        Color[] bottomPixels = aBottom.GetPixels();
        Color[] topPixels = aTop.GetPixels();
        int len = bottomPixels.Length;
        Color[] res = new Color[len];
        for (int i = 0; i < len; ++i)
        {

            Color bottom = bottomPixels[i];
            Color top = topPixels[i];
            float origTopAlpha = top.a;
            // Pure white top pixels count as clear, so the bottom shows through them.
            if (top == Color.white)
            {
                top.a = 0;
                origTopAlpha = 0;
            }
            float inverseTopAlpha = 1f - top.a;
            // Over blending with non-premultiplied colours. Example: top (1,0,0,0.5) over bottom
            // (0,0,1,1) gives colour (0.5,0,0.5) and alpha 1, so the result is (0.5,0,0.5,1). The
            // alpha these products pick up is replaced two lines below.
            Color col = top * origTopAlpha + bottom * bottom.a * inverseTopAlpha;
            float newAlpha = origTopAlpha + inverseTopAlpha * bottom.a;
            // If both alphas are 0, newAlpha is 0 and the colour stays 0.
            if (newAlpha > 0) col /= newAlpha;
            col.a = newAlpha;
            res[i] = col;
        }
        // The result is a new texture in the default format, sized like the inputs.
        Texture2D resultTex = new Texture2D(aTop.width, aTop.height);
        resultTex.SetPixels(res);
        resultTex.Apply();
        return resultTex;
    }
    /// <summary>
    /// 输出Log文件
    /// </summary>
    public static void SaveLog(String path, String name, String info)
    {
        StreamWriter sw;
        // Path and name are joined with "//".
        FileInfo file = new FileInfo(path + "//" + name);
        if (!file.Exists)
        {
            // CreateText creates the file or overwrites an existing one, so both branches leave
            // the file holding only info and a line break.
            sw = file.CreateText();
        }
        else
        {
            sw = file.CreateText();
        }
        sw.WriteLine(info);
        sw.Close();
    }


    /// <summary>
    /// 遍历根节点的所有子节点
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="names"></param>
    public static void FindChild(Transform parent, HashSet<string> names, ref List<Transform> trans)
    {
        // Walks depth first, parent before children, and appends every visited transform whose
        // name is in names.
        if (names.Contains(parent.name))
        {
            trans.Add(parent);
        }
        // Stops descending once trans holds as many entries as names. The count includes entries
        // the caller passed in and repeated matches of one name, and the sibling loops of the
        // callers above still run.
        if (trans.Count == names.Count)
        {
            return;
        }
        if (parent.childCount == 0)
        {
            return;
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            FindChild(parent.GetChild(i), names, ref trans);

        }
    }
}

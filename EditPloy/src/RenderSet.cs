using UnityEngine;

/// <summary>
/// Render set-up view: an orthographic top camera over the rooms and the render-camera marker the
/// user moves (DragCam) and turns (DragRot) on it.
/// </summary>
public class RenderSet
{
    public static Camera renderTopCam;
    /// <summary>
    /// Lets a render start without saving the plan first.
    /// </summary>
    public static bool testModel;
    //渲染设置视图
    public static GameObject renderPlane;
    //渲染相机标记, 其前方(+z)为相机朝向
    public static GameObject camMarker;

    /// <summary>
    /// Frames the top camera on the room bounds RenderManager holds. A new marker stands at the
    /// rooms' centre and follows the cursor (UpdatePos) until the next left click drops it.
    /// </summary>
    public static void CreateRenderPlane()
    {
        RenderManager rm = Singleton<RenderManager>.Instance;
        if (renderPlane == null)
        {
            renderPlane = new GameObject("RenderPlane");
        }
        renderPlane.SetActive(true);

        if (renderTopCam == null)
        {
            renderTopCam = new GameObject("RenderTopCamera").AddComponent<Camera>();
            renderTopCam.transform.SetParent(renderPlane.transform);
        }
        renderTopCam.orthographic = true;
        // Half the larger extent plus a margin, so the whole plan is in view.
        renderTopCam.orthographicSize = rm.xyMaxWidth * 0.55f;
        renderTopCam.transform.position = new Vector3(rm.xCenter, DHConfig.WallHeight + 10f, rm.yCenter);
        renderTopCam.transform.eulerAngles = new Vector3(90, 0, 0);
        renderTopCam.depth = 1;
        renderTopCam.enabled = true;

        if (camMarker == null)
        {
            camMarker = new GameObject("RendCameraMarker");
            camMarker.transform.SetParent(renderPlane.transform);
            camMarker.transform.position = new Vector3(rm.xCenter, DHConfig.WallHeight / 2, rm.yCenter);

            GameObject move = new GameObject("Move");
            move.transform.SetParent(camMarker.transform, false);
            move.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
            move.AddComponent<DragCam>();

            GameObject rot = new GameObject("Rotate");
            rot.transform.SetParent(camMarker.transform, false);
            rot.transform.localPosition = new Vector3(0, 0, 0.6f);
            rot.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
            rot.AddComponent<DragRot>();

            camMarker.AddComponent<UpdatePos>();
            InputEvt.LeftMouseBtnDown += DropMarker;
        }
    }

    static void DropMarker()
    {
        InputEvt.LeftMouseBtnDown -= DropMarker;
        if (camMarker != null)
        {
            Object.Destroy(camMarker.GetComponent<UpdatePos>());
        }
    }
}

/*
 * Renders snapshots of the house plan into textures and saves them. The capture methods create a
 * temporary orthographic camera framed on DrawHouseUnit's plan rectangle, and they hide the UI and
 * change UFrame's static draw callbacks and HouseMng display flags. Once the image is rendered
 * they destroy the temporary objects and put the saved callbacks and flags back. The result is
 * both returned and stored in CommonUtils.CADtex. CaptureTwoCamera layers two cameras into one
 * render texture, and AlphaBlend and MergeTexture composite two equal-sized textures, treating
 * opaque white top pixels as transparent.
 */
using UnityEngine;
using System.IO;
using System.Windows.Forms;

public class TuZhi
{
    /// <summary>
    /// Output resolution used by CreatTopCADTuzhiPic1 and CreatTopCADPic; both capture 1200 by 900
    /// pixels.
    /// </summary>
    static Vector2 size = new Vector2(1200, 900);
    /// <summary>
    /// 建造俯视图
    /// </summary>
    /// <returns></returns>
    public static Texture2D CreatTopCADTuzhiPic1(bool showchicun=true, bool showjiaju = true, bool showroomname = true, bool showroomSize = true)
    {
        // Top-down plan capture layered with the drawing-sheet background; size lines are always
        // routed to DrawHouseUnit.DrawSizeLine here.
        SelecteUtil.UnSelecteAll();

        Camera camera = new GameObject("TopCamera").AddComponent<Camera>();
        camera.gameObject.AddComponent<UFrame>();
        // The previous UFrame handlers are held in locals and reassigned just before returning.
        System.Action act_DrawSize = UFrame.DrawSizeLineEvt;

        UFrame.DrawSizeLineEvt = DrawHouseUnit.Instance.DrawSizeLine;
        System.Action act_DrawGrid = UFrame.DrawGridEvt;
        UFrame.DrawGridEvt = null;
        bool bRoomUI = HouseMng.UIactive;
        // Room-name and area visibility are saved so the caller's settings come back after the
        // capture.
        bool brname = HouseMng.ShowRoom;
        bool brsize = HouseMng.ShouArea;

        HouseMng.OnShowRoom(showroomname);

        HouseMng.OnShowArea(showroomSize);

        camera.transform.eulerAngles = new Vector3(90f, 0, 0);
        camera.clearFlags = CameraClearFlags.SolidColor;
        // Furniture is drawn only when showjiaju is true; the capture layer is always included.
        camera.cullingMask = showjiaju ? (LyMgr.Mask_Capture | LyMgr.Mask_Furniture) : LyMgr.Mask_Capture;
        camera.backgroundColor = ColorMgr.capColor;
        camera.orthographic = true;
        Rect rect = DrawHouseUnit.Instance.Rect();
        
        // Looking straight down (90° pitch), the rect's x and y map to world x and z, so the
        // camera hovers at height 10 over the plan's centre.
        camera.transform.position = new Vector3(rect.center.x, 10, rect.center.y);
        // Half the larger side plus margins, so the whole plan fits vertically; an 8 by 6 rect
        // gives 4 + DHConfig.slOffset + 0.4.
        camera.orthographicSize = Mathf.Max(rect.height, rect.width) / 2.0f + DHConfig.slOffset + 0.4f;
        camera.depth =-2f;
        Cam.UpdateUiPos(camera);
        // UI is hidden only for the render and turned back on right after the capture.
        Singleton<UIManager>.Instance.UIState(false);

        Camera tuzhiCamera = CreateTuzhiCamera();
        // The background is drawn over the plan, so this camera keeps the plan's colours.
        tuzhiCamera.clearFlags = CameraClearFlags.Depth;

   
        GameObject bg = Object.Instantiate(Resources.Load("Prefabs/TuZhiBackGround")) as GameObject;

        bg.transform.position = new Vector3(0, 0, 0);


        // The plan is rendered first and the background camera second, into the same 1200 by 900
        // target.
        Texture2D capture = CaptureTwoCamera(camera, tuzhiCamera, new Rect(0, 0, size.x, size.y));
 
        Singleton<UIManager>.Instance.UIState(true);
        // DestroyImmediate removes the temporary cameras and background before the method returns,
        // so they cannot appear in later renders.
        Object.DestroyImmediate(camera.gameObject);
        Object.DestroyImmediate(bg);

        Object.DestroyImmediate(tuzhiCamera.gameObject);

        CommonUtils.CADtex = capture;

        HouseMng.OnShowRoom(brname);
        HouseMng.OnShowArea(brsize);
        UFrame.DrawGridEvt = act_DrawGrid;
        UFrame.DrawSizeLineEvt = act_DrawSize;
        return capture;
    }

    /// <summary>
    /// Renders only the drawing-sheet background; tex supplies just the output width and height.
    /// </summary>
    public static Texture2D CreatTopCADTuzhi(Texture2D tex)
    { 
        Camera camera = CreateTuzhiCamera();


        GameObject bg = Object.Instantiate(Resources.Load("Prefabs/TuZhiBackGround")) as GameObject;

        bg.transform.position = new Vector3(0, 0, 0);
        Texture2D capture = ShareFunction.CaptureCamera(camera, new Rect(0, 0, tex.width, tex.height));
        Object.DestroyImmediate(bg);
        Object.DestroyImmediate(camera.gameObject);
        return capture;
    }
    /// <summary>
    /// 创建图纸背景相机
    /// </summary>
    /// <returns></returns>
    static Camera CreateTuzhiCamera()
    {
        // Looks along +z from z = -1 and sees only layer L_TuzhiBack; an orthographic size of 3
        // shows 6 world units vertically around the origin, where callers place the background.
        // Callers destroy the returned camera.
        Camera tuzhiCamera = new GameObject("tuzhiCamera").AddComponent<Camera>();
        tuzhiCamera.clearFlags = CameraClearFlags.SolidColor;
        tuzhiCamera.cullingMask = 1 << (LyMgr.L_TuzhiBack);
        tuzhiCamera.backgroundColor = ColorMgr.capColor;
        tuzhiCamera.orthographic = true;
        tuzhiCamera.transform.position = new Vector3(0, 0, -1);
        tuzhiCamera.orthographicSize =3f;
        return tuzhiCamera;
        
    }



    public static Texture2D  CaptureTwoCamera(Camera camera, Camera camera1,Rect rect)
    {
        // A render texture with no depth buffer, sized from rect, shared by both cameras.
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 0);
        // The active render texture is restored at the end so other rendering is unaffected.
        RenderTexture saveRenderTexture = RenderTexture.active;//保存
        camera.targetTexture = rt;
        camera.Render();
      
        camera1.targetTexture = rt;
        // The second camera draws over the first; if it cleared to a solid colour it would wipe
        // the first image.
        camera1.Render();
        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.ARGB32, false);
        screenShot.filterMode = FilterMode.Bilinear;//否则中间有一条线
    screenShot.wrapMode = TextureWrapMode.Clamp;//否则周边有半透明边框
    screenShot.anisoLevel = 1;
        
            // ReadPixels copies from the active render texture, so rect must lie inside it; with
            // rect starting at 0,0 it covers the whole target.
            screenShot.ReadPixels(rect, 0, 0);
            screenShot.Apply();
        
      

        // Detaching the targets keeps the cameras from rendering into rt after it is destroyed.
        camera.targetTexture = null;

        camera1.targetTexture = null;
        RenderTexture.active = saveRenderTexture;
        GameObject.Destroy(rt);
       
        return screenShot;
    }

    public static Texture2D MergeTexture(Texture2D aBottom, Texture2D aTop)
    {

        // A null top returns the bottom texture itself, not a copy.
        if (aTop == null)
        {
            return aBottom;
        }

        if (aBottom.width != aTop.width || aBottom.height != aTop.height)
        {
            throw new System.InvalidOperationException("AlphaBlend only works with two equal sized images");
        }
        // Blends pixel by pixel with the top's alpha; the colour is bottom*(1-a) + top*a without
        // applying the bottom's alpha. Red at 0.5 over opaque blue gives (0.5, 0, 0.5) with alpha
        // 1.
        Color[] bottomColors = aBottom.GetPixels();
        Color[] topColors = aTop.GetPixels();
        int count = bottomColors.Length;
        Color[] finalColors = new Color[count];
        for (int i = 0; i < count; i++)
        {

            Color bottomColor = bottomColors[i];
            Color topColor = topColors[i];
            // Opaque white top pixels become fully transparent, leaving the bottom pixel
            // unchanged.
            if (topColor == Color.white)
            {
                 topColor.a = 0;
            }
            float topAlpha = topColor.a ;
            float bottomWeight = 1- topColor.a;
            float outAlpha = topAlpha + bottomWeight * bottomColor.a;

            var outColor =( bottomColor * bottomWeight + topColor * topAlpha);
            outColor.a = outAlpha;
            finalColors[i] = outColor;

        }



        // The result is a new texture; neither input is modified.
        var result = new Texture2D(aTop.width, aTop.height);
        result.SetPixels(finalColors);
        result.Apply();
        return result;
    }

    public static void ShowSaveDiolag()
    { string shotPath = UnityEngine.Application.streamingAssetsPath + "/ScreenShot.png";
        SaveFileDialog dialog = new SaveFileDialog();
        dialog.Filter = "png|*.png";
        // An empty path stands for a cancelled dialog.
        string savePath = "";
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            savePath = dialog.FileName;// 保存文件路径赋：值给savePath 
        }
        if (savePath != "")
        {
            if (File.Exists(savePath))
            {
                File.Delete(savePath);
            }
            // File.Copy fails if the target exists, hence the delete above. The temporary
            // screenshot must already exist at shotPath.
            File.Copy(shotPath, savePath);
        }
       
        else
        {
            // On cancel the temporary screenshot is removed; after a successful save it is kept.
            File.Delete(shotPath);
        }
    }
    /// <summary>
    /// 建造俯视图
    /// </summary>
    /// <returns></returns>
    public static Texture2D CreatTopCADPic(int index, bool showchicun = true, bool showjiaju = true, bool showroomname = true, bool showroomSize = true,bool bquancai=true)
    {

        // index picks the view: 0 looks straight down over the plan's centre, 1 to 5 look
        // horizontally from (2, 1, -45) with yaw 0, 90, 180, 270 and 360 (the same as 0), and any
        // other value leaves the new camera's default pose. The scene and UI cameras are captured
        // separately and blended.
        SelecteUtil.UnSelecteAll();
        
        Camera camera = new GameObject("TopCamera").AddComponent<Camera>();
        camera.gameObject.AddComponent<UFrame>();
        bool bRoomUI = HouseMng.UIactive;
        // Room UI is forced on so room labels appear in the UI capture; bRoomUI restores it
        // afterwards.
        HouseMng.SetRoomUIActive(true);
        System.Action act_DrawSize = UFrame.DrawSizeLineEvt;
        // showchicun switches both the size-line callback and the room dimension UI.
        if (showchicun)
        {
            UFrame.DrawSizeLineEvt = DrawHouseUnit.Instance.DrawSizeLine;
            HouseMng.SetRoomChiCunActive(true);
        }
        else
        {
            UFrame.DrawSizeLineEvt = null;
          
            HouseMng.SetRoomChiCunActive(false);
        }

        System.Action act_DrawGrid = UFrame.DrawGridEvt;
        UFrame.DrawGridEvt = null;
        bool brname = HouseMng.ShowRoom;
        bool brsize = HouseMng.ShouArea;

        HouseMng.OnShowRoom(showroomname);

        HouseMng.OnShowArea(showroomSize);

        // bquancai toggles HouseFL for the capture; afterwards it is set active regardless of its
        // earlier state.
        HouseMng.SetHouseFLActive(bquancai);
        Rect rect1 = DrawHouseUnit.Instance.Rect();



       
        switch (index)
        {
            case 0:
                camera.transform.eulerAngles = new Vector3(90f, 0, 0);
                camera.transform.position = new Vector3(rect1.center.x, 10, rect1.center.y);
                break;

            case 1:
                camera.transform.eulerAngles = new Vector3(0, 0, 0);
                camera.transform.position = new Vector3(2, 1, -45);
                break;
            case 2:
                camera.transform.eulerAngles = new Vector3(0, 90, 0);
                camera.transform.position = new Vector3(2, 1, -45);
                break;
            case 3:
                camera.transform.eulerAngles = new Vector3(0, 180, 0);
                camera.transform.position = new Vector3(2, 1, -45);
                break;
            case 4:
                camera.transform.eulerAngles = new Vector3(0, 270, 0);
                camera.transform.position = new Vector3(2, 1, -45);
                break;
            case 5:
                camera.transform.eulerAngles = new Vector3(0, 360, 0);
                camera.transform.position = new Vector3(2, 1, -45);
                break;
        }


        camera.clearFlags = CameraClearFlags.SolidColor;
        camera.cullingMask = showjiaju ? (LyMgr.Mask_Capture | LyMgr.Mask_Furniture) : LyMgr.Mask_Capture;
        camera.backgroundColor = ColorMgr.capColor;
        camera.orthographic = true;
        // The top-view framing is reused for the side views as well.
        camera.orthographicSize = Mathf.Max(rect1.height, rect1.width) / 2.0f + DHConfig.slOffset + 0.4f;
        camera.depth = -2f;
        Cam.UpdateUiPos(camera);
        Singleton<UIManager>.Instance.UIState(false);


        Texture2D sceneShot = ShareFunction.CaptureCamera(camera, new Rect(0, 0, size.x, size.y));


        Texture2D ui = null;

        // The UI camera's image is layered over the scene shot by AlphaBlend, with white UI pixels
        // treated as clear.
        ui = ShareFunction.CaptureCamera(CommonUtils.GetUICamera(), new Rect(0, 0, size.x, size.y));
     
     
        Texture2D capture = AlphaBlend(sceneShot, ui);
        // The intermediate captures are destroyed once blended into the new texture.
        Object.Destroy(sceneShot);
        Object.Destroy(ui);
        Singleton<UIManager>.Instance.UIState(true);


        Object.DestroyImmediate(camera.gameObject);
        CommonUtils.CADtex = capture;

        HouseMng.SetRoomUIActive(bRoomUI);
            HouseMng.OnShowRoom(brname);
            HouseMng.OnShowArea(brsize);
          HouseMng.SetHouseFLActive(true);
        UFrame.DrawGridEvt = act_DrawGrid;
        UFrame.DrawSizeLineEvt = act_DrawSize;
        return capture;
    }

   
    /// <summary>
    /// Porter-Duff "over" with un-premultiplied output. A white top over (0.2, 0.4, 0.6, 1) gives
    /// weight 1 and outAlpha 1, so the bottom pixel passes through unchanged.
    /// </summary>
    public static Texture2D AlphaBlend(Texture2D aBottom, Texture2D aTop)
    {
      
        if (aTop == null)
        {
            return aBottom;
        }
        // Textures of different sizes are rejected before any pixels are read.
        if (aBottom.width != aTop.width || aBottom.height != aTop.height)
        {
            throw new System.InvalidOperationException("AlphaBlend only works with two equal sized images");
        }
        Color[] bottomColors = aBottom.GetPixels();
        Color[] topColors = aTop.GetPixels();
        int count = bottomColors.Length;
        Color[] finalColors = new Color[count];
        for (int i = 0; i < count; i++)
        {
            
            Color bottomColor = bottomColors[i];
            Color topColor = topColors[i];
          // A white pixel counts as clear, so the bottom shows through it.
          float  alpha = topColor.a;
            if (topColor == Color.white)
            {
               
                topColor.a = 0;
                alpha = 0;
            }
            // topColor.a is already 0 for white pixels, so the bottom keeps its full weight there.
            float bottomWeight = 1 - topColor.a;
            float outAlpha =alpha+ bottomWeight * bottomColor.a;

            // Colour is the alpha-weighted mix divided by outAlpha (left 0 where outAlpha is 0). For red at
            // alpha 0.5 over opaque blue, outAlpha = 1 and the colour is (0.5, 0, 0.5).
            var outColor = (topColor*alpha + bottomColor * bottomColor.a * bottomWeight) / (outAlpha > 0 ? outAlpha : 1);
            outColor.a = outAlpha;
            finalColors[i] = outColor;

        }



       
        var result = new Texture2D(aTop.width, aTop.height);
        result.SetPixels(finalColors);
        result.Apply();
        return result;
    }
}

using UnityEngine;

/// <summary>
/// Switches between the 2D, top, 3D and walk-through (Free) views.
/// </summary>
public class ViewState
{
    /// <summary>
    /// Sets EnumList.viewMode and the main camera's layers and projection for the view.
    /// </summary>
    public static void OnViewState(EnumList.ViewType type)
    {
        EnumList.viewMode = type;
        Camera cam = Camera.main;
        if (cam == null) return;
        switch (type)
        {
            case EnumList.ViewType.TwoD:
                cam.cullingMask = LyMgr.Mask_2D;
                cam.orthographic = true;
                break;
            case EnumList.ViewType.Top:
                cam.cullingMask = LyMgr.Mask_Top;
                cam.orthographic = true;
                break;
            case EnumList.ViewType.ThreeD:
                cam.cullingMask = LyMgr.Mask_3D;
                cam.orthographic = false;
                break;
            case EnumList.ViewType.Free:
                cam.cullingMask = LyMgr.Mask_All;
                cam.orthographic = false;
                break;
        }
    }
}

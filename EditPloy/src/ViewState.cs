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
        // One mask per view, in the order of EnumList.ViewType.
        cam.cullingMask = new[] { LyMgr.Mask_2D, LyMgr.Mask_Top, LyMgr.Mask_3D, LyMgr.Mask_All }[(int)type];
        cam.orthographic = type == EnumList.ViewType.TwoD || type == EnumList.ViewType.Top;
    }
}

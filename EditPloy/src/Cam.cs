using UnityEngine;

/// <summary>
/// Main camera state shared with the tools.
/// </summary>
public class Cam
{
    /// <summary>
    /// While true the user cannot move the camera (e.g. while a structure is placed).
    /// </summary>
    public static bool freezeCam;

    /// <summary>
    /// Puts the room labels and the size labels over their world points as seen by camera.
    /// </summary>
    public static void UpdateUiPos(Camera camera)
    {
        foreach (var item in HouseMng.roomsInfos)
        {
            if (item.Value.uiObj == null || item.Value.uiPos == null) continue;
            Vector3 world = new Vector3(item.Value.uiPos.x, 0, item.Value.uiPos.y);
            item.Value.uiObj.transform.localPosition = ShareFunction.TurnToUGUI(camera.WorldToScreenPoint(world));
        }
        foreach (var item in DrawHouseUnit.sizeLineUi)
        {
            if (item.Key == null) continue;
            item.Key.transform.localPosition = ShareFunction.TurnToUGUI(camera.WorldToScreenPoint(item.Value));
        }
    }
}

/*
 * Each frame, moves this object under the mouse as seen by the top render camera, at half the wall
 * height.
 */
using UnityEngine;

public class UpdatePos : MonoBehaviour
{
    private void Update()
    {
        Vector3 screenPos = RenderSet.renderTopCam.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(screenPos.x, DHConfig.WallHeight / 2, screenPos.z);
    }
}

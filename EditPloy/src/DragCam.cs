/*
 * While the left mouse button is held, drags the parent of this collider across the top render
 * view. The parent keeps its original depth from the top camera and stays inside a square around
 * RenderManager's centre.
 */
using System.Collections;
using UnityEngine;

public class DragCam : MonoBehaviour
{
    private Vector3 mousePos;
    private Vector3 CurPosition;
   
    private IEnumerator OnMouseDown()
    {
        Vector3 ScreenSpace = RenderSet.renderTopCam.WorldToScreenPoint(transform.parent.position);
        // offset holds the gap between the object and the clicked point, so the object does not
        // jump to the cursor.
        Vector3 offset = transform.parent.position - RenderSet.renderTopCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z));
        while (Input.GetMouseButton(0))
        {
            Vector3 curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z);
            CurPosition = RenderSet.renderTopCam.ScreenToWorldPoint(curScreenSpace) + offset;
            // The square's half-width is the top camera's orthographicSize, and yCenter bounds the
            // world z axis.
            CurPosition.x = Mathf.Clamp(CurPosition.x, Singleton<RenderManager>.Instance.xCenter - RenderSet.renderTopCam.orthographicSize,
                Singleton<RenderManager>.Instance.xCenter + RenderSet.renderTopCam.orthographicSize);
            CurPosition.z = Mathf.Clamp(CurPosition.z, Singleton<RenderManager>.Instance.yCenter - RenderSet.renderTopCam.orthographicSize,
                Singleton<RenderManager>.Instance.yCenter + RenderSet.renderTopCam.orthographicSize);
            transform.parent.position = CurPosition;
            yield return new WaitForFixedUpdate();
        }
    }
}

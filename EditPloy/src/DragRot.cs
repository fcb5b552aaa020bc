/*
 * While the left button is held, sets the parent's local rotation to a yaw that follows the angle
 * the cursor sweeps around the parent's screen position.
 */
using System.Collections;
using UnityEngine;

public class DragRot : MonoBehaviour
{
    IEnumerator OnMouseDown()
    {
        Vector2 objScrPos = RenderSet.renderTopCam.WorldToScreenPoint(transform.parent.position);
        Vector2 beginVec = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - objScrPos;
        float offsetAngle = transform.parent.transform.localEulerAngles.y;
        while (Input.GetMouseButton(0)) {
            Vector2 endVec = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - objScrPos;
            // The atan2 of the cross product's y part over the dot product gives the signed angle
            // between the two screen vectors. The extra 1 in y barely shifts it for pixel-sized
            // vectors. The start yaw is added so turning continues from where the object was.
            float angle = Mathf.Atan2(Vector3.Dot(Vector3.up, Vector3.Cross(new Vector3(beginVec.x, 1f, beginVec.y),
                                          new Vector3(endVec.x, 1f, endVec.y))),
                                      Vector3.Dot(new Vector3(beginVec.x, 1f, beginVec.y),
                                          new Vector3(endVec.x, 1f, endVec.y))) *
                          Mathf.Rad2Deg +
                          offsetAngle;
            transform.parent.transform.localRotation = Quaternion.AngleAxis(angle, new Vector3(0f, 1f, 0f));

            yield return new WaitForEndOfFrame();
        }
    }
}

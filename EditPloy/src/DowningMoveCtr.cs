using UnityEngine;

/// <summary>
/// While a catalogue item downloads and is placed, moves the static obj with the cursor: first the
/// progress bar on the canvas, then the model to the point under the cursor on the surface of its
/// layer. The controller that holds a HitInfo records that point and drops the model on a click.
/// </summary>
public class DowningMoveCtr : MonoBehaviour
{
    public static GameObject obj;
    public static bool follow;
    public HitInfo hitInfo;
    /// <summary>
    /// Position code of the item: "2" follows the ceiling, anything else the floor.
    /// </summary>
    public string layer;

    void Awake()
    {
        follow = true;
    }

    void Update()
    {
        if (!follow || obj == null)
            return;
        // The progress bar is UI: it follows the cursor on the canvas.
        if (obj.tag == "pBar")
        {
            obj.transform.localPosition = ShareFunction.TurnToUGUI(Input.mousePosition);
            return;
        }
        Vector3 point;
        if (MouseOnPlane(layer == "2" ? DHConfig.WallHeight : 0, out point))
        {
            // Only x and z follow the cursor; the height stays as placed for the layer.
            obj.transform.position = new Vector3(point.x, obj.transform.position.y, point.z);
            if (hitInfo != null)
            {
                hitInfo.model = obj;
                hitInfo.hitPosition = point;
                hitInfo.hitNormal = layer == "2" ? Vector3.down : Vector3.up;
            }
        }
        if (hitInfo != null && Input.GetMouseButtonDown(0))
        {
            follow = false;
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Point where the ray of the main camera through the cursor meets the horizontal plane at
    /// height; false when there is no camera or the plane is not in front of it.
    /// </summary>
    public static bool MouseOnPlane(float height, out Vector3 point)
    {
        point = Vector3.zero;
        Camera cam = Camera.main;
        if (cam == null)
            return false;
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        if (Mathf.Abs(ray.direction.y) < 1e-6f)
            return false;
        float distance = (height - ray.origin.y) / ray.direction.y;
        if (distance < 0)
            return false;
        point = ray.GetPoint(distance);
        return true;
    }
}

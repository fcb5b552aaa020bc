using UnityEngine;

/// <summary>
/// Moves a new copy with the cursor at the original's height until a left click puts it down.
/// </summary>
public class CopyFollowMouse : MonoBehaviour
{
    public float ReferenceHight;
    public GameObject ori;

    void Update()
    {
        Vector3 point;
        if (DowningMoveCtr.MouseOnPlane(ReferenceHight, out point))
            transform.position = point;
        if (Input.GetMouseButtonDown(0))
            Destroy(this);
    }
}

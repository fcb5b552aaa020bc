using System.Collections;
using UnityEngine;

/// <summary>
/// Drags a placed model over its own height with the left button held, recording one undo step
/// for the move.
/// </summary>
public class TuoDongFloor : MonoBehaviour
{
    /// <summary>
    /// Set right after a delete, so the click that caused it starts no drag.
    /// </summary>
    public static bool _isDelete;

    /// <summary>
    /// Makes the model part of a saved group, which is then dragged as a whole instead.
    /// </summary>
    public void SetCommbinary(string groupId)
    {
        enabled = false;
    }

    IEnumerator OnMouseDown()
    {
        if (_isDelete)
        {
            _isDelete = false;
            yield break;
        }
        Vector3 start = transform.position;
        Vector3 point;
        if ((DowningMoveCtr.follow && DowningMoveCtr.obj != null) || !DowningMoveCtr.MouseOnPlane(start.y, out point))
            yield break;
        Vector3 offset = start - point;
        TuoDongRecord record = GetComponent<TuoDongRecord>();
        while (Input.GetMouseButton(0) && enabled)
        {
            if (DowningMoveCtr.MouseOnPlane(start.y, out point))
                transform.position = new Vector3(point.x + offset.x, start.y, point.z + offset.z);
            yield return null;
        }
        if (record != null && !record.IsCommbinary && transform.position != start)
        {
            // The record follows the model again in the frame the button is released, before this
            // resumes, so the start of the drag is put back as the "before" pose.
            record.originPosition = start;
            if (gameObject.layer == LyMgr.L_Jiaju_roof)
                record.AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_Move_Roof);
            else if (gameObject.layer == LyMgr.L_Jiaju_wall)
                record.AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_Move_Wall);
            else
                record.AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_Move);
        }
    }
}

/*
 * Shows or hides every handle in DragRectMgr.BoundList, skipping destroyed entries and doing
 * nothing while the list is null.
 */
using UnityEngine;

public class JieGouAddHole
{
    public static void VisibleCtr(bool visible)
    {
        if (DragRectMgr.BoundList != null)
        {
            for (int i = 0; i < DragRectMgr.BoundList.Count; i++)
            {
                if (DragRectMgr.BoundList[i] == true)
                {
                    DragRectMgr.BoundList[i].SetActive(visible);
                }
            }
        }
    }
}

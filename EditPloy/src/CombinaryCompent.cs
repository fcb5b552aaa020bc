using UnityEngine;

/// <summary>
/// Membership of a model in a combination; CommbinaryGuid keys DataMgr.GroupGos.
/// </summary>
public class CombinaryCompent : MonoBehaviour
{
    public string CommbinaryGuid;

    /// <summary>
    /// Ends a pending rotate preview of the combination. Nothing in this fragment starts one.
    /// </summary>
    public void EndPreRotate()
    {
    }
}

using UnityEngine;

/// <summary>
/// Controller of a group parent.
/// </summary>
public class TuoDongFloorGroup : MonoBehaviour
{
    /// <summary>
    /// Deletes the group: every active member, then the group parent (deactivated, as models are).
    /// </summary>
    public void ReDelete()
    {
        foreach (ModelSelect member in GetComponentsInChildren<ModelSelect>())
            member.ReDelete();
        gameObject.SetActive(false);
    }
}

using UnityEngine;

/// <summary>
/// Marks a sub-mesh that can be picked in material-replacement mode.
/// </summary>
public class MouseEnter : MonoBehaviour
{
}

using UnityEngine;

/// <summary>
/// Marks a draggable custom-light sprite.
/// </summary>
public class TuoDongLight : MonoBehaviour
{
}

using UnityEngine;

/// <summary>
/// Marks the glow mesh of a lamp with its fixture kind.
/// </summary>
public class PhysicsModelLightData : MonoBehaviour
{
    public RendLightType lightType;
}

using UnityEngine;

/// <summary>
/// On a lamp model: its glowing part and fixture kind; a render adds one light at glowGo.
/// </summary>
public class PhysicsLightData : MonoBehaviour
{
    public GameObject glowGo;
    public RendLightType rendLightType;
}

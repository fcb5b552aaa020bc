/// <summary>
/// Shadow modes a light can use: none, hard or soft.
/// </summary>
public enum PhysicsLightShadowType
{
    NoShadows,
    HardShadows,
    SoftShadows
}

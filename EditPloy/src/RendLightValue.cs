using UnityEngine;

/// <summary>
/// Light preset of one fixture kind, applied to the render-time light.
/// </summary>
public class RendLightValue : ScriptableObject
{
    public float lightIntensity;
    public Color lightColor;
    public PhysicsLightShadowType lightShadowType;
    public float lightRange;
    public Texture cookieTex;
    public float lightAngle;
}

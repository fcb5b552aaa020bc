using UnityEngine;

/// <summary>
/// Sun-light settings for rendering.
/// </summary>
public class RenderSunLightData
{
    public static Color _color;
}

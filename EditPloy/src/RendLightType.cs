/// <summary>
/// Fixture kind of a lamp, from the item type codes 61 to 64. Each name is also the asset name
/// BOCSRender/RendValue/Light/&lt;name&gt;_Light.
/// </summary>
public enum RendLightType
{
    CraneLight_61,
    WallLight_62,
    FloorLight_63,
    Spotlight_64
}

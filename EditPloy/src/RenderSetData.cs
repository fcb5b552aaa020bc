/// <summary>
/// Render settings chosen by the user.
/// </summary>
public class RenderSetData : Singleton<RenderSetData>
{
    /// <summary>
    /// One-based index (as text) into RenderLights.roomsLightColors; empty means the first colour.
    /// </summary>
    public string _Light;
}

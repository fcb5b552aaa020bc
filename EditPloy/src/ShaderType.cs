/// <summary>
/// Surface shader kind; the numbers are stored in saved plans.
/// </summary>
public enum ShaderType
{
    Tile_30 = 30,
    WoodFloor_301 = 301,
    Wallpaper_302 = 302,
    Coat_303 = 303,
    Mud_304 = 304,
    Marble_305 = 305,
    Carpet_306 = 306
}

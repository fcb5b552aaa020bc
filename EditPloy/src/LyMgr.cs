/*
 * Resolves named project layers to layer indices once, when the class is first used, and combines
 * them into int bitmasks that each select a group of those layers. Contain tests whether a given
 * mask includes a layer. All members are static, so the instance from the Singleton base carries
 * no state of its own. C# runs static initialisers in text order, so every mask must stay below
 * the layer fields it reads.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class LyMgr : Singleton<LyMgr>
{
    /// <summary>
    /// NameToLayer returns -1 for a name the project does not define; 1 &lt;&lt; -1 then shifts by
    /// 31 in C#, which sets the sign bit of any mask built from it.
    /// </summary>
    public static readonly int L_FloorLayer = LayerMask.NameToLayer("FloorLayer");
    public static readonly int L_WallLayer = LayerMask.NameToLayer("WallLayer");
    public static readonly int L_RoofLayer = LayerMask.NameToLayer("RoofLayer");
    public static readonly int L_Default = LayerMask.NameToLayer("Default");
    public static readonly int L_IgnoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
    public static readonly int L_Jiaju_wall = LayerMask.NameToLayer("Jiaju_wall");
    public static readonly int L_Jiaju_floor = LayerMask.NameToLayer("Jiaju_floor");
    public static readonly int L_Jiaju_roof = LayerMask.NameToLayer("Jiaju_roof");
    public static readonly int L_Tihuan_material = LayerMask.NameToLayer("Tihuan_material");
    public static readonly int L_Auxiliary = LayerMask.NameToLayer("Auxiliary");
    public static readonly int L_Tool = LayerMask.NameToLayer("Tool");
    public static readonly int L_Closet = LayerMask.NameToLayer("Closet");
    public static readonly int L_Frame = LayerMask.NameToLayer("Frame");
    public static readonly int L_Board = LayerMask.NameToLayer("Board");
    public static readonly int L_Tile = LayerMask.NameToLayer("Tile");
    public static readonly int L_JieGou = LayerMask.NameToLayer("JieGou");
    public static readonly int L_Point = LayerMask.NameToLayer("Point");
    public static readonly int L_EditRegion = LayerMask.NameToLayer("EditRegion");
    public static readonly int L_TuzhiBack = LayerMask.NameToLayer("tuzhi");
    public static readonly int L_UIdoorwindw = LayerMask.NameToLayer("UIdoorwindw");
    //白膜专用图层
    public static readonly int LightImage = LayerMask.NameToLayer("LightImage");
    public static readonly int UITuoDongLight = LayerMask.NameToLayer("UITuoDongLight");

    public static readonly int L_Map = LayerMask.NameToLayer("Map");
    /// <summary>
    /// These masks are not readonly, so they can be reassigned at runtime. Mask_2DHasRoof is this
    /// set plus Jiaju_roof.
    /// </summary>
    public static int Mask_2D = 1 << L_Default | 1 << L_Point | 1 << L_WallLayer | 1 << L_FloorLayer | 1 << L_Auxiliary | 1 << L_Tool | 1 << L_JieGou | 1 << L_Jiaju_floor | 1 << L_Jiaju_wall | 1 << L_Closet | 1 << L_Frame | 1 << L_Tile | 1 << L_Board | 1 << L_UIdoorwindw;
    public static int Mask_2DHasRoof = 1 << L_Default | 1 << L_Point | 1 << L_WallLayer | 1 << L_FloorLayer | 1 << L_Auxiliary | 1 << L_Tool | 1 << L_JieGou | 1 << L_Jiaju_floor | 1 << L_Jiaju_wall | 1 << L_Closet | 1 << L_Frame | 1 << L_Tile | 1 << L_Board | 1 << L_Jiaju_roof | 1 << L_UIdoorwindw;
    /// <summary>
    /// Keeps walls, roof and roof furniture plus the helper layers, and leaves out FloorLayer,
    /// JieGou, Closet, Frame, Board and floor or wall furniture.
    /// </summary>
    public static int Mask_Top = 1 << L_Default | 1 << L_Point | 1 << L_WallLayer | 1 << L_RoofLayer | 1 << L_Auxiliary | 1 << L_Tool | 1 << L_Tile | 1 << L_Jiaju_roof | 1 << L_UIdoorwindw;
    /// <summary>
    /// The same set as Mask_2D without Point.
    /// </summary>
    public static int Mask_3D = 1 << L_Default | 1 << L_JieGou | 1 << L_WallLayer | 1 << L_Jiaju_wall | 1 << L_FloorLayer | 1 << L_Jiaju_floor | 1 << L_Tool | 1 << L_Closet | 1 << L_Frame | 1 << L_Board | 1 << L_Tile | 1 << L_Auxiliary | 1 << L_UIdoorwindw;
    /// <summary>
    /// Differs from Mask_3D by holding RoofLayer in place of FloorLayer and by adding Jiaju_roof.
    /// </summary>
    public static int Mask_3DHaveRoof = 1 << L_Default | 1 << L_JieGou | 1 << L_WallLayer | 1 << L_Jiaju_wall | 1 << L_RoofLayer | 1 << L_Jiaju_floor | 1 << L_Tool | 1 << L_Closet | 1 << L_Frame | 1 << L_Board | 1 << L_Tile | 1 << L_Auxiliary | 1 << L_Jiaju_roof | 1 << L_UIdoorwindw;
    /// <summary>
    /// Mask_3D plus Jiaju_roof, with no RoofLayer.
    /// </summary>
    public static int Mask_3DNoRoof = 1 << L_Default | 1 << L_JieGou | 1 << L_WallLayer | 1 << L_Jiaju_wall | 1 << L_FloorLayer | 1 << L_Jiaju_floor | 1 << L_Tool | 1 << L_Closet | 1 << L_Frame | 1 << L_Board | 1 << L_Tile | 1 << L_Auxiliary | 1 << L_Jiaju_roof | 1 << L_UIdoorwindw;
    /// <summary>
    /// Leaves out Point, Map, Tihuan_material, EditRegion, tuzhi, Ignore Raycast and the two light
    /// layers, so it does not cover every layer.
    /// </summary>
    public static int Mask_All = 1 << L_Default | 1 << L_JieGou | 1 << L_WallLayer | 1 << L_RoofLayer | 1 << L_FloorLayer | 1 << L_Jiaju_floor | 1 << L_Jiaju_roof | 1 << L_Jiaju_wall | 1 << L_Tool | 1 << L_Closet | 1 << L_Frame | 1 << L_Board | 1 << L_Tile | 1 << L_Auxiliary | 1 << L_UIdoorwindw;
    /// <summary>
    /// Mask_3D without Jiaju_floor and Jiaju_wall.
    /// </summary>
    public static int Mask_CAD = 1 << L_Default | 1 << L_JieGou | 1 << L_WallLayer | 1 << L_FloorLayer | 1 << L_Tool | 1 << L_Closet | 1 << L_Frame | 1 << L_Board | 1 << L_Tile | 1 << L_Auxiliary | 1 << L_UIdoorwindw;
    public static int Mask_Rotate = 1 << L_FloorLayer | 1 << L_Tool | 1 << L_WallLayer;
    /// <summary>
    /// Keeps roof, roof furniture and wall furniture, but has no FloorLayer or Jiaju_floor.
    /// </summary>
    public static int Mask_Bottom = 1 << L_Default | 1 << L_JieGou | 1 << L_WallLayer | 1 << L_RoofLayer | 1 << L_Jiaju_roof | 1 << L_Jiaju_wall | 1 << L_Tool | 1 << L_Closet | 1 << L_Frame | 1 << L_Board | 1 << L_Tile | 1 << L_Auxiliary | 1 << L_UIdoorwindw;
    public static int Mask_Null = 1 << 30;
    public static int Mask_TiHuan = 1 << L_Tihuan_material;
    public static int Mask_Capture = 1 << L_Default | 1 << L_WallLayer | 1 << L_FloorLayer | 1 << L_JieGou | 1 << L_UIdoorwindw;
    public static int Mask_FZX = 1 << L_WallLayer | 1 << L_Jiaju_floor | 1 << L_Jiaju_wall;
    public static int Mask_Furniture = 1 << L_Jiaju_floor | 1 << L_Jiaju_roof | 1 << L_Jiaju_wall;
    public static int Mask_CaptureTuzhi = 1 << L_Default | 1 << L_WallLayer | 1 << L_FloorLayer | 1 << L_JieGou | 1 << L_Jiaju_floor | 1 << L_Jiaju_roof | 1 << L_Jiaju_wall | 1 << L_UIdoorwindw;

    public static bool Contain(int mask, int layer)
    {
        // Tests the single bit for layer. Example: mask 256 with layer 8 gives 256 & 256 == 256,
        // so true; with layer 9 it gives 0, which is not 512, so false.
        return ((1 << layer) & mask) == 1 << layer;
    }
    /// <summary>
    /// Declared after Contain but still below L_Map in the text, so its initialiser reads the
    /// resolved index.
    /// </summary>
    public static int Mask_Map = 1 << L_Map;
}

/*
 * Holds the editor-wide mode state and the shared enumerations. The static fields at the top are
 * mutable globals with initial values, for example the LOGIN engine state, the General main state
 * and the 2D view; any code can read or overwrite them. The nested enums name panels, views,
 * layers, paving patterns and undo kinds. Several enums set explicit numbers with gaps, so
 * wherever they are cast or stored the integers matter as well as the names. CommInter sends
 * PanelName values to UIManager as their ToString() names, so the spelling of each member is the
 * window key.
 */
using LitJson;
using UnityEngine;


public class EnumList
{
    #region 枚举
    //当前引擎类型
    public static EngineType m_EngineState = EngineType.LOGIN;
    //瓷砖获取风格类型
    public static OnGoodsClass onGoodsClss = OnGoodsClass.getPipai;
    //商品列表左侧页签类型
    public static PanelType mPanelType = PanelType.none;

    /// <summary>
    /// Holds display fields for a goods tip, built from a JSON object.
    /// </summary>
    public class TipsData
    {
        /// <summary>
        /// Stays null when the constructor receives null, while the string fields below start as
        /// "".
        /// </summary>
        public string m_img;
        public string m_id = "";
        public string m_name = "";
        public string m_business = "";
        public string m_size = "";
        public string m_price = "";
        /// <summary>
        /// Reads only the "id", "name", "size" and "img" keys, with no ContainsKey check;
        /// m_business and m_price keep "". A null argument leaves every default in place.
        /// </summary>
        public TipsData(JsonData m_jsonData)
        {
            if (m_jsonData != null)
            {
                m_id = m_jsonData["id"].ToString();
                m_name = m_jsonData["name"].ToString();
                m_size = m_jsonData["size"].ToString();
                m_img = m_jsonData["img"].ToString();
            }
        }
    }
    /// <summary>
    /// Has no initializer, so it starts as the zero member, huxing.
    /// </summary>
    public static CommIngType m_commType;
    #region 混合一个类型当前处于哪一个状态
    /// <summary>
    /// 当前场景中的游戏运行状态
    /// </summary>
    public static MainState m_mainState = MainState.General;
    #endregion

    /// <summary>
    /// 打开商品属性的按钮类型
    /// </summary>
    public static BtnStatus mBtnStatus = BtnStatus.none;

    /// <summary>
    /// Mode flags with their initial values; they are plain static fields, so their values persist
    /// until some code assigns them.
    /// </summary>
    public static Model_m model_M = Model_m.NO;
    public static BranBtnLoadMode _branBtnLoadMode = BranBtnLoadMode.Brand;
    public static ViewType viewMode = ViewType.TwoD;
    public static Shannumber m_Shannumber = Shannumber.two;
    /// <summary>
    /// 硬游标的移动位置屏幕区域
    /// </summary>
    public static IsXian OnIsXian = IsXian.none;
    public static PayProjec payProject = PayProjec.NONE;
    //变色判断
    public static IsCameraColor m_IsCameraColor = IsCameraColor.none;
    public static TiHuanMaterial tihuan = TiHuanMaterial.NO;
    public static RenderLightMode _renderLightMode = RenderLightMode.Day_6500K;

    /// <summary>
    /// Starts at M800_450, the first IsJiSuSize member.
    /// </summary>
    public static IsJiSuSize mIsJiSuSize = IsJiSuSize.M800_450;
    public static AlignmentType m_IsAlignment = AlignmentType.LeftUp;
    public static IsDel m_isDel = IsDel.huxing_jiegou;
    /// <summary>
    /// 当前定制板式类型
    /// </summary>
    public static DIYType diyType = DIYType.closet;
    public static YiGuiView yiGuiView = YiGuiView.SanD;
    public static bool isCZTH = false;
    #endregion
    public enum PanelType
    {
        none = 0,
        linmoTu = 1,
        CAD = 2,
    }

    /// <summary>
    /// Numbered in bands: 0–5 for library tabs, 50–61 for the yz_ and cell_ material categories,
    /// then 200 and 201. brandHall has no explicit value and follows the 3 of CombinatorialLibrary,
    /// giving 4, which is why it does not clash with myRecord = 5.
    /// </summary>
    public enum CommIngType
    {
        huxing = 0,
        yangbanjian = 1,
        modelLibrary = 2,
        CombinatorialLibrary = 3,
        /// <summary>
        /// Inserting a member before this one would shift brandHall's implicit 4 and could collide
        /// with myRecord's 5.
        /// </summary>
        brandHall,
        myRecord = 5,

        yz_programme = 50,       //程序化贴图
        yz_ceramicTile = 51,     //瓷砖选择类别
        yz_Carpet = 52,          //地毯选择类别
        yz_Floor = 53,           //地板选择类别
        yz_wallpaper = 54,       //墙纸选择类型
        yz_WallCloth = 55,       //墙布选择类型
        cell_tuliao = 56,        //所有涂料界面
        cell_youqi = 57,         //所有油漆界面1
        yz_DecoratingLine = 58,  //所有角线类型
        yz_KickingLine = 59,     //所有踢脚线类型
        yz_grindingKnife = 60,   //所有波导线
        yz_Bodaxian = 61,        //所有波导线

        hy_Lamps = 200,          //所有射灯类型
        none = 201,

    }

    /// <summary>
    /// 当前场景中的运行状态
    /// </summary>
    public enum MainState
    {
        General = 0,
        YingZhuang = 5,
        Ceiling = 10,
        YiGui = 15,
        ChuGui = 20,
        VR = 25,
        Rending = 30,
        ReplacementModel = 40,
        HyModule = 50,
        none = 51,
    }

    public enum BranBtnLoadMode
    {
        Brand,
        Goods,
        search
    }


    /// <summary>
    /// 点击模式时的判定枚举
    /// </summary>
    public enum ClickModeType
    {
        None,
        ShuiMoDao,
        JieGou,
        DiaoDing

    }
    public enum LMClickType
    {
        None,
        ProgramTex,
        KickingLine,
        DecoratingLine,
        cell_DecoratingLine,
        dingjiaoxian,
        Bodaxian,
        GrindingKnife,
        DiaoDing
    }


    /// <summary>
    /// 屏幕点击次数的枚举
    /// </summary>
    public enum ClickTimes
    {
        zero,
        once,
        twice
    }

    public enum Axis
    {
        X,
        Y,
        Z,
        XY
    }

    /// <summary>
    /// 材质替换类型
    /// </summary>
    public enum YZ_type
    {
        ProgramTex = 0,             //程序化贴图
        Tile = 5,                   //瓷砖
        KickingLine = 10,           //踢脚线
        Bodaxian_WuJiao = 15,       //波导线（无角）
        Bodaxian_YouJiao = 16,      //波导线（右角）
        DecoratingLine = 20,        //装饰线 || 腰线
        DingJiaoXian = 25           //顶角线
    }
    /// <summary>
    /// Values run 0 to 4 one by one, so each member is a single choice to test by equality.
    /// </summary>
    public enum CustomVariables_mask
    {
        None = 0,
        W = 1,
        D = 2,
        H = 3,
        CZ = 4
    }

    public enum DrawType
    {
        None,
        Rect,
        Free,
        Circle

    }

    public enum DatumPoint
    {
        UpLeftForward,
        UpRightForward,
        UpLeftBack,
        UpRightBack,
        DownLeftForward,
        DownRihtForward,
        DownLeftBack,
        DownRightBack,
        None
    }
    public enum HitPoint
    {
        RightForward,
        LeftForward,
        RightBack,
        LeftBack,
        None
    }

    /// <summary>
    /// 方向
    /// </summary>
    public enum IsDirection
    {
        Top,
        Bottom,
        Left,
        Right,
        forward,
        after
    }
    /// <summary>
    /// 硬游标屏幕位置
    /// </summary>
    public enum IsXian
    {
        none,
        jiaoxian,
        dingxian,
        waterTank,
        cookingBench,
        TaiMian,
        YiMen,
        JunFen
    }

    public enum IsDel
    {
        none,
        huxing_jiegou,
        yingzhuan_del,
        yg_shengcheng
    }
    public enum IsWall
    {
        commWall,
        bearingWall,
        lowWall
    }

    /// <summary>
    /// CleanScenes resets to TwoD, and XuanRanPanel.InitialRender switches to Free before it sets
    /// up rooms.
    /// </summary>
    public enum ViewType
    {
        TwoD,
        Top,
        ThreeD,
        /// <summary>
        /// 漫游
        /// </summary>
        Free
    }

    public enum OutInWallDev
    {
        None,
        OutDev,
        InDev,
    }

    public enum OnGoodsClass
    {
        none,
        getPipai,
        getColor,
        getRoomStyle,
        getRoomType,
        getCity,
        getChoiceEstate,
        getSearch
    }
    public enum GetRegion
    {
        none,
        province,
        city,
        area
    }
    public enum OnDataInterface
    {
        none,
        ProvinceData,
        CityData,
        AreaData
    }
    public enum EngineType
    {
        LOGIN,
        REGISTER,
        Main
    }
    public enum Shannumber
    {
        two,
        three,
        four,
        five,
        six
    }
    public enum Model_m
    {
        YES,
        NO
    }
    public enum TiHuanMaterial
    {
        YES,
        NO
    }
    public enum BtnStatus
    {
        none,
        normal,
        enter,
        exit,
        disable,
    }
    /// <summary>
    /// CommInter converts members with ToString() to name windows in UIManager, so renaming a
    /// member changes which window is opened or closed. Only the member names are used there, not
    /// their numbers.
    /// </summary>
    public enum PanelName
    {
        none,
        UIMain,//枚举下方
        UIWaitFor,//枚举下方
        UIMenu,
        UIProperty,
        /// <summary>
        /// CleanScenes closes this wall panel with m_ison set to true.
        /// </summary>
        UIEditorWall,
        UISave,
        UIDel,
        UILogin,//枚举下方
        UISearchBuild,
        UIApartmentGrid,
        UISearchUnit,
        UICommonTips,
        UIRecharge,
        UICeiling,
        UIHydroelectricModule,
        UICommEditor,
        UIWelcomePanel,//枚举下方(有单例类在）
        UITihuanMaterial,
        UIAttrParts,
        UIRender,
        /// <summary>
        /// ReCleanFurniture closes this panel and UIHoleAtt whenever furniture is cleared.
        /// </summary>
        UIProduct,
        UIComm,
        UIDoorAttr,
        UICommMaterial,
        UIStyleMaterial,
        UILlighting,
        UITaiMian,
        UIDingXian,
        UIWaterTank,
        UISureAndCancle,
        UIFloorSetting,
        UIFloor,
        UIFeedback,
        UIFrontPlane,
        UIRegionalSetting,
        UIAttrWallpaper,
        UILineSection,
        UICommonAttribute,
        UIRoomPanel,
        UIWall,
        UIStyleType,
        UICommTips,
        UICommSliderPanel,
        CommOneTips,
        UIHardFitting,
        UIProgramme,
        UILMTBtnPanel,
        UIWallAttr,
        UITuZhi,
        UITitle,
        UIProgress,
        UISliderPanel,
        UIYiGUI,
        UIYiMen,
        UILightSetting,
        UICustomLightSource,
        UIHoleAtt,
        UISunSetting,
        UITools,
        /// <summary>
        /// XuanRanPanel's album button opens this panel as a TopUI window.
        /// </summary>
        UIRenderAlbum,//枚举下方
        UIFloorMatInfoSetting,//枚举下方
        UIStateConfirm,       //开始走动的界面和关闭走动的界面
        UILoginConfirm,       //登录界面提示 - 在场景中新登录账号
        UINull,               //作为camera层级调整物体的层级
        UIHistory,            //发帖记录界面
        UIRenderAlbumContent,  //页面内嵌跳出的资源详情界面
        UICalPlanDrawing,     //算量出图面板
        UILoftMaterial,       //阁楼的材质选择
        UILoftStyle,          //阁楼的造型选择
        UIJunFen              //均分
    }
    public enum DIYType
    {
        closet,         //花式衣帽柜
        originalBoard,  //花式原板
        newBoard,       //花式新建板
        door,           //花式门
        drawer,         //花式抽屉
    }
    /// <summary>
    /// 场景模式下的视图触发类型
    /// </summary>
    public enum YiGuiView
    {
        none,
        SanD,
        Top,
        Front
    }
    public enum PointState
    {
        none,
        IsGround,
        IsWall
    }
    /// <summary>
    /// The values 1, 2, 4, 5 and 7 match UnityEngine.GL's LINES, LINE_STRIP, TRIANGLES,
    /// TRIANGLE_STRIP and QUADS constants, so a cast value lines up with the GL mode of the same
    /// name.
    /// </summary>
    public enum GLType
    {
        LINES = 1,
        /// <summary>
        /// 无法启用闭合--断点存在） 并且不能设置顺序
        /// </summary>
        LINE_STRIP = 2,
        TRIANGLES = 4,
        TRIANGLES_STRIP = 5,
        QUADS = 7
    }

    public enum PayProjec
    {
        NONE,
        YiGui,
        YingZhuang,
        ChuGui,
        MVR
    }

    //场景渲染前设置，渲染光源类型
    public enum RenderLightMode
    {
        Day_6500K,
        Day_5500K,
        Day_4000K,
        Night_6500K,
        Night_4000K,
        custom
    }
    public enum RenderType
    {
        Normal,
        Top,
        VR
    }
    public enum TemplateRoomType
    {
        none,
        sort,
        WholeType,
        roomType,
        roomStyle
    }
    /// <summary>
    /// CleanScenes closes the struct_zhuzi attribute when the scene is reset.
    /// </summary>
    public enum AttrNameType
    {
        none,
        wallpaper,
        struct_zhuzi,
        struct_hengliang,
        struct_ditai

    }

    public enum IsJiSuSize
    {
        M800_450,
        M1920_1080,
        M2560_1440,
        M3840_2140
    }

    /// <summary>
    /// Codes fall in bands: 1–6, then 101–124, 201–262 and 301–302. Implicit members count up from
    /// the last explicit one, so CuoWeiPu is 107 and SanJiaoPu_2's explicit 108 continues the run
    /// without a gap. PingXingPu223 ends the third band at 262.
    /// </summary>
    public enum ProgramMapType
    {
        none,
        ZhiPu,
        GongZiPu,
        XuanFengPu,
        LiuJiaoPu,
        SanLiuJiuPu,
        WuFengZhiPu,
        FengChePu = 101,

        DaZhuanQianXiaoZhuan = 102,
        BianZhiPu,
        SanJiaoPu,
        JianGePu,
        JiaoCuoPu,
        CuoWeiPu,

        SanJiaoPu_2 = 108,
        FengChePu_2,
        DaZhuanQianXiaoZhuan_201,
        XingGuangCuiCan,
        tizipu_shuang,
        DaZhuanQianXiaoZhuan_202,
        pxcw_2_1,
        jingzipu_2_1,
        jjxy,
        pingxingpu_1_1,

        tizipu_3,
        renzipin_2,
        renzipin_4,
        hsp_1,
        spgzp_1,

        spgzp_2,
        XingXinZhan_YuanJiaoZhuan,
        /// <summary>
        /// Restarts numbering at 201; every member up to PingXingPu223 takes the next integer, so
        /// inserting one here renumbers all that follow.
        /// </summary>
        DaZhuanQianXiaoZhuan_301 = 201,
        DaZhuanQianXiaoZhuan_302,
        DaZhuanQianXiaoZhuan_303,
        DaZhuanQianXiaoZhuan_304,
        LiTiPu,

        PingXingPu3511,
        yugupin,
        fengchepu_3_1,
        fengchepu_3_2,
        jinzipu,

        tizipu_2,
        jjxy_2,
        renzipin_3,
        hsp_2,
        pingxingpu_7_1,

        jjxy_3,
        renzipin_1,
        hsp_3,
        fengchepu_8,
        hsp_4,

        DaZhuanQianXiaoSanJiaoZhuan,
        fengchepu_3,
        fengchepu_4,
        fengchepu_7,
        FengChePuQianXiaoZhuan304,
        JiaoCuoPu211,

        JiaoCuoPu222,
        JiaoCuoPu242,
        JiaoCuoPu281,
        JiaoCuoPu282,
        JiaoCuoPu3222,

        jjxy_4,
        XingGuangCuiCan_2,
        MoFang211,
        MoFang241,
        MoFang246,

        MoFang253,
        MoFang3111,
        MoFang3184,
        MoFang3221,
        MoFang3411,

        MoFang38122,
        MoFang3984,
        MoFang41111,
        MoFang_JuXing_1,
        MoFang_JuXing_2,

        PingXingPu221,
        PingXingPu41111,
        SanJiaoXingPuFa3,
        SanJiaoXingQianXiaoZhuan3122,
        SanJiaoXingQianXiaoZhuan3221,

        SanJiaoXingQianXiaoZhuan3442,
        SanWeiYiTi,
        SanWeiYiTi_2,
        TiZiPu4,
        TiZiPu5,

        TiZiPu6,
        TiZiPu7,
        TiZiPu8,
        TiZiPu9,
        TiZiPu10,

        PingXingPu223,
        /// <summary>
        /// Resets the count to 301, so YouJiaoZhuan is 302.
        /// </summary>
        BoDao_WuJiaoZhuan = 301,
        YouJiaoZhuan
    }

    public enum CameraState
    {
        Top,
        Mid,
        Bottom
    }

    /// <summary>
    /// 三角侧铺走向枚举
    /// </summary>
    public enum EdgeDir
    {
        Up,
        Down,
        Right,
        Left,
        Tilted
    }

    public enum EdgeType
    {
        normal,
        outLine,
        bodaLine,
        yaoLine
    }

    /// <summary>
    /// 渲染材质球 底色类型
    /// </summary>
    public enum IsCameraColor
    {
        none,
        normal,
        tihuan
    }


    public enum AttributeModelType
    {
        Model,
        DW,
    }

    public enum AxisPlane
    {
        XY,
        XZ,
        YZ,
    }

    /// <summary>
    /// 游标型铺法种类
    /// </summary>
    public enum PavingMethodType
    {
        none,
        freeMethod
    }
    /// <summary>
    /// 属性编辑方式
    /// </summary>
    public enum AttributeEditType
    {
        //滑块
        AttributeEditType_Slider = 0,
        //输入框
        AttributeEditType_InputEdit = 1
    }

    public enum CursorStyle
    {
        None,
        Wait,
        Drag,
        Draw,
        DrawMini,
        Ruler,
        Brush,
        Straw,
        Extrude,
        Offset
    }

    #region 场景编辑器参数区域
    /// <summary>
    /// 场景编辑器修改属性类型
    /// </summary>
    public enum EditorAttrType
    {
        Hegiht,
        Width,
        Depth,
        PoX,
        PoY,
        PoZ,
        RoX,
        RoY,
        RoZ,
    }
    #endregion
    /// <summary>
    /// Values 0–5 are Unity's built-in layer indices, and 8–14 are set explicitly. The rest count
    /// on implicitly: Auxiliary 15, Tool 16, Closet 17, Frame 18, Board 19, JiaoXian 20, JieGou 21,
    /// Point 22. Unity allows layer indices 0 to 31.
    /// </summary>
    public enum Layer
    {
        Default = 0,
        TransparentFX = 1,
        IgnoreRaycast = 2,
        Water = 4,
        UI = 5,
        WallLayer = 8,
        FloorLayer = 9,
        RoofLayer = 10,
        Jiaju_wall = 11,
        Jiaju_floor = 12,
        Jiaju_roof = 13,
        Tihuan_material = 14,
        /// <summary>
        /// Adding a member above this line shifts every implicit layer index below it.
        /// </summary>
        Auxiliary,
        Tool,
        Closet,

        Frame,
        Board,
        JiaoXian,
        JieGou,
        Point,//辅助点  字段名为Point
    }

    /// <summary>
    /// 判断墙体的0点是在自定义的0点左侧或者右侧
    /// </summary>
    public enum IsAlignment
    {
        none,
        left,
        right
    }
    public enum GhostPoint
    {
        None,
        Left,
        Right
    }

    /// <summary>
    /// 六个位置
    /// </summary>
    public enum AlignmentType
    {
        none,
        LeftUp,
        LeftCenter,
        LeftBottom,
        CenterUp,
        CenterCenter,
        CenterBottom,
        RightUp,
        RightCenter,
        RightBottom
    }
    /// <summary>
    /// 场景设计需要自动顶墙的物体的层级枚举类型
    /// </summary>
    public enum AutoAdaptAxis
    {
        x_Axis,
        y_Axis,
        z_Axis,
        xy_Axis,
        xz_Axis,
        yz_Axis,
        xyz_Axis,
        None,
    }
    /// <summary>
    /// RedeleteAllFuniture tags its bundled undo step with FunitureRedoUndo_AllDelete.
    /// </summary>
    public enum FunitureRedoUndo
    {
        FunitureRedoUndo_Delete,
        FunitureRedoUndo_Add,
        FunitureRedoUndo_Move,
        FunitureRedoUndo_Rotate,
        FunitureRedoUndo_UpDown,
        FunitureRedoUndo_Scale,
        FunitureRedoUndo_MoveOrRotate,
        FunitureRedoUndo_Move_Roof,
        FunitureRedoUndo_MoveOrRotate_Roof,
        FunitureRedoUndo_Move_Wall,
        FunitureRedoUndo_TihuanModel,
        FunitureRedoUndo_CombinaryDelete,
        FunitureRedoUndo_CombinaryAdd,
        FunitureRedoUndo_CombinaryMove,
        FunitureRedoUndo_CombinaryRotate,
        FunitureRedoUndo_CombinaryUpDown,
        FunitureRedoUndo_CombinaryMoveOrRotate,
        FunitureRedoUndo_AddGroup,
        FunitureRedoUndo_RemoveGroup,
        FunitureRedoUndo_AllDelete,
    }
    //场景模式下，窗口记录的类型
    public enum YiGuiCXHFType
    {
        YiGuiRedoUndo_Delete,
        YiGuiRedoUndo_Add,
        YiGuiRedoUndo_Move,
        YiGuiRedoUndo_Rotate
    }

}

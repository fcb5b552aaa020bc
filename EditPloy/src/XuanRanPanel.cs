/*
 * Drives a sliding render panel whose buttons show the render plane, start a render, return, or
 * open the album. Awake keeps the first instance; Start wires the listeners and stores the
 * RectTransform in a static field that MoveInitEnter and Exit tween, so those static methods
 * depend on Start having run. Every render path goes through InitialRender, which refuses while a
 * render is running or when no rooms exist, then switches to free view and passes the regions to
 * RenderManager. isCreateRenderingPanel marks that a render request is in progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class XuanRanPanel : MonoBehaviour
{
    public static XuanRanPanel Instance;
    public Button showRendPlanBut;     // 显示渲染平面的按钮
    public Button startRendBut;        // 开始渲染的按钮
    public Button returnBut;           // 返回按钮
    public Button xiangCeBut;          // 相册按钮
    private static RectTransform rectTransform;
    public static bool isCreateRenderingPanel;
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void Start()
    {
        showRendPlanBut.onClick.AddListener(() => Enter());
        startRendBut.onClick.AddListener(OnRendClicked);
        // The return button is looked up by the child name "returnBtn", not through the returnBut
        // field, so that child must keep this name.
        transform.Find("returnBtn").GetComponent<Button>().onClick.AddListener(Exit);
        rectTransform = GetComponent<RectTransform>();
        xiangCeBut.onClick.AddListener(() => {
            CommInter.OnOpenTopPanel(EnumList.PanelName.UIRenderAlbum, UIManager.UITrasType.TopUI);
        });
    }

    // 开始渲染按钮触发的方法
    private void OnRendClicked()
    {
        SelecteUtil.UnSelecteAll();
        isCreateRenderingPanel = true;
        // && binds before ||, so the tip appears when the scene is unsaved outside test mode, or
        // whenever HasCleaned is true. For example, Saved true with HasCleaned true still blocks
        // rendering.
        if (!script.loginRegister.LoginSucces.Saved && !RenderSet.testModel || MainFrame.HasCleaned)
        {
            //未保存场景
            CommInter.OnOpenWindow(EnumList.PanelName.UICommonTips, new UICommonTipData("保存场景", "未保存场景无法渲染", "请保存场景再进行渲染",
                TipsType.sureAndCancel, () =>
                {
                    isCreateRenderingPanel = false;
                }, () =>
                {
                    // On the save path the flag stays set; SureButtonReplaceFunc clears it after a
                    // successful InitialRender.
                    CommonUtils.UISave();
                }, null,
                () =>
                {
                    isCreateRenderingPanel = false;
                }));
        }
        else
            if (InitialRender())
            {
                RenderSet.CreateRenderPlane();
                isCreateRenderingPanel = false;
                Singleton<DWManager>.Instance.UI_Visible(true);
            }
        // Exit runs on every path, including when the tip is shown or InitialRender fails.
        Exit();
    }

    /// <summary>
    /// Unlike OnRendClicked, this slides the panel out only when the render plane was actually
    /// created.
    /// </summary>
    public void SureButtonReplaceFunc()
    {
        //保存成功后自动创建渲染面板
        if (InitialRender())
        {
            RenderSet.CreateRenderPlane();
            isCreateRenderingPanel = false;
            Singleton<DWManager>.Instance.UI_Visible(true);
            Exit();
        }
    }

    public void Enter()
    {
        //显示渲染平面
        if (InitialRender())
        {
            Singleton<RendedTexturesList>.Instance.ReadServerTextures();
            MoveInitEnter();
        }
    }

    //渲染前初始化环境，先产生可视化墙体
    public static bool InitialRender()
    {
        // A render already in progress blocks a new setup, so each caller sees false and does
        // nothing.
        if (Singleton<RenderManager>.Instance.isRendeding)
            return false;
        if (DrawHouseUnit.Instance.regions.Count == 0)
        {
            CommonUtils.SetHouseTips();
            return false;
        }
        ViewState.OnViewState(EnumList.ViewType.Free);
        // Regions are checked again after the view switch, and false is returned if none remain.
        if (DrawHouseUnit.Instance.regions.Count == 0) return false;
        Singleton<RenderManager>.Instance.InitialRooms(DrawHouseUnit.Instance.regions);
        return true;
    }

    public static void MoveInitEnter()
    {
        // Entry tweens by -115 and Exit by +115, both over 0.5, so the two offsets must stay
        // mirrored to return the panel to its starting place.
        UITween.InitEnter(rectTransform, -115f, 0.5f);
    }

    public static void Exit()
    {
        UITween.InitExit(rectTransform, 115f, 0.5f);
    }
}

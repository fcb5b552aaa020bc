using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AnalyticGeometry2D;
using LitJson;
using script.loginRegister;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// Save, sign-out, house, structures, render marker, input, formulas and helpers.
public class SaveAndSceneTests : AppTest, IDisposable
{
    /// <summary>
    /// The local save file. The save test compares its text with the content the back end stored,
    /// and pointing Application.dataPath at an empty folder makes the file absent.
    /// </summary>
    static string SaveFile => Path.Combine(Application.dataPath, "save_forNow.json");
    /// <summary>
    /// Restore actions queued by tests that change static state; Dispose runs them in order.
    /// </summary>
    readonly List<Action> undo = new List<Action>();

    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one. The random
    /// token keeps one test's plan and logout records apart from another's.
    /// </summary>
    public SaveAndSceneTests()
    {
        LoginSucces.tokens = "t-" + Guid.NewGuid().ToString("N");
        LoginSucces.OrderID = "";
        PlaneUIMgr.BaseInfo = new PlaneUIMgr.PlaneBaseInfo();
        CommonUtils.CADtex = null;
        XuanRanPanel.isCreateRenderingPanel = false;
        RenderSet.renderPlane = RenderSet.camMarker = null;
        RenderSet.renderTopCam = null;
        DrawHouseUnit.Instance.Clear();
        MBaseEvent.Instane.BoundList.Clear();
        Frames(1);
    }

    public void Dispose()
    {
        // Runs after every test, so InputEvt handlers added by reflection and the late-update hook
        // never leak into later tests.
        undo.ForEach(a => a());
    }

    /// <summary>
    /// Null when no UICommonTips object is in the scene; otherwise the first text of the tip last
    /// shown.
    /// </summary>
    static string Tip() => GameObject.Find("UICommonTips")?.GetComponent<UICommonTips>().tipData.text1;

    // The call returns before the back end answers; the save ends over later frames.
    static void Save(bool edit)
    {
        bool done = false;
        // Cleared first, so the check right after starting proves nothing was saved synchronously.
        LoginSucces.Saved = false;
        // Then appends the flag setter after the save coroutine, so done means the whole save ran,
        // whether it succeeded or failed.
        SystemEvt.StartCoroutineAction(Then(BriefSaveData.Instance.UpToService(edit, "0"), () => done = true));
        Assert.False(LoginSucces.Saved);
        Assert.True(Wait(() => done));
    }

    /// <summary>
    /// Reads the plan record kept by the local back end and returns its data member.
    /// </summary>
    static JsonData Plan(string id) => JsonMapper.ToObject(AppFixture.Get("http://127.0.0.1:5080/records/plans/" + id))["data"];

    /// <summary>
    /// Builds a room label in the shape HouseMng expects: a root with a Text child named name and
    /// an empty child named area. The room tests switch these children on and off by name.
    /// </summary>
    static GameObject Label(string name)
    {
        var ui = new GameObject("room");
        var label = new GameObject("name");
        label.AddComponent<Text>().text = name;
        label.transform.SetParent(ui.transform);
        new GameObject("area").transform.SetParent(ui.transform);
        return ui;
    }

    /// <summary>
    /// A 4×3 rectangle with corners (0, 0) and (4, 3), enough for the render setup to find a room;
    /// its middle is (2, 1.5).
    /// </summary>
    static void AddRoom() => DrawHouseUnit.Instance.regions.Add(new List<Point> { new Point(0, 0), new Point(4, 0), new Point(4, 3), new Point(0, 3) });

    /// <summary>
    /// A first save with an empty OrderID creates a plan and stores the id the back end assigns.
    /// </summary>
    [Fact]
    public void NewPlanSaveDeliversTheFormAndTakesTheId()
    {
        PlaneUIMgr.BaseInfo = new PlaneUIMgr.PlaneBaseInfo { UserName = "li", telphone = "138", fengge = "modern", houseType = "3室" };
        CommonUtils.CADtex = new Texture2D(2, 2);
        new GameObject("m") { tag = "model" }.AddComponent<ModelInfo>().info.json = JsonMapper.ToObject("{\"guid\":\"EPG0000001001\"}");
        HouseMng.roomsInfos[new Point(0, 1)] = new HouseMng.RoomInfo(Label("卧室"), new Point(1, 1), "卧室");
        Save(false);

        Assert.NotEqual("", LoginSucces.OrderID);
        Assert.Equal("保存成功", Tip());
        JsonData p = Plan(LoginSucces.OrderID);
        Assert.Equal(LoginSucces.tokens, p["token"].ToString());
        // The record's content is an address for the uploaded save file, and the text fetched from
        // it must exactly match the local copy.
        Assert.Equal(File.ReadAllText(SaveFile), AppFixture.Get(p["content"].ToString()));
        // Form fields map onto record keys. The unset comment goes out empty, the unset plan name
        // becomes the stated default, and model_ids lists the guid of every object tagged model.
        Assert.Equal(new[] { "li", "138", "", "未命名方案", "0", "modern", "3室", "[\"EPG0000001001\"]" },
            new[] { "user", "phone", "comment", "name", "type", "style", "zone", "model_ids" }.Select(k => p[k].ToString()));
        // The preview image is sent as Base64 PNG, whose encoding starts with these letters.
        Assert.StartsWith("iVBOR", p["img"].ToString());
        JsonData room = JsonMapper.ToObject(p["room"].ToString())[0];
        // hi and ri come from the roomsInfos key (0, 1), not from the Point (1, 1) passed to
        // RoomInfo.
        Assert.Equal("0 1 卧室", room["hi"] + " " + room["ri"] + " " + room["name"]);
    }

    /// <summary>
    /// Editing with a known id updates that plan in place.
    /// </summary>
    [Fact]
    public void EditKeepsTheIdAndFailuresChangeNothing()
    {
        PlaneUIMgr.BaseInfo.planeName = "A";
        Save(false);
        string id = LoginSucces.OrderID;
        PlaneUIMgr.BaseInfo.planeName = "B";
        Save(true);
        Assert.Equal(id, LoginSucces.OrderID);
        Assert.Equal("修改成功", Tip());
        Assert.Equal("B", Plan(id)["name"].ToString());

        // 404 for an unknown plan, an unreachable back end: 保存失败; no save file: no tip. No id, no plan, no render plane.
        AddRoom();
        // A room and a requested render panel are set up so the later checks show that the failed
        // paths never go on to build the render plane.
        XuanRanPanel.isCreateRenderingPanel = true;
        // Record count before the failures; none of them may add a plan.
        int plans = AppFixture.Records("plans").Count;
        LoginSucces.OrderID = "no-such-plan";
        Save(true);
        // A 404 on edit leaves the id as it was.
        Assert.Equal("no-such-plan", LoginSucces.OrderID);
        Assert.Equal("保存失败", Tip());
        LoginSucces.OrderID = "";
        string service = IUrl._instance.service;
        // Port 1 has no listener, so the request cannot connect.
        IUrl._instance.service = "http://127.0.0.1:1/api/service";
        // Hides the previous tip so a stale failure text cannot pass the next check.
        CommonUtils.SetTips(false, "");
        Frames(1);
        // The finally block restores the service address even if Save's own asserts fail, so later
        // tests do not hit the dead port.
        try { Save(false); } finally { IUrl._instance.service = service; }
        Assert.Equal("保存失败", Tip());
        CommonUtils.SetTips(false, "");
        Frames(1);
        // A fresh folder that is never created, so no save file exists.
        Application.dataPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        // Started without Save's wait for completion; two frames pass before the checks.
        SystemEvt.StartCoroutineAction(BriefSaveData.Instance.UpToService(false, "0"));
        Frames(2);
        Assert.Equal("", LoginSucces.OrderID);
        Assert.Null(Tip());
        Assert.Null(RenderSet.renderPlane);
        Assert.Equal(plans, AppFixture.Records("plans").Count);
    }

    /// <summary>
    /// Runs the sample host as a separate process and feeds it commands on standard input. It then
    /// checks that the back end received a logout carrying the token passed on the command line.
    /// </summary>
    [Fact]
    public void QuitSignsOutWithTheTokenBeforeExit()
    {
        string token = "quit-" + Guid.NewGuid().ToString("N");
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example.exe");
        var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + token) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
        using (var p = Process.Start(psi))
        {
            p.StandardInput.WriteLine("frames 2");
            p.StandardInput.WriteLine("quit");
            // A sixty-second limit makes a hung exit fail the test instead of blocking the run.
            Assert.True(p.WaitForExit(60000));
            Assert.Contains("bye", p.StandardOutput.ReadToEnd());
            Assert.Equal(0, p.ExitCode);
        }
        // The logout record must already exist once the process has exited, so sign-out completes
        // before exit.
        Assert.Contains(token, AppFixture.Records("logouts").ToJson());
    }

    /// <summary>
    /// Asking for a layer creates ROOT, and the layer under it, when they are missing.
    /// </summary>
    [Fact]
    public void HouseLayersAreMadeOnDemandAndAgainAfterClear()
    {
        Assert.Same(HouseMng.Root, HouseMng.Draft2D.parent);
        Assert.Same(HouseMng.Root, HouseMng.HouseFL.parent);
        HouseMng.Clear();
        // Unity destroys objects at the end of the frame, so ROOT is only gone after a frame has
        // run.
        Frames(1);
        Assert.Null(GameObject.Find("ROOT"));
        // Reading House3D after the clear builds ROOT and House3D again.
        Assert.Equal("House3D", HouseMng.House3D.name);
        Assert.NotNull(GameObject.Find("ROOT/House3D"));
    }

    /// <summary>
    /// Covers label visibility per view, roof hiding, renaming through the room panel and restoring
    /// names from saved JSON.
    /// </summary>
    [Fact]
    public void RoomLabelsRoofAndNames()
    {
        var p = new Point(0, 0);
        HouseMng.RoofVisible(true);
        var roof = new GameObject("roof");
        CreateHouse.roofObjs[p] = roof;
        HouseMng.roomsInfos[p] = new HouseMng.RoomInfo(Label("客厅"), new Point(1, 1), "客厅");
        Transform ui = HouseMng.roomsInfos[p].uiObj.transform;

        // Free view turns both label kinds off; switching to 2D view allows them again.
        ViewState.OnViewState(EnumList.ViewType.Free);
        Assert.False(HouseMng.ShowRoom || HouseMng.ShouArea);
        ViewState.OnViewState(EnumList.ViewType.TwoD);
        HouseMng.OnShowRoom(true); HouseMng.OnShowArea(true);
        // Turning both off hides each label's name and area child; turning rooms back on shows
        // only the name.
        HouseMng.OnShowRoom(false); HouseMng.OnShowArea(false);
        Assert.False(ui.Find("name").gameObject.activeSelf || ui.Find("area").gameObject.activeSelf);
        HouseMng.OnShowRoom(true);
        Assert.True(ui.Find("name").gameObject.activeSelf);

        // Hiding twice lowers the roof only once, to y −2 rather than −4; showing it puts it back
        // at 0.
        HouseMng.RoofVisible(false); HouseMng.RoofVisible(false);
        Assert.Equal(-2f, roof.transform.position.y, 3);
        HouseMng.RoofVisible(true);
        Assert.Equal(0f, roof.transform.position.y, 3);

        HouseMng.OpenRoomPanel(p);
        // A name message while the panel is open renames room p; after closing, a later message is
        // ignored.
        MessageInterface<MessageDef.OnRoomName>.Dispatch(new MessageDef.OnRoomName { arg_name = "主卧" });
        HouseMng.CloseRoomPanel();
        MessageInterface<MessageDef.OnRoomName>.Dispatch(new MessageDef.OnRoomName { arg_name = "ignored" });
        Assert.Equal("主卧", HouseMng.GetRoomName(p));
        // Saved entries are keyed by hi and ri. The (3, 3) entry has no room and is skipped
        // without error, while (0, 0) updates both the lookup and the RoomInfo.
        HouseMng.Regain(JsonMapper.ToObject("[{\"hi\":0,\"ri\":0,\"name\":\"书房\"},{\"hi\":3,\"ri\":3,\"name\":\"x\"}]"));
        Assert.Equal("书房", HouseMng.GetRoomName(p));
        Assert.Equal("书房", HouseMng.roomsInfos[p].roomName);
    }

    /// <summary>
    /// Wires a new Canvas button for a structure kind, clicks it, and returns the structure the
    /// click created, as JieGouDrag records it.
    /// </summary>
    static GameObject PressStructureButton(int kind)
    {
        var btn = new GameObject("jg" + kind);
        btn.transform.SetParent(GameObject.Find("Canvas").transform);
        CreateStruct.CreatJieGou(btn, kind);
        Host.Click("Canvas/jg" + kind);
        Frames(1);
        return JieGouDrag.lastEelecObj;
    }

    /// <summary>
    /// Kinds 0 to 3 create the four listed names, in that order, under ROOT/House3D on the
    /// structure layer. Pressing a button from Free view also switches to the orthographic 2D view.
    /// </summary>
    [Fact]
    public void StructureButtonsMakeStructuresIn2D()
    {
        ViewState.OnViewState(EnumList.ViewType.Free);
        string[] names = { "zhuzi", "hengliang", "ditai", "hole" };
        for (int i = 0; i < 4; i++)
        {
            GameObject o = PressStructureButton(i);
            Assert.Same(o, GameObject.Find("ROOT/House3D/" + names[i]));
            Assert.Equal(LyMgr.L_JieGou, o.layer);
        }
        Assert.Equal(EnumList.ViewType.TwoD, EnumList.viewMode);
        Assert.True(Camera.main.orthographic);
        // The kind 1 structure is 2 long on x, which the handle test relies on.
        Assert.Equal(2f, GameObject.Find("ROOT/House3D/hengliang").GetComponent<BoxCollider>().size.x, 3);
    }

    // Canvas x of a world x, the camera looking straight down.
    static float HandleX(float worldX) => ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint(new Vector3(worldX, 0, 0))).x;

    /// <summary>
    /// Presses, then clicks the handle so it becomes the drag target, moves the mouse to the given
    /// world x and holds for the given number of frames. It then releases and lets one more frame
    /// end the drag.
    /// </summary>
    static void Drag(string handle, float toWorldX, int frames)
    {
        Player.SetMouseButton(0, true);
        Host.Click("Canvas/" + handle);
        Player.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(toWorldX, 0, 0)));
        Frames(frames);
        Player.SetMouseButton(0, false);
        Frames(1);
    }

    [Fact]
    public void HandlesSitAtTheEndsAndResizeAlongX()
    {
        // The camera sits 20 above the origin looking straight down, so world x maps straight to
        // screen x and HandleX is exact.
        Camera.main.transform.position = new Vector3(0, 20, 0);
        Camera.main.transform.eulerAngles = new Vector3(90, 0, 0);
        ViewState.OnViewState(EnumList.ViewType.Free);
        Player.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
        GameObject beam = PressStructureButton(1);// 2 m long, centred at x 0
        // Works out the handle positions but leaves them hidden until VisibleCtr shows them.
        DragRectMgr.GetTwoBoundPos(beam);
        Assert.False(DragRectMgr.BoundList.Exists(h => h.activeSelf));
        JieGouAddHole.VisibleCtr(true);
        Assert.Equal(HandleX(-1), GameObject.Find("Canvas/Move0").transform.localPosition.x, 1);
        Assert.Equal(HandleX(1), GameObject.Find("Canvas/Move1").transform.localPosition.x, 1);

        // Dragging Move1 takes the right end from 1 to 2 while the left end stays at −1: length 3,
        // scale 3 / 2 = 1.5, centre (−1 + 2) / 2 = 0.5.
        Drag("Move1", 2f, 3);
        Assert.Equal(1.5f, beam.transform.localScale.x, 3);
        Assert.Equal(0.5f, beam.transform.position.x, 3);
        Assert.Equal(HandleX(2), GameObject.Find("Canvas/Move1").transform.localPosition.x, 1);
        Assert.Equal(HandleX(-1), GameObject.Find("Canvas/Move0").transform.localPosition.x, 1);
        // After the release no drag target is left.
        Assert.Null(ShareFunction.SetTarget(DragType.Draging));

        // Past the other end the length is negative: clamped, the beam stays where it was.
        Drag("Move0", 2.6f, 10);
        // The left end at 2.6 against the right end at 2 gives −0.6. The length is held at 0.2 × 2
        // = 0.4 around the old centre 0.5, so the handles land at 0.3 and 0.7.
        Assert.Equal(0.2f, beam.transform.localScale.x, 3);
        Assert.Equal(0.5f, beam.transform.position.x, 3);
        Assert.Equal(HandleX(0.3f), GameObject.Find("Canvas/Move0").transform.localPosition.x, 1);
        Assert.Equal(HandleX(0.7f), GameObject.Find("Canvas/Move1").transform.localPosition.x, 1);
        DragRectMgr.VisibleCtr(false);
        Assert.False(DragRectMgr.BoundList.Exists(h => h.activeSelf));
    }

    /// <summary>
    /// The marker follows the mouse on the top render camera until a click drops it. A drag then
    /// moves it by the grab offset, it stays inside the view, and a drag started away from its
    /// centre turns it.
    /// </summary>
    [Fact]
    public void RenderMarkerFollowsDropsDragsAndTurns()
    {
        AddRoom();
        Assert.True(XuanRanPanel.InitialRender());
        RenderSet.CreateRenderPlane();
        Camera cam = RenderSet.renderTopCam;
        Transform m = RenderSet.camMarker.transform;
        Action<float, float> mouse = (x, z) => Player.SetMousePosition(cam.WorldToScreenPoint(new Vector3(x, 0, z)));
        mouse(1, 2);
        Frames(1);
        // Before any click it follows the mouse at half the wall height.
        Assert.True(Vector3.Distance(new Vector3(1, DHConfig.WallHeight / 2, 2), m.position) < 1e-3f);
        Player.SetMouseButton(0, true); Frames(1); Player.SetMouseButton(0, false);
        mouse(3, 1);
        Frames(1);
        // After the click it stays placed and ignores plain mouse moves.
        Assert.Equal(1f, m.position.x, 3);

        mouse(1.1f, 2);
        // Pressed 0.1 from the marker's centre and then moved by (0.5, 0.25), the marker keeps
        // that offset and ends at (1.5, 2.25).
        Player.SetMouseButton(0, true); Frames(1);
        mouse(1.6f, 2.25f);
        Frames(3);
        Assert.Equal(new[] { 1.5f, 2.25f }, new[] { m.position.x, m.position.z }, new Close());
        mouse(50, -50);
        Frames(3);
        // A far-off mouse holds the marker within orthographicSize either side of (2, 1.5), the
        // middle of the 4×3 room.
        Assert.Equal(new[] { 2 + cam.orthographicSize, 1.5f - cam.orthographicSize }, new[] { m.position.x, m.position.z }, new Close());
        Player.SetMouseButton(0, false);
        Frames(2);

        m.position = new Vector3(2, m.position.y, 1.5f);
        mouse(2, 2.1f);
        // Pressed 0.6 in z from the centre at (2, 1.5), then dragged to (3, 1.5), due +x of the
        // marker, this gives a yaw of 90. Moving the mouse after the release leaves it there.
        Player.SetMouseButton(0, true); Frames(1);
        mouse(3, 1.5f);
        Frames(3);
        Player.SetMouseButton(0, false);
        mouse(2, 0.5f);
        Frames(3);
        Assert.Equal(90f, m.eulerAngles.y, 1);
    }

    /// <summary>
    /// Float comparer with a 0.001 tolerance for comparing sequences. The constant hash keeps
    /// values that compare equal hashing equal.
    /// </summary>
    class Close : IEqualityComparer<float>
    {
        public bool Equals(float a, float b) => Math.Abs(a - b) < 1e-3f;
        public int GetHashCode(float f) => 0;
    }

    [Fact]
    public void InputEventsFireEachFrame()
    {
        var log = new List<string>();
        foreach (var n in new[] { "LeftMouseBtnDown", "LeftMouseBtnUp", "DoubleClick", "OnMouseMove", "OnMouseDrag", "Key_Delete_Down", "Key_ESC_Down", "ReturnDown", "KeypadEnterDown" })
        {
            // Chains a logger onto each public static InputEvt action by reflection and queues its
            // removal for Dispose.
            var f = typeof(InputEvt).GetField(n);
            Action a = () => log.Add(n);
            f.SetValue(null, Delegate.Combine((Action)f.GetValue(null), a));
            undo.Add(() => f.SetValue(null, Delegate.Remove((Action)f.GetValue(null), a)));
        }
        // Resets the private first-click time so a click from an earlier test cannot pair with
        // this one as a double click.
        typeof(InputEvt).GetField("firstClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, -1f);
        Action<bool> button = b => { Player.SetMouseButton(0, b); Frames(1); };
        Action<float> move = x => { Player.SetMousePosition(new Vector3(x, 13.25f, 0)); Frames(1); };
        // Move, press, move while held, release, move: the held move logs both OnMouseMove and
        // OnMouseDrag.
        move(11.5f); button(true); move(21.5f); button(false); move(31.5f);
        button(true); button(false);// within 0.3 s of the last click
        System.Threading.Thread.Sleep(350);
        // After 350 ms, past the 0.3 s window, the same press and release gives no DoubleClick.
        button(true); button(false);
        foreach (var k in new[] { KeyCode.Delete, KeyCode.Escape, KeyCode.Return, KeyCode.KeypadEnter }) { Player.PressKey(k); Frames(1); }
        // Frames with no input change add nothing, so the log holds exactly the events of each
        // step in order.
        Assert.Equal("OnMouseMove LeftMouseBtnDown OnMouseMove OnMouseDrag LeftMouseBtnUp OnMouseMove LeftMouseBtnDown DoubleClick LeftMouseBtnUp "
            + "LeftMouseBtnDown LeftMouseBtnUp Key_Delete_Down Key_ESC_Down ReturnDown KeypadEnterDown", string.Join(" ", log));
        int late = 0;
        // The late hook runs once per frame: two frames give a count of 2.
        InputEvt.lateUpdataEve = () => late++;
        undo.Add(() => InputEvt.lateUpdataEve = null);
        Frames(2);
        Assert.Equal(2, late);
    }

    [Fact]
    public void CursorAppliedAndDroppedOverUI()
    {
        // The cursor is dropped on a frame where the pointer is over UI. It comes back, with its
        // hotspot (3, 4), once the pointer leaves.
        CursorCtr.Apply(EnumList.CursorStyle.Draw, 3, 4);
        Assert.Equal("m_draw", Cursor.current.name);
        Player.PointerOverUI = true;
        Player.SetMousePosition(new Vector3(40, 10, 0)); Frames(1);
        Assert.Null(Cursor.current);
        Player.PointerOverUI = false;
        Player.SetMousePosition(new Vector3(50, 10, 0)); Frames(1);
        Assert.Equal("m_draw", Cursor.current.name);
        Assert.Equal(new Vector2(3, 4), Cursor.hotspot);
        CursorCtr.Apply(EnumList.CursorStyle.None);
        Assert.Null(Cursor.current);
    }

    [Fact]
    public void FormulaParametersAndWordsConverted()
    {
        // Both lists are static, so they are cleared first to drop entries left by other tests.
        CalculatorFunction.CalculatorParamDataList.Clear();
        CalculatorFunction.replaceStrList.Clear();
        foreach (var (t, n, v) in new[] { ("float", "w", "600"), ("string", "color", "red"), ("bool", "b", "1") })
            CalculatorFunction.CalculatorParamDataList.Add(new CalculatorFunction.CalculatorParamData { type = t, name = n, value = v });
        CalculatorFunction.replaceStrList.AddRange(new[] { "#abs", "AND", "or", "+" });
        // Parameters are replaced by name: the float 600 goes in as is and the string goes in
        // quoted as 'red'. Listed words convert, so #abs becomes Mathf.Abs, AND becomes && and or
        // becomes ||. The bool #b, upper-case OR and the unrelated c pass through unchanged.
        Assert.Equal("Mathf.Abs(600) + 1 && 'red' == c || #b OR 2", CalculatorFunction.Instance.Cal("#abs(#w) + 1 AND #color == c or #b OR 2"));
        CalculatorFunction.replaceStrList.Add("#floor");// "or" leaves the word it stands in
        // #floor converts only once it has been added to the list.
        Assert.Equal("Mathf.Floor(600) || 1", CalculatorFunction.Instance.Cal("#floor(#w) or 1"));
        // Empty input returns a fixed message instead of an expression.
        Assert.Equal("输入为空", CalculatorFunction.Instance.Cal(""));
    }

    [Fact]
    public void ModelHelpersRecentreAndMergeMeshes()
    {
        var root = new GameObject("model");
        var mat = new Material(Shader.Find("Standard")) { name = "wood" };
        foreach (var x in new[] { 4f, 6f })
        {
            var part = new GameObject("p" + x);
            part.transform.SetParent(root.transform);
            part.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(x - 1, 1, 5), new Vector3(x + 1, 1, 5), new Vector3(x, 3, 7) }, triangles = new[] { 0, 1, 2 } };
            part.AddComponent<MeshRenderer>().sharedMaterial = mat;
        }
        Assert.Null(AxisConversionNew.Instance.ResetCenterPosition(root));
        // The triangles' x values 3, 5, 4 and 5, 7, 6 average 5, and their z values average 17/3.
        // The first vertex (3, 1, 5) therefore becomes (−2, 1, −2/3).
        Vector3 v = root.transform.GetChild(0).GetComponent<MeshFilter>().mesh.vertices[0];
        Assert.True(Vector3.Distance(new Vector3(-2, 1, -2f / 3), v) < 1e-4f);// x and z about the mean, y kept

        var merger = root.AddComponent<ComebinMesheDemo>();
        // The second call must not add a second merged copy.
        merger.StartInit();
        merger.StartInit();
        Frames(1);
        // After a frame the original parts are gone, and a Combine child holds one mesh per
        // material name: two triangles of wood give six vertices.
        Assert.Equal(1, root.transform.childCount);
        Assert.Equal(6, root.transform.Find("Combine/wood").GetComponent<MeshFilter>().mesh.vertexCount);
        Assert.True(merger.returnMaterial.ContainsKey("wood"));
    }

    [Fact]
    public void LayersMasksAndSharedRules()
    {
        Assert.Equal((int)EnumList.Layer.JieGou, LyMgr.L_JieGou);
        // The 2D mask leaves out the roof layer and the top mask the floor and floor furniture
        // layers, while the 3D mask includes structures.
        Assert.Equal(0, LyMgr.Mask_2D & (1 << LyMgr.L_RoofLayer));
        Assert.Equal(0, LyMgr.Mask_Top & (1 << LyMgr.L_FloorLayer | 1 << LyMgr.L_Jiaju_floor));
        Assert.NotEqual(0, LyMgr.Mask_3D & (1 << LyMgr.L_JieGou));

        var parent = new GameObject("a");
        new GameObject("b").transform.SetParent(parent.transform);
        // The layer is applied to children too.
        ShareFunction.SetLayer(parent, LyMgr.L_Jiaju_floor);
        Assert.Equal(LyMgr.L_Jiaju_floor, parent.transform.GetChild(0).gameObject.layer);
        Assert.Same(ShareFunction.CreateModelParent(), ShareFunction.CreateModelParent());
        // The result is the screen point measured from the screen centre: 1440, 270 becomes 480,
        // −270, which fits half-sizes of 960 and 540.
        Assert.Equal(new Vector3(480, -270, 0), ShareFunction.TurnToUGUI(new Vector3(1440, 270, 0)));
        Texture2D shot = ShareFunction.CaptureCamera(Camera.main, new Rect(0, 0, 64, 32));
        Assert.Equal("64x32", shot.width + "x" + shot.height);
        // After the capture the camera renders to the screen again.
        Assert.Null(Camera.main.targetTexture);

        JsonData j = JsonMapper.ToObject("{\"a\":1,\"b\":null}");
        // ContainsKey is false both for a key whose value is null and for a missing key;
        // Check_Json gives the value, printed as 1.
        Assert.Equal("True False False 1", ReadJsonTool.Instance.ContainsKey(j, "a") + " " + ReadJsonTool.Instance.ContainsKey(j, "b") + " "
            + ReadJsonTool.Instance.ContainsKey(j, "c") + " " + ReadJsonTool.Instance.Check_Json(j, "a"));
    }
}

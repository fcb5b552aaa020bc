using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;
using script.loginRegister;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Tool = OverrideModelToolPlaneController;

// Catalogue models, tiles, closets, doors and windows, download by URL, packages, panels and product pictures.
public class CatalogueTests : AppTest
{
    /// <summary>
    /// Unique per instance, so the usage record checked in the first test can only come from this
    /// test's request.
    /// </summary>
    readonly string token = "cat-" + Guid.NewGuid().ToString("N");

    public CatalogueTests()
    {
        LoginSucces.tokens = token;
        BuildAsset.CleanAll();
        DownAssetController.loadings.Clear();
        CollectCommandManager.Clear();
        Clean.FunitureCommandList.Clear();
        DataMgr.AllModelInfoList.Clear();
        Tool.SType = Tool.ToolSelect.None;
        CommData.m_seleObject = null;
        DowningMoveCtr.obj = null;
        DowningMoveCtr.follow = false;
        EnumList.viewMode = EnumList.ViewType.ThreeD;
        EnumList.payProject = EnumList.PayProjec.NONE;
        RegainModel.loadEndCout = RegainModel.allModelCout = 0;
        // A fixed cursor position on screen for models that follow the mouse after loading.
        Player.SetMousePosition(new Vector3(900, 400, 0));
    }


    /// <summary>
    /// Fetches an item's full record from the local back end, parsed as JSON.
    /// </summary>
    static JsonData Item(string id) => JsonMapper.ToObject(AppFixture.Get("http://127.0.0.1:5080/api/goods_info?id=" + id));

    // A catalogue entry as UICommSliderPanel makes it.
    static string Button(string id, JsonData record = null)
    {
        // Named by its id, so the returned id doubles as the path Host.Click uses; the record is
        // null unless one is passed.
        var b = new GameObject(id).AddComponent<DownOBJBtn>();
        b.m_ison = false;
        b.jsonData = record;
        return id;
    }

    /// <summary>
    /// The children of the scene's "Model" object in order, or an empty array when no model has
    /// been placed yet.
    /// </summary>
    static GameObject[] Placed() => GameObject.Find("Model") is GameObject m
        ? Enumerable.Range(0, m.transform.childCount).Select(i => m.transform.GetChild(i).gameObject).ToArray() : new GameObject[0];

    /// <summary>
    /// A press and a release, one frame each, as a left click that ends the drag follower.
    /// </summary>
    static void Drop()
    {
        Player.SetMouseButton(0, true); Player.Step();
        Player.SetMouseButton(0, false); Player.Step();
    }

    static GameObject Load(string id, BaseStorageGood data = null)
    {
        // Loads directly rather than through a button, then returns the last placed model, or null
        // if none was placed.
        new DownAssetController().LoadGood(id, false, data);
        Assert.True(Wait(DownAssetController.Loaded));
        return Placed().LastOrDefault();
    }

    [Fact]
    public void PressOnACatalogueButtonPlacesTheModel()
    {
        CommInter.OnOpenWindow(EnumList.PanelName.UICommSliderPanel, new UICommSliderPanelData(EnumList.CommIngType.none, 0, 1, null));
        // Fills the open slider panel with the species "11" list, whose entries are named by item
        // id.
        SystemEvt.StartCoroutineAction(FunctionInterFace.RefreshSpeciesList("11"));
        const string path = "Canvas/DefUI/UICommSliderPanel/1001";
        Assert.True(Wait(() => GameObject.Find(path) != null));

        Assert.True(Host.Click(path));
        // Loading is asynchronous: right after the click it is still pending.
        Assert.False(DownAssetController.Loaded());
        bool bar = false;
        // bar is OR-ed on every poll, so a progress bar seen at any moment during the wait counts.
        Assert.True(Wait(() => { bar |= GameObject.FindGameObjectsWithTag("pBar").Length > 0; return DownAssetController.Loaded(); }));
        // Two frames let the bar's destroy take effect.
        Frames(2);

        Assert.True(bar);
        Assert.Empty(GameObject.FindGameObjectsWithTag("pBar"));
        GameObject model = Assert.Single(Placed());
        // 32 lowercase hex characters, "&", then the item id.
        Assert.Matches("^[0-9a-f]{32}&1001$", model.name);
        Assert.Equal("model", model.tag);
        Assert.Equal(new Vector3(0.4f, 0.4f, 0.4f), model.GetComponent<BoxCollider>().size);
        // Centre y 0.2 is half the 0.4 collider height, so the model stands on the floor.
        Assert.Equal(0.2f, model.transform.position.y, 3);
        var info = model.GetComponent<ModelInfo>().info;
        Assert.Equal("1001", info.json["id"].ToString());
        Assert.NotNull(info.m_texture);
        Assert.NotNull(model.GetComponent<ModelSelect>().json);
        Assert.NotNull(model.GetComponent<ModeOriInfo>().modelOriData);
        // One load of 1001 so far.
        Assert.Equal(1, BuildAsset.countDic["1001"]);
        // The usage record reaches the back end asynchronously, hence the wait.
        Assert.True(Wait(() => AppFixture.Records("usage").Cast<JsonData>().Any(r => r["token"].ToString() == token && r["id"].ToString() == "1001")));

        // It follows the cursor until a click drops it.
        Assert.Same(model, DowningMoveCtr.obj);
        Drop();
        Assert.False(DowningMoveCtr.follow);
        Assert.Null(GameObject.Find("DowningMoveCtr"));
    }

    [Fact]
    public void ReplaceModePutsTheNewModelInTheSelectedOnesPlace()
    {
        GameObject old = Load("1001");
        // The first model is dropped so it stops following the cursor before it is moved and
        // selected.
        Drop();
        old.transform.position = new Vector3(1, 0.2f, 2);
        old.transform.eulerAngles = new Vector3(0, 90, 0);
        old.GetComponent<ModelSelect>().Select();
        Tool.SType = Tool.ToolSelect.TiHuanModel;

        Host.Click(Button("1001"));
        Assert.True(Wait(DownAssetController.Loaded));

        GameObject model = Placed().Last();
        Assert.NotSame(old, model);
        // The replaced model stays in the scene, only deactivated.
        Assert.False(old.activeSelf);
        Assert.Equal(old.transform.position, model.transform.position);
        Assert.Equal(90, Mathf.Round(model.transform.eulerAngles.y));
        Assert.Equal("1001", model.GetComponent<ModelInfo>().info.json["id"].ToString());
        Assert.Single(CollectCommandManager.linkedListCommand);
        // Still 1 although 1001 has now been loaded twice.
        Assert.Equal(1, BuildAsset.countDic["1001"]);
    }

    [Fact]
    public void RestorePutsTheModelAtItsSavedTransformWithoutABar()
    {
        // Restoring is counted once on UIWaitFor; this is the value before.
        int waited = UIWaitFor.m_currNum;
        var saved = new GoodData { position = new Vector3(1, 0.3f, 2), angle = new Vector3(0, 90, 0), scale = new Vector3(1, 2, 1), groupid = "" };
        GameObject model = Load("1001", saved);

        // Position, the 90° y turn and the scale (1, 2, 1) are all taken from the saved data.
        Assert.Equal((saved.position, 90f, saved.scale), (model.transform.position, Mathf.Round(model.transform.eulerAngles.y), model.transform.localScale));
        Assert.Equal("1001", model.GetComponent<ModelInfo>().info.json["id"].ToString());
        Assert.Equal(waited + 1, UIWaitFor.m_currNum);
        Assert.Empty(GameObject.FindGameObjectsWithTag("pBar"));
        Assert.False(DowningMoveCtr.follow);
    }

    // 9999: unknown to the back end; R75RRIRTVXEV: never requested; 1001 in top view: a floor model,
    // which cannot be placed there.
    [Theory]
    [InlineData("9999", false)]
    [InlineData("R75RRIRTVXEV", false)]
    [InlineData("1001", true)]
    public void AnItemThatIsNotPlacedStillReleasesTheDownload(string id, bool topView)
    {
        // Only the 1001 case switches to top view, where a floor model is refused with a tip.
        if (topView) EnumList.viewMode = EnumList.ViewType.Top;
        Host.Click(Button(id));
        Assert.True(Wait(DownAssetController.Loaded));
        // Frames let refused or failed loads clean up their bar and drag follower.
        Frames(2);

        Assert.Empty(Placed());
        Assert.Empty(GameObject.FindGameObjectsWithTag("pBar"));
        Assert.Null(GameObject.Find("DowningMoveCtr"));
        if (topView)
            Assert.Equal("顶面模式不能选取家具模型放置", GameObject.Find("UICommonTips").GetComponent<UICommonTips>().tipData.text1);
    }

    // Model, closet layout and tile picture missing on the back end: no bar stays and each loader's
    // callback (StopDown in LoadGood) still runs.
    [Fact]
    public void AFailedDownloadRemovesTheBarAndRunsTheCallback()
    {
        int called = 0;
        JsonData model = Item("1001"), closet = Item("1003"), tile = Item("1002");
        // The chained assignment points the model file, the closet layout and the tile picture at
        // the same missing file.
        model["data"]["file"] = closet["data"]["file"] = tile["data"]["img"] = "http://127.0.0.1:5080/files/missing.obj";
        SystemEvt.StartCoroutineAction(new ReadOBJModel().ReadObjM(model, null, null, () => called++));
        SystemEvt.StartCoroutineAction(new DiyAssetController().LoadBlock(closet, null, () => called++));
        SystemEvt.StartCoroutineAction(new DownTextures().DownTex(tile, null, "1002", false, callback: () => called++));
        // All three callbacks must run once each, though every download fails.
        Assert.True(Wait(() => called == 3));
        Frames(2);

        Assert.Empty(GameObject.FindGameObjectsWithTag("pBar"));
        Assert.Empty(Placed());
    }

    [Fact]
    public void TileTextureIsDispatchedToListenersAndRestoredOnASurface()
    {
        MessageDef.IsCommTexture got = null;
        Action<MessageDef.IsCommTexture> listener = m => got = m;
        Texture2D passed = null;
        // The listener is removed in finally so later tests do not receive the message.
        MessageInterface<MessageDef.IsCommTexture>.msgHandler += listener;
        try
        {
            // The callback receives the texture, and the message reports the id, the record, the
            // mouse-icon flag and the map type passed here.
            new DownAssetController().LoadGood("1002", true, null, null, EnumList.ProgramMapType.GongZiPu, t => passed = t);
            Assert.True(Wait(DownAssetController.Loaded));
        }
        finally { MessageInterface<MessageDef.IsCommTexture>.msgHandler -= listener; }

        Assert.Equal(("EPG0000001002", "1002", 4, true, EnumList.ProgramMapType.GongZiPu), (got.arg_id, got.arg_jsondata["id"].ToString(), got.arg_texture.width, got.showMouseIcon, got.programType));
        Assert.Same(got.arg_texture, passed);

        var floor = GameObject.CreatePrimitive(PrimitiveType.Plane);
        // Saved surface data: map type, material id 7, shader and parameters, applied to a plane
        // as on restore.
        var saved = new TextureInfo { obj = floor, tiledType = EnumList.ProgramMapType.ZhiPu, id = "1002", matID = 7, shaderT = ShaderType.Marble_305, propts = new float[] { 1, 2, 3, 45, 0.1f, 0.2f, 0.3f } };
        new DownAssetController().LoadGood("1002", false, saved);
        Assert.True(Wait(DownAssetController.Loaded));

        Assert.Equal("EPG0000001002", floor.GetComponent<Renderer>().material.mainTexture.name);
        // Exactly one material entry must exist for the plane.
        MatInfoEx mat = Singleton<MatsUtil>.Instance.matInfos.Single(m => m.obj == floor);
        Assert.Equal(7, mat.MatID);
        Assert.Equal(EnumList.ProgramMapType.ZhiPu, mat.matUVInfo.programMapType);
        Assert.Equal(ShaderType.Marble_305, floor.GetComponent<MeshShaderType>().shaderType[0]);
    }

    // Started by a DownDIYBtn press, which loads the item like any catalogue press.
    [Theory]
    [InlineData("1003", EnumList.PayProjec.YiGui, "ROOT/YiGui/衣柜", 4, 1.2f, 2f)]
    [InlineData("1004", EnumList.PayProjec.ChuGui, "ROOT/ChuGui/地柜", 2, 0.8f, 0.8f)]
    public void ClosetIsBuiltFromItsLayoutUnderItsProjectRoot(string id, EnumList.PayProjec project, string path, int parts, float width, float height)
    {
        EnumList.payProject = project;
        // The DIY button is named by the id, which Host.Click uses as its path.
        Host.Click(new GameObject(id).AddComponent<DownDIYBtn>().name);
        Assert.True(Wait(DownAssetController.Loaded));

        GameObject closet = GameObject.Find(path);
        Assert.Equal(parts, closet.transform.childCount);
        // Width and height come from the layout, with depth 0.6; a centre at half the height puts
        // the closet on the floor.
        Assert.Equal(new Vector3(width, height, 0.6f), closet.GetComponent<BoxCollider>().size);
        Assert.Equal(height / 2, closet.transform.position.y, 3);
        Assert.Equal("ClosetFloor", closet.tag);
        Assert.Equal(id, closet.GetComponent<ModelInfo>().info.json["id"].ToString());
        Assert.Empty(GameObject.FindGameObjectsWithTag("pBar"));
    }

    [Fact]
    public void DoorsAndWindowsAreCreatedPerKind_UIVisibleTogglesTheirSymbols()
    {
        // Symbols are switched on first, so new doors and windows are created with them visible.
        Singleton<DWManager>.Instance.UI_Visible(true);
        string[] ids = { "1101", "1102", "1103", "1104", "1105", "1106" };
        foreach (string id in ids)
        {
            // Each button carries its record's data, and each item is dropped before the next
            // click.
            Host.Click(Button(id, Item(id)["data"]));
            Drop();
        }
        Assert.True(DownAssetController.Loaded());
        // Ids pair with DWManager.kinds by position; each object sits under ROOT/DoorWindow and is
        // named "kind&EPG000000" plus its id.
        foreach (var (id, kind) in ids.Zip(DWManager.kinds, (i, k) => (i, k)))
            Assert.Equal(LyMgr.L_WallLayer, GameObject.Find("ROOT/DoorWindow/" + kind + "&EPG000000" + id).layer);

        // A "model" item with such a position is made a door/window of its kind.
        new DownAssetController().LoadGood("1104");
        Assert.True(Wait(DownAssetController.Loaded));

        GameObject window = Singleton<DWManager>.Instance.dws.Last();
        // The record for 1104 is turned into a door or window of kind "nw".
        Assert.Equal("nw&EPG0000001104", window.name);
        Assert.Equal(new Vector3(1.2f, 1.2f, 0.1f), window.GetComponent<BoxCollider>().size);
        Assert.Equal(1.5f, window.transform.position.y, 3);
        Assert.Equal("1104", window.GetComponent<ModelInfo>().info.json["id"].ToString());

        // The symbol is the child named "UI"; UI_Visible switches it on and off.
        GameObject symbol = window.transform.Find("UI").gameObject;
        Singleton<DWManager>.Instance.UI_Visible(false);
        Assert.False(symbol.activeSelf);
        Singleton<DWManager>.Instance.UI_Visible(true);
        Assert.True(symbol.activeSelf);
    }

    [Fact]
    public void LoadModelHandsTheObjectAndDataToTheCallbackOnlyForAModelRecord()
    {
        int others = 0;
        // Neither this record (9999) nor the bare OBJ URL below is a model record, so neither
        // callback may run.
        AssetDownloadMgr.LoadModel(IUrl._instance.goods_info + "&goods_id=9999", (go, d) => others++, null);
        AssetDownloadMgr.LoadModel("http://127.0.0.1:5080/files/model/box.obj", (go, d) => others++, null);
        GameObject got = null;
        object data = null;
        // The last argument is handed to the callback unchanged as its data.
        AssetDownloadMgr.LoadModel(IUrl._instance.goods_info + "&goods_id=1001&token=" + token, (go, d) => { got = go; data = d; }, "mine");

        Assert.True(Wait(() => got != null));
        // Thirty more frames give the two other loads time to finish, so a wrongly fired callback
        // would show in others.
        Frames(30);
        Assert.Equal("box", got.name);
        // Eight vertices in the first mesh, the box's corners.
        Assert.Equal(8, got.GetComponentsInChildren<MeshFilter>()[0].sharedMesh.vertexCount);
        Assert.Equal("mine", data);
        Assert.Equal(0, others);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void PackageIsUnpackedUnderOBJWithoutTheEscapingEntry()
    {
        // A fresh persistent path makes the unpack folder start empty.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "cat-" + Guid.NewGuid().ToString("N"));
        var mgr = DownloadUnZipManager.Instance;
        string dir = mgr.CyclePathJson;
        GameObject bar = CommonUtils.LoadProgressbar(1005, "pkg", "0");
        bool done = false;
        // Then runs the action once the download-and-unzip coroutine has finished.
        SystemEvt.StartCoroutineAction(Then(mgr.DownloadUnzip(Item("1005"), bar), () => done = true));
        Assert.True(Wait(() => done));

        Assert.True(File.Exists(Path.Combine(dir, "item1005", "box.obj")));
        // The package also holds an entry named so it would land outside the unpack folder; it
        // must not be written there.
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "escape.txt")));
        Assert.Equal("box.obj", mgr.path);
        // The bar's first child is at full scale once the download completes.
        Assert.Equal(Vector3.one, bar.transform.GetChild(0).localScale);

        done = false;
        SystemEvt.StartCoroutineAction(Then(mgr.DownloadUnzip(Item("1003")), () => done = true));
        Assert.True(Wait(() => done));
        // A closet item fills json from its layout instead of a model path.
        Assert.Equal("衣柜", mgr.json["modelName"].ToString());

        // A zip with no entries for its folders, stored where the back end hands it out.
        string src = Path.Combine(Application.persistentDataPath, "src");
        Directory.CreateDirectory(src);
        // A single entry with a nested path and no folder entries, so unpacking must create
        // item9/part itself.
        using (var zip = new ZipOutputStream(File.Create(Path.Combine(src, "flat.zip"))))
        {
            zip.PutNextEntry(new ZipEntry("item9/part/box.obj"));
            zip.Write(new byte[] { 118, 32, 48, 32, 48, 32, 48 }, 0, 7);
        }
        JsonData flat = Item("1005");
        // The back end's download URL for the file in src.
        flat["data"]["file"] = AliyunOss.Instance.OssAb(src, "flat.zip");
        done = false;
        SystemEvt.StartCoroutineAction(Then(mgr.DownloadUnzip(flat), () => done = true));
        Assert.True(Wait(() => done));
        Assert.Equal("v 0 0 0", File.ReadAllText(Path.Combine(dir, "item9", "part", "box.obj")));

        // Deleting clears every file under the unpack folder, nested ones included.
        mgr.DeleteMeshJson();
        Assert.Empty(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
    }

    [Fact]
    public void PanelsOpenWithTheirDataAndClose_ProductPictureIsShown()
    {
        var data = new UIPropertyData("1001", "方凳", null, null);
        CommInter.OnOpenWindow(EnumList.PanelName.UIProperty, data);
        // The panel keeps the exact data object it was opened with.
        Assert.Same(data, GameObject.Find("Canvas/DefUI/UIProperty").GetComponent<UIBase>().data);
        CommInter.OnOpenTopPanelData(EnumList.PanelName.UICommonTips, new UICommonTipData("t", "hello", "", TipsType.tips, null, null, null, null));
        Assert.Equal("hello", GameObject.Find("Canvas/TopUI/UICommonTips").GetComponent<UICommonTips>().tipData.text1);
        CommInter.OnOpenTopPanel(EnumList.PanelName.UITools);
        Assert.NotNull(GameObject.Find("Canvas/TopUI/UITools"));
        CommInter.OnCloseWindow(EnumList.PanelName.UIProperty);
        // The closed panel is destroyed at the end of the frame.
        Frames(1);
        Assert.Null(GameObject.Find("Canvas/DefUI/UIProperty"));

        var unknown = new GameObject("unknown").AddComponent<RawImage>();
        var before = new Texture2D(2, 2);
        unknown.texture = before;
        var known = new GameObject("known").AddComponent<RawImage>();
        // An unknown id leaves the image's existing texture in place; a known id gets the product
        // picture, 4 pixels wide.
        CommInter.OnLoadImg(unknown, "9999");
        CommInter.OnLoadImg(known, "1001");
        Assert.True(Wait(() => known.texture != null));
        Frames(30);
        Assert.Equal(4, known.texture.width);
        Assert.Same(before, unknown.texture);
    }
}

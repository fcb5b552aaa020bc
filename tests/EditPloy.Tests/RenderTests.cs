/*
 * Checks the render side panel, a full render run, the reading of material configs into render
 * node graphs and the automatic light layouts. The constructor resets the render singletons, the
 * house, the login flags and the texture cache. It also gives each test a fresh token, so server
 * records can be told apart by token. House builds two rooms and a roof. Render drives one render
 * from marker placement to upload and returns the server's record for it. Local helpers compare
 * vectors and point sets within a tolerance and read UI objects by scene path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AnalyticGeometry2D;
using BOCSSHOT;
using LitJson;
using script.loginRegister;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Render panel, render run, material config to render nodes, light layout.
public class RenderTests : AppTest
{
    public RenderTests()
    {
        BShotRenderManager.Instance.StopRender();
        BShotRenderManager.Instance.value = 64;
        DrawHouseUnit.Instance.Clear();
        // A new token per test is how Render, the album test and the plan check find only this
        // test's records among those the server already holds.
        LoginSucces.tokens = "r-" + Guid.NewGuid().ToString("N");
        LoginSucces.OrderID = null;
        LoginSucces.Saved = true;
        MainFrame.HasCleaned = RenderSet.testModel = XuanRanPanel.isCreateRenderingPanel = false;
        RenderSet.renderPlane = RenderSet.camMarker = null;
        RenderManager.Instance.rooms = null;
        var rl = RenderLights.Instance;
        rl.addEdHouseLights = rl.addEdSunLights = rl.addEdRoomLights = rl.addEdPhysicsLight = false;
        RenderSetData.Instance._Light = null;
        RendedTexturesList.Instance.readedTextures = false;
        RendedTexturesList.Instance.items.Clear();
        RendedTexturesList.Instance.currRendUiItemGo = null;
        // Emptying the cache lets the file counts below start from zero.
        foreach (var f in Directory.GetFiles(Cache)) File.Delete(f);
    }

    static string Cache => SaveModelTexture.Instance.CyclePath;
    static Vector2 V(float x, float y) => new Vector2(x, y);
    static void Near(Vector3 e, Vector3 a) => Assert.True((e - a).magnitude < 1e-3f, e + " != " + a);
    /// <summary>
    /// Pairs the flat list into points, so Pts(0,0, 4,0) gives (0,0) and (4,0). An odd last value
    /// is dropped.
    /// </summary>
    static List<Point> Pts(params float[] c) => Enumerable.Range(0, c.Length / 2).Select(i => (Point)new DHPoint(c[2 * i], c[2 * i + 1])).ToList();
    static T Find<T>(string path) => GameObject.Find(path).GetComponent<T>();
    /// <summary>
    /// Returns null while no tip panel exists, which the tests take as "no prompt shown".
    /// </summary>
    static UICommonTipData Tip() => GameObject.Find("Canvas/DefUI/UICommonTips")?.GetComponent<UICommonTips>().tipData;
    static void Click(string button) => Assert.True(Host.Click("Canvas/XuanRanPanel/" + button));

    static GameObject Box(string name, float w, float h, float d, Transform parent = null, string mat = "m")
    {
        var m = new Mesh();
        // Corner i takes x from bit 2, y from bit 1 and z from bit 0 of i (clear = -1, set = +1),
        // each scaled by half the size.
        m.vertices = new[] { -1, 1 }.SelectMany(x => new[] { -1, 1 }.SelectMany(y => new[] { -1, 1 }.Select(z => new Vector3(x * w / 2, y * h / 2, z * d / 2)))).ToArray();
        // Only the faces at x = -w/2 (corners 0-3) and x = +w/2 (corners 4-7) get triangles, yet
        // the bounds span the full w x h x d. Setting h = 0 gives a flat plate.
        m.triangles = new[] { 0, 1, 3, 0, 3, 2, 4, 6, 7, 4, 7, 5 };
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.AddComponent<MeshFilter>().sharedMesh = m;
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = mat };
        return go;
    }

    // Two rooms 4 x 3 m (x 0..4 and 6..10) and ROOT/House3D/House0/Room0/0roof0 over the first.
    static void House()
    {
        DrawHouseUnit.Instance.regions.Add(Pts(0, 0, 4, 0, 4, 3, 0, 3));
        DrawHouseUnit.Instance.regions.Add(Pts(6, 0, 10, 0, 10, 3, 6, 3));
        var room = new GameObject("Room0");
        room.transform.SetParent(new GameObject("House0").transform);
        room.transform.parent.SetParent(HouseMng.House3D);
        // The 4 x 0 x 3 roof is centred over the first room at wall height.
        Box("0roof0", 4, 0, 3, room.transform).transform.position = new Vector3(2, DHConfig.WallHeight, 1.5f);
    }

    static RectTransform Panel() => Find<RectTransform>("Canvas/XuanRanPanel");

    [Fact]
    public void PanelShowsPlanStartsRenderAndSlides()
    {
        House();
        var rt = Panel();
        Click("showRendPlanBtn");
        var rm = RenderManager.Instance;
        // The extents cover both rooms: x 0..10, y 0..3, centre (5, 1.5). xyMaxWidth is 10, the
        // wider side.
        Assert.Equal(new[] { 0f, 10f, 0f, 3f, 5f, 1.5f, 10f }, new[] { rm.xMin, rm.xMax, rm.yMin, rm.yMax, rm.xCenter, rm.yCenter, rm.xyMaxWidth });
        Assert.Equal(EnumList.ViewType.Free, EnumList.viewMode);
        Frames(40);
        Assert.Equal(-115f, rt.anchoredPosition.x);
        Click("returnBtn");
        Frames(40);
        Assert.Equal(115f, rt.anchoredPosition.x);
        Click("startRendBtn");
        Assert.True(RenderSet.renderPlane.activeSelf);
        // The marker starts at the plan centre at half wall height. The top camera's 5.5 is 0.5
        // more than half of xyMaxWidth.
        Near(new Vector3(5, DHConfig.WallHeight / 2, 1.5f), RenderSet.camMarker.transform.position);
        Assert.Equal(5.5f, RenderSet.renderTopCam.orthographicSize, 4);
        Assert.Null(Tip());
    }

    [Fact]
    public void UnsavedPlanRendersAfterTheConfirmedSave()
    {
        House();
        LoginSucces.Saved = false;
        Click("startRendBtn");
        // An unsaved plan gets a sure/cancel prompt and no render plane until the save is
        // confirmed.
        Assert.Equal(TipsType.sureAndCancel, Tip().type);
        Assert.Null(RenderSet.renderPlane);
        Assert.True(Host.Click("Canvas/DefUI/UICommonTips/sure"));
        Assert.True(Wait(() => RenderSet.renderPlane != null, 600));
        Frames(1);
        Assert.Equal("保存成功", Tip().text1);
        // The saved plan is read back from the server by OrderID to show that the save carried
        // this test's token.
        var plan = JsonMapper.ToObject(AppFixture.Get("http://127.0.0.1:5080/records/plans/" + LoginSucces.OrderID))["data"];
        Assert.Equal(LoginSucces.tokens, plan["token"].ToString());
        Assert.False(XuanRanPanel.isCreateRenderingPanel);
        RenderSet.renderPlane.SetActive(false);// a later plain save leaves the render view closed
        CommonUtils.SetTips(false, "");
        Frames(1);
        // A save made outside a render request shows its tip but must not reopen the render view.
        SystemEvt.StartCoroutineAction(BriefSaveData.Instance.UpToService(true, "0"));
        Assert.True(Wait(() => Tip() != null));
        Assert.False(RenderSet.renderPlane.activeSelf);
        // The saved plan renders without asking again.
        CommonUtils.SetTips(false, "");
        Frames(1);
        Click("startRendBtn");
        Assert.True(RenderSet.renderPlane.activeSelf && Tip() == null);
    }

    // && binds tighter than ||: unsaved outside test mode, or a cleaned scene, asks to save first; cancel drops the request.
    [Theory]
    [InlineData(false, true, false, false)]
    [InlineData(true, false, true, true)]
    public void SavePromptRule(bool saved, bool testModel, bool cleaned, bool prompt)
    {
        House();
        (LoginSucces.Saved, RenderSet.testModel) = (saved, testModel);
        if (cleaned) Clean.CleanScenes();
        Click("startRendBtn");
        // The prompt and the render plane exclude each other. Row one is unsaved but in test mode,
        // so it renders at once; row two is saved but cleaned, so it asks.
        Assert.Equal((prompt, !prompt), (Tip() != null, RenderSet.renderPlane != null));
        if (!prompt) return;
        Assert.True(Host.Click("Canvas/DefUI/UICommonTips/cancel"));
        Assert.False(XuanRanPanel.isCreateRenderingPanel);
        Assert.Null(RenderSet.renderPlane);
    }

    [Fact]
    public void WithoutHouseOnlyTheTipShows()
    {
        var rt = Panel();
        var view = EnumList.viewMode;
        Click("showRendPlanBtn");
        Frames(40);
        // With no regions, the tip shows and the panel stays at x 0.
        Assert.Equal(("请先绘制户型", 0f), (Tip().text1, rt.anchoredPosition.x));
        Click("startRendBtn");
        // Nothing starts: no rooms, no render plane, the view mode unchanged and the album not
        // read.
        Assert.Equal((null, null, view, false), (RenderManager.Instance.rooms, RenderSet.renderPlane, EnumList.viewMode, RendedTexturesList.Instance.readedTextures));
        LoginSucces.Saved = false;
        Click("startRendBtn");
        Assert.True(Host.Click("Canvas/DefUI/UICommonTips/sure"));
        // Even after a confirmed save, whose end is seen by OrderID being set, the missing house
        // still blocks the render.
        Assert.True(Wait(() => LoginSucces.OrderID != null, 600));
        Frames(1);
        Assert.Equal(("请先绘制户型", null), (Tip().text1, RenderSet.renderPlane));
    }

    [Fact]
    public void AlbumShowsTheServerPictures()
    {
        var list = RendedTexturesList.Instance;
        list.WriteTextureToServer("1", new Texture2D(3, 2), 0);
        // The 3 x 2 upload counts once it appears in the server list under this token. The id is
        // taken from the list's last entry.
        Assert.True(Wait(() => list.serverTextures.Any(t => t["token"].ToString() == LoginSucces.tokens), 600));
        string id = list.serverTextures.Last()["id"].ToString();
        Click("xiangCeBtn");
        Frames(1);
        var album = Find<UIRenderAlbum>("Canvas/TopUI/UIRenderAlbum");
        // Album items fill in their pictures later, so the wait ends when the item for that id
        // shows a texture 3 pixels wide.
        Assert.True(Wait(() => list.items.ContainsKey(id) && list.items[id].GetComponent<RawImage>().texture?.width == 3, 3000));
        Assert.Equal(album.parent, list.items[id].transform.parent);
        Assert.True(Host.Click("Canvas/TopUI/UIRenderAlbum/returnBut"));
        Frames(1);
        Assert.Null(GameObject.Find("Canvas/TopUI/UIRenderAlbum"));
    }

    // The camera marker stands in room 1 of 2 (or outside both); the picture goes up with the type code and that room index.
    static JsonData Render(EnumList.RenderType type, Vector3 marker, Action<GameObject> during = null)
    {
        House();
        XuanRanPanel.InitialRender();
        RenderSet.CreateRenderPlane();
        RenderSet.camMarker.transform.position = marker;
        // The render type and the marker position, both set before RendValue, decide the record's
        // type code and room index.
        RenderManager.Instance._renderType = type;
        RenderManager.Instance.RendValue();
        BShotRenderManager.Instance.Rending();
        var item = RendedTexturesList.Instance.currRendUiItemGo;
        // during runs while the render is in progress: after the progress item exists and before
        // it is listed as finished.
        during?.Invoke(item);
        Assert.True(Wait(() => RendedTexturesList.Instance.items.ContainsValue(item), 600));
        // A finished item hides its progress Image, and exactly one render record may carry this
        // test's token.
        Assert.False(item.transform.Find("Image").gameObject.activeSelf);
        return Assert.Single(AppFixture.Records("renders").OfType<JsonData>(), r => r["token"].ToString() == LoginSucces.tokens);
    }

    [Fact]
    public void RenderRunAddsLightsShowsProgressAndUploads()
    {
        foreach (var code in new[] { "64", "61" })
        {
            var lamp = new GameObject("lamp");
            // The lamps with codes 64 and 61 sit at x 2 and x 7, 2.5 high, each with a small glow
            // box 0.1 below.
            lamp.transform.position = new Vector3(code == "64" ? 2 : 7, 2.5f, 1.5f);
            Box("lightglow_ixvovik", 0.2f, 0.2f, 0.2f, lamp.transform).transform.localPosition = new Vector3(0, -0.1f, 0);
            AddPhysicsLight.Instance.AddLightData(lamp, code);
        }
        Box("box", 0.4f, 0.4f, 0.4f).GetComponent<MeshRenderer>().sharedMaterial.mainTexture = new Texture2D(4, 4) { name = "wood" };
        BShotRenderManager.Instance.value = 240;
        // The marker at x 7 stands in the second room (x 6..10), hence room index "1". Type Top
        // gives code "2".
        var rec = Render(EnumList.RenderType.Top, new Vector3(7, 1.4f, 1.5f), item =>
        {
            var roof = GameObject.Find("ROOT/House3D/House0/Room0/0roof0").transform;
            // The roof over the first room carries 9 added lights during the render.
            Assert.Equal(9, roof.GetComponentsInChildren<AddedLight>().Length);
            // Sorted by x, the non-directional lights show the code-64 lamp at x 2 as a
            // hard-shadowed 45-degree spot and the code-61 lamp as a soft point light.
            var fix = GameObject.Find("ROOT/House3D/RoomsLightParent").GetComponentsInChildren<Light>().Where(l => l.type != LightType.Directional).OrderBy(l => l.transform.position.x).ToArray();
            Assert.Equal((LightType.Spot, 1.5f, 5f, 45f, LightShadows.Hard), (fix[0].type, fix[0].intensity, fix[0].range, fix[0].spotAngle, fix[0].shadows));
            Assert.Equal((LightType.Point, 1.2f, 4f, LightShadows.Soft), (fix[1].type, fix[1].intensity, fix[1].range, fix[1].shadows));
            // The spot sits at the glow box centre: lamp height 2.5 plus the box's local -0.1
            // gives 2.4.
            Near(new Vector3(2, 2.4f, 1.5f), fix[0].transform.position);
            Assert.All(UnityEngine.Object.FindObjectsOfType<Camera>(), c => Assert.NotNull(c.GetComponent<BocsCyclesCamera>()));
            Assert.All(UnityEngine.Object.FindObjectsOfType<Light>(), l => Assert.NotNull(l.GetComponent<BocsCyclesLight>()));
            Frames(120);
            var slider = item.transform.Find("Image/Slider").GetComponent<Slider>().value;
            // Progress is (samples - 1) over the 240 target, so sample 121 gives 0.5, shown as
            // "50%".
            Assert.Equal((BocsCyclesServer._sample - 1) / 240f, slider, 4);
            Assert.Equal(Mathf.Round(slider * 100) + "%", item.transform.Find("Image/Ratio").GetComponent<Text>().text);
            // The remaining time stays blank at first and reads in seconds 80 frames later.
            // Meanwhile one texture sits in the cache.
            Assert.Equal("", item.transform.Find("Image/SurplusTime").GetComponent<Text>().text);
            Assert.Single(Directory.GetFiles(Cache));
            Frames(80);
            Assert.EndsWith("s", item.transform.Find("Image/SurplusTime").GetComponent<Text>().text);
        });
        Assert.Equal(("2", "1"), (rec["type"].ToString(), rec["room"].ToString()));
        var pic = new Texture2D(2, 2);
        pic.LoadImage(new System.Net.WebClient().DownloadData(rec["url"].ToString()));
        // The uploaded picture is 800 x 450. After the run, the render materials, render lights
        // and cache files are gone and the render camera is disabled.
        Assert.Equal((800, 450), (pic.width, pic.height));
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BocsCyclesMaterial>());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BocsCyclesLight>());
        Assert.Empty(Directory.GetFiles(Cache));
        Assert.False(RendCamera.Instance.rendCamera.enabled);
        RenderLights.Instance.EndRendLights();
        Frames(1);
        // EndRendLights removes the added light and resets all four added-light flags.
        Assert.Null(GameObject.Find("ROOT/House3D/RoomsLightParent/TheLight"));
        var rl = RenderLights.Instance;
        Assert.False(rl.addEdHouseLights || rl.addEdSunLights || rl.addEdRoomLights || rl.addEdPhysicsLight);
        // The formal end leaves the next render a new camera and a fresh album list.
        RenderManager.Instance.XEndRend();
        Assert.Null(RendCamera.Instance.rendCamera);
        Assert.False(RendedTexturesList.Instance.readedTextures);
    }

    [Theory]
    [InlineData(EnumList.RenderType.Normal, 2f, "1", "0")]
    [InlineData(EnumList.RenderType.VR, 5f, "3", "-1")]
    public void RenderTypeAndRoomIndex(EnumList.RenderType type, float x, string code, string room)
    {
        // Normal at x 2 lies in the first room (code "1", room "0"). VR at x 5 falls in the gap
        // between x 4 and x 6, so its room index is "-1".
        var rec = Render(type, new Vector3(x, 1.4f, 1.5f));
        Assert.Equal((code, room), (rec["type"].ToString(), rec["room"].ToString()));
    }

    static object Last(IEnumerator it)
    {
        // Runs a coroutine to its end on the calling thread, sleeping 1 ms per step and failing
        // after 5000 steps. It returns the last yielded value.
        for (int n = 0; it.MoveNext(); n++) { System.Threading.Thread.Sleep(1); Assert.True(n < 5000); }
        return it.Current;
    }

    /// <summary>
    /// Reads the private _nodes field by reflection, so the tests can count the graphs a component
    /// keeps.
    /// </summary>
    static string[] Nodes(BocsCyclesMaterial m) => (string[])typeof(BocsCyclesMaterial).GetField("_nodes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(m);

    [Fact]
    public void MaterialConfigGivesPropertiesCachedMapsAndOneGraphPerMaterial()
    {
        // The config address comes from the matconfig field of the goods_info answer for item
        // 1001. The config itself is a JSON array with one entry per material.
        var cfg = JsonMapper.ToObject(AppFixture.Get(JsonMapper.ToObject(AppFixture.Get("http://127.0.0.1:5080/api/goods_info?id=1001"))["data"]["matconfig"].ToString()));
        var mats = new MatPropertys[cfg.Count];
        for (int i = 0; i < cfg.Count; i++)
            RenderReadMatPropertyJson.Instance.ReadProperty(cfg[i], (mats[i] = new MatPropertys()).matProperties);
        var props = mats[0].matProperties;
        Assert.Equal(new[] { "1", "2", "3" }, props.Select(p => p.id));
        Assert.Equal(new[] { "ItemDataTexture", "ItemDataColor" }, props[0].itemDatas.Select(d => d.GetType().Name));
        Assert.Equal(("#b4783c", "0.3"), (((ItemDataColor)props[0].itemDatas[1])._color, ((ItemDataValue)props[1].itemDatas[0])._value));

        // JoinNodes yields one node graph per material, and the texture maps it uses land in the
        // cache as two files here.
        var nodes = (string[])Last(new RenderMatPropertyManager().JoinNodes(mats));
        Assert.Single(nodes);
        Assert.Equal(2, Directory.GetFiles(Cache).Length);
        // The map line starts with the 21-character prefix val|n=1,s=filename,v= and what follows,
        // minus the trailing ':' and '\r', is the cached file name.
        string map = nodes[0].Split('\n').Single(l => l.StartsWith("val|n=1,s=filename,v=")).Substring(21).TrimEnd('\r', ':');
        Texture2D cached = new Texture2D(2, 2), served = new Texture2D(2, 2);
        cached.LoadImage(File.ReadAllBytes(Cache + map));
        served.LoadImage(new System.Net.WebClient().DownloadData(((ItemDataTexture)props[0].itemDatas[0]).textureUrl));
        // The cached map must match the served texture pixel for pixel in its red channel.
        Assert.Equal(served.GetPixels().Select(c => c.r), cached.GetPixels().Select(c => c.r));

        var rmp = Box("m", 1, 1, 1).AddComponent<RenderMatProperty>();
        rmp.configJson = Enumerable.Range(0, cfg.Count).Select(i => cfg[i]).ToArray();
        bool done = false;
        // done is set by the action given to Then, so the wait ends once ResetCorou has run
        // through.
        SystemEvt.StartCoroutineAction(Then(rmp.ResetCorou(), () => done = true));
        Assert.True(Wait(() => done, 600));
        Assert.Equal(3, rmp.matPropertyData.Single().matProperties.Count);
        Assert.Single(Nodes(rmp));
    }

    [Fact]
    public void ReadPropertySkipsEntryWithoutRuledataAndKeepsOldEntries()
    {
        // Single quotes keep the literal readable and are turned into double quotes before
        // parsing.
        var json = JsonMapper.ToObject(("[{'id':'1','name':'a','ruledata':[{'type':'1','id':'13','name':'c','value':'#fff'},{'type':'9','id':'2','name':'x','value':'1'}]}," +
            "{'id':'2','name':'b'},{'id':'3','name':'c','ruledata':[]}]").Replace('\'', '"'));
        var list = new List<MatProperty> { new MatProperty("0", "old", new List<ItemDataBase>()) };
        RenderReadMatPropertyJson.Instance.ReadProperty(json, list);
        // Entry "2" has no ruledata and is skipped. Entry "3", with an empty list, is kept, and
        // the existing "0" stays first.
        Assert.Equal(new[] { "0", "1", "3" }, list.Select(p => p.id));
        // Of entry "1"'s two rules, only one becomes an item, a colour.
        Assert.IsType<ItemDataColor>(Assert.Single(list[1].itemDatas));
    }

    [Fact]
    public void NodeJoinWithoutConfigOrMaps()
    {
        // A null material list gives a null result.
        Assert.Null(Last(new RenderMatPropertyManager().JoinNodes(null)));
        var plain = new MatPropertys();
        plain.matProperties.Add(new MatProperty("2", "bump", new List<ItemDataBase> { new ItemDataValue("2", "s", "1") }));
        var nodes = (string[])Last(new RenderMatPropertyManager().JoinNodes(new[] { new MatPropertys { matProperties = null }, plain }));
        // A material without properties gets a null graph. One with only a value still gets the
        // filename line, with an empty name.
        Assert.Null(nodes[0]);
        Assert.Contains("val|n=1,s=filename,v=:\r\n", nodes[1]);
        var rmp = Box("m", 1, 1, 1).AddComponent<RenderMatProperty>();
        Frames(2);
        // With no config the component does not survive two frames, and Unity's == null reports
        // the destroyed object.
        Assert.True(rmp == null);
    }

    static void AssertPoints(IEnumerable<Vector2> expected, IEnumerable<Vector2> actual)
    {
        // Rounds to 3 decimals and sorts, so point sets compare regardless of order and float
        // noise.
        IEnumerable<(double, double)> R(IEnumerable<Vector2> ps) => ps.Select(p => (Math.Round(p.x, 3), Math.Round(p.y, 3))).OrderBy(p => p);
        Assert.Equal(R(expected), R(actual));
    }

    // A room 8.24 x 6.24 drawn both ways round (the normal is flipped inward), and a parallelogram whose far corner lies
    // beyond its base edge (the base is stretched to that foot): lights on the odd lines of a half-wall-height grid.
    [Fact]
    public void CreatLightsLaysOddGridPointsPerRoom()
    {
        var outlines = DrawHouseUnit.Instance.outlineRegions;
        outlines.Add(Pts(-0.12f, -0.12f, 8.12f, -0.12f, 8.12f, 6.12f, -0.12f, 6.12f));
        outlines.Add(Pts(-0.12f, 6.12f, 8.12f, 6.12f, 8.12f, -0.12f, -0.12f, -0.12f));
        outlines.Add(Pts(0, 0, 5, 0, 7, 3, 2, 3));
        var rooms = AddLight.Instance.CreatLights();
        Assert.Equal(3, rooms.Count);
        // Cells are 8.24/6 by 6.24/4 from the corner (-0.12, -0.12). The odd lines give x 1.253,
        // 4.0, 6.747 and y 1.44, 4.56, so six lights per room, centred at (4, 3).
        var grid = new[] { 1, 3, 5 }.SelectMany(i => new[] { 1, 3 }.Select(j => V(-0.12f + i * 8.24f / 6, -0.12f + j * 6.24f / 4))).ToList();
        AssertPoints(grid, rooms[0].pos);
        AssertPoints(grid, rooms[1].pos);
        Near(V(4, 3), rooms[0].center);
        // With the base stretched to 7, the expected lights are at 7 x 1/5 = 1.4 and 7 x 3/5 =
        // 4.2, halfway up the 3 m height.
        AssertPoints(new[] { V(1.4f, 1.5f), V(4.2f, 1.5f) }, rooms[2].pos);
    }

    [Theory]
    [InlineData(null, 0)]
    [InlineData("3", 2)]
    public void AreaLightsGridOverTheRoofInTheChosenColour(string light, int colour)
    {
        // No light choice uses colour 0, and choice "3" uses colour 2.
        RenderSetData.Instance._Light = light;
        var roof = Box("roof", 10, 0, 8);
        roof.AddComponent<AreaLightAdd>().LightProcess();
        var lights = roof.GetComponentsInChildren<AddedLight>();
        // 25 = one shadow light 0.5 above the roof centre, plus 12 lights at local y 6 and 12 at
        // local y -6.
        Assert.Equal(25, lights.Length);
        var shadow = lights.Single(l => l.name == "ShadowLight");
        Near(new Vector3(0, 0.5f, 0), shadow.transform.localPosition);
        Assert.Equal((200f, true), (shadow.Intensity, shadow.BShadow));
        // Four columns 7/3 apart from -3.5 to 3.5, and three rows at -2.5, 0 and 2.5, give the 12
        // points per layer.
        var grid = new[] { -3.5f, -7f / 6, 7f / 6, 3.5f }.SelectMany(x => new[] { -2.5f, 0, 2.5f }.Select(z => V(x, z))).ToList();
        AssertPoints(grid, lights.Where(l => l.transform.localPosition.y == 6).Select(l => V(l.transform.localPosition.x, l.transform.localPosition.z)));
        AssertPoints(grid, lights.Where(l => l.transform.localPosition.y == -6 && !l.BShadow).Select(l => V(l.transform.localPosition.x, l.transform.localPosition.z)));
        Assert.All(lights, l => Assert.Equal((Color)RenderLights.roomsLightColors[colour], l.Color));
    }

    [Fact]
    public void GlowMeshesAreTaggedAndSeveralMerged()
    {
        var kinds = new[] { RendLightType.CraneLight_61, RendLightType.WallLight_62, RendLightType.FloorLight_63, RendLightType.Spotlight_64 };
        for (int k = 0; k < 4; k++)
        {
            var one = new GameObject("lamp" + k);
            var glow = Box("lightglow_ixvovik", 1, 1, 1, one.transform);
            AddPhysicsLight.Instance.AddLightData(one, "6" + (k + 1));
            // A second call with "61" adds no second PhysicsLightData and leaves the first type in
            // place.
            AddPhysicsLight.Instance.AddLightData(one, "61");
            var data = Assert.Single(one.GetComponents<PhysicsLightData>());
            Assert.Equal((glow, kinds[k], kinds[k]), (data.glowGo, data.rendLightType, glow.GetComponent<PhysicsModelLightData>().lightType));
        }

        var lamp = new GameObject("lamp") { layer = 9 };
        lamp.transform.position = new Vector3(1, 2, 1);
        for (int i = 0; i < 3; i++)
            Box(i < 2 ? "lightglow_ixvovik" + i : "shade", 0.2f, 0.2f, 0.2f, lamp.transform, i < 2 ? "m" : "lightglow_lamp").transform.localPosition = new Vector3(i, 0, 0);
        Box("base", 1, 1, 1, lamp.transform);
        AddPhysicsLight.Instance.AddLightData(lamp, "63");
        Frames(1);
        // After one frame the three glow parts are gone, and one merged lightGlow under
        // lightGlowParent replaces them. base is left alone.
        Assert.Equal(new[] { "lamp", "base", "lightGlowParent", "lightGlow" }, lamp.GetComponentsInChildren<Transform>().Select(t => t.name));
        var parent = lamp.transform.Find("lightGlowParent");
        // The parent sits at the centre of the parts: lamp (1,2,1) plus local x 1. The merged mesh
        // has 3 x 8 = 24 vertices centred there.
        Near(new Vector3(2, 2, 1), parent.position);
        Assert.Equal((parent.gameObject, RendLightType.FloorLight_63), (lamp.GetComponent<PhysicsLightData>().glowGo, lamp.GetComponent<PhysicsLightData>().rendLightType));
        var merged = parent.Find("lightGlow");
        var mesh = merged.GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal(24, mesh.vertexCount);
        Near(new Vector3(2, 2, 1), merged.TransformPoint(mesh.bounds.center));
        // The lamp's layer 9 passes to both new objects.
        Assert.Equal((9, 9, RendLightType.FloorLight_63), (merged.gameObject.layer, parent.gameObject.layer, merged.GetComponent<PhysicsModelLightData>().lightType));
    }

    [Fact]
    public void SunFlagStripAndLightSprites()
    {
        int lights = UnityEngine.Object.FindObjectsOfType<Light>().Length;
        AddLight.Instance.AddRenderSunLight();
        AddLight.Instance.AddRenderSunLight();
        Assert.True(RenderLights.Instance.addEdSunLights);
        var suns = GameObject.Find("ROOT/House3D/RoomsLightParent/OutRoomParent").GetComponentsInChildren<Light>();
        // The two calls add 4 directional lights in all, under OutRoomParent.
        Assert.Equal(lights + 4, UnityEngine.Object.FindObjectsOfType<Light>().Length);
        Assert.All(suns, l => Assert.Equal((LightType.Directional, RenderSunLightData._color), (l.type, l.color)));
        Assert.Equal(new Vector3(0, 270, 90), suns[3].transform.eulerAngles);

        // The light belt follows three path points with a closed 0.03 x 0.06 profile. The call
        // only has to finish without throwing.
        AddLightBeltModel.Instance.CreatLightBeltMd(new[] { Vector3.zero, Vector3.right, Vector3.forward }, Vector3.up, "belt", new[] { V(0, 0), V(0, 0.06f), V(0.03f, 0.06f), V(0.03f, 0), V(0, 0) });

        GameObject Sprite(Transform p, bool drag)
        {
            var go = new GameObject("s", typeof(SpriteRenderer), typeof(BoxCollider));
            if (drag) go.AddComponent<TuoDongLight>();
            go.transform.SetParent(p);
            return go;
        }
        var root = new GameObject("lights").transform;
        var a = Sprite(root, true);
        var b = Sprite(Sprite(a.transform, false).transform, true);
        var c = Sprite(root, false);
        // a and b are draggable (b sits under a plain child of a), and c is not. Hiding turns off
        // the draggable ones' renderers and b's collider, and leaves c shown.
        RenderLights.Instance.SetCustomLightSprite(root, false);
        Assert.Equal((false, false, false, true), (a.GetComponent<SpriteRenderer>().enabled, b.GetComponent<BoxCollider>().enabled, b.GetComponent<SpriteRenderer>().enabled, c.GetComponent<SpriteRenderer>().enabled));

        RenderLights.Instance.BShotInit();
        // BShotInit takes the scene's Directional Light as the sun and turns its shadows off.
        Assert.Equal(("Directional Light", LightShadows.None), (RenderLights.Instance.senceSunLight.name, RenderLights.Instance.senceSunLight.shadows));

    }
}

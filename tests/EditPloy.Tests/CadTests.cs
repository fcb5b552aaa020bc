/*
 * Builds one 4 x 3 room in the constructor (a closed floor polygon, a roof object, four walls with
 * a hole in wall0, room labels, a size label and a plan region). It then checks CAD calculation,
 * the three DXF exports, plan pictures, texture blends, two-camera capture and the screenshot save
 * dialog against that room. Export tests run the export on the test thread while Answer, on a
 * background thread, fills in the modal save dialog. The written DXF is then parsed by a Python
 * ezdxf script, and its lines are checked by their "TYPE COLOUR" prefix. Each instance works in
 * its own temp directory, which Dispose deletes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using AnalyticGeometry2D;
using UnityEngine;
using Xunit;
using Point = AnalyticGeometry2D.Point;

// CAD data and DXF export, and plan pictures with their save dialog, on one 4 x 3 room.
public class CadTests : AppTest, IDisposable
{
    /// <summary>
    /// The single floor key (the origin), used to index every static room, floor, roof and UI
    /// dictionary below.
    /// </summary>
    static readonly Point Key = new Point(0, 0);
    /// <summary>
    /// A GUID makes the directory unique per test instance, so exports from different tests never
    /// share files.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "cadtests-" + Guid.NewGuid().ToString("N"));

    public CadTests()
    {
        Directory.CreateDirectory(dir);
        EnumList.viewMode = EnumList.ViewType.TwoD;
        // These collections are static and outlive a test instance, so they are emptied before
        // this room is rebuilt.
        CreateHouse.roomsInfos.Clear(); CreateHouse.roofObjs.Clear(); HouseMng.floorObjs.Clear(); HouseMng.roomsInfos.Clear(); DrawHouseUnit.sizeLineUi.Clear();
        var floor = HouseMng.floorObjs[Key] = new GameObject("floor0");
        floor.transform.SetParent(HouseMng.HouseFL);
        // The outline is closed: five points for four corners, with the first corner repeated at
        // the end.
        floor.AddComponent<PolygonInfo>().polygon = new List<Vector3> { V(0, 0, 0), V(4, 0, 0), V(4, 0, 3), V(0, 0, 3), V(0, 0, 0) };
        CreateHouse.roofObjs[Key] = new GameObject("0roof0");
        var outWalls = new GameObject("OutWalls").transform;
        var edges = new List<InOutDHEdge>();
        // Wall centres on the four sides of the 4 x 3 room, in x/z. Even walls run along x with
        // half length 2 and odd walls along z with half length 1.5, as d picks below.
        Vector3[] mids = { V(2, 0, 0), V(4, 0, 1.5f), V(2, 0, 3), V(0, 0, 1.5f) };
        for (int i = 0; i < 4; i++)
        {
            var wall = new GameObject("wall" + i);
            wall.transform.SetParent(outWalls);
            wall.transform.position = mids[i];
            var pi = wall.AddComponent<PolygonInfo>();
            Vector3 d = (i % 2 == 0 ? Vector3.right * 2 : Vector3.forward * 1.5f), up = Vector3.up * DHConfig.WallHeight;
            // Both polygons are in the wall's local space around its centre. outPolygon is the
            // face from the two bottom ends up to WallHeight.
            pi.polygon = new List<Vector3> { -d, -d, d, d };
            pi.outPolygon = new List<Vector3> { -d, d, d + up, -d + up };
            // This hole is 1 wide, 1 to 2 high, centred on wall0 in local coordinates. The CalCAD
            // test expects it moved by wall0's centre x = 2 to 1.5..2.5, while the stored copy
            // stays unchanged.
            if (i == 0) pi.holdPolygons.Add(new List<Vector3> { V(-0.5f, 1, 0), V(0.5f, 1, 0), V(0.5f, 2, 0), V(-0.5f, 2, 0) });
            edges.Add(new InOutDHEdge { instanceObj = wall });
        }
        CreateHouse.roomsInfos[Key] = new CreateHouse.RoomData(new List<Point> { new Point(0, 0), new Point(4, 0), new Point(4, 3), new Point(0, 3) }, edges);
        // The one "model"-tagged object whose mesh the plan export draws as 3DFACEs.
        GameObject.CreatePrimitive(PrimitiveType.Cube).tag = "model";
        // IDs and names are paired by index. The plan export's table writes them as TEXT entities
        // in this order.
        CADExport.cadlIDs = new List<string> { "1001", "1002" };
        CADExport.cadNames = new List<string> { "沙发", "Table" };
        // room label, size label and plan bounds for the pictures
        var ui = new GameObject("room0"); ui.transform.SetParent(CommonUtils.SetCanvas());
        new GameObject("name").transform.SetParent(ui.transform);
        new GameObject("area").transform.SetParent(ui.transform);
        // The label sits at the room centre (2, 1.5) and carries "name" and "area" children, which
        // the picture test checks are left active.
        HouseMng.roomsInfos[Key] = new HouseMng.RoomInfo(ui, new Point(2, 1.5f), "客厅");
        DrawHouseUnit.sizeLineUi[new GameObject("size0")] = V(2, 0, -0.5f);
        DrawHouseUnit.Instance.allPoints.Clear(); DrawHouseUnit.Instance.outlineRegions.Clear(); DrawHouseUnit.Instance.regions.Clear();
        // The plan region is the room's own point list, so picture bounds follow the 4 x 3
        // outline.
        DrawHouseUnit.Instance.regions.Add(CreateHouse.roomsInfos[Key].points);
        HouseMng.OnShowRoom(true); HouseMng.OnShowArea(true); HouseMng.SetRoomUIActive(true);
    }

    public void Dispose() => Directory.Delete(dir, true);

    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
    /// <summary>
    /// Joins vectors with Unity's default Vector3 formatting, the same formatting the CalCAD test
    /// uses for the panel data, so compared strings agree exactly.
    /// </summary>
    static string Pts(params Vector3[] v) => string.Join(" ", v);

    // Answers the next file dialog of this process from another thread: types path and presses Save (OK on the
    // overwrite prompt), or Cancel when path is null; whatever is still open after 30 s is closed. WinForms is
    // reached by reflection (Application.OpenForms, the form's controls).
    static Thread Answer(string path)
    {
        // WinForms is resolved at run time from its assembly-qualified name; after this line it is
        // touched only through reflection.
        var forms = Type.GetType("System.Windows.Forms.Application, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
        var t = new Thread(() =>
        {
            // Forms already given an action. Before 30 s each visible form is handled once; after
            // that, every form still open is sent Close again on each poll.
            var done = new HashSet<object>();
            var clock = Stopwatch.StartNew();
            while (true)
            {
                var open = new List<object>();
                // Enumerating OpenForms while the UI thread opens or closes a form throws
                // InvalidOperationException; that poll then keeps the empty list.
                try { open = ((IEnumerable)forms.GetProperty("OpenForms").GetValue(null)).Cast<object>().Where(f => (bool)Get(f, "Visible")).ToList(); } catch (InvalidOperationException) { }
                // The thread ends only after at least one form was handled and none is visible.
                // Until the dialog appears it keeps polling, so Export's Join waits for the whole
                // dialog exchange.
                if (open.Count == 0 && done.Count > 0) return;
                foreach (var f in open.Where(x => clock.ElapsedMilliseconds > 30000 || !done.Contains(x)))
                {
                    done.Add(f);
                    // BeginInvoke queues the lambda on the form's own UI thread, because WinForms
                    // controls may be used only from the thread that made them; this thread does
                    // not wait for it.
                    f.GetType().GetMethod("BeginInvoke", new[] { typeof(Delegate) }).Invoke(f, new object[] { new Action(() =>
                    {
                        var all = Controls(f).ToList();
                        // The caption must match exactly, so only buttons whose Text is "OK",
                        // "Save" or "Cancel" are found.
                        Func<string, object> button = text => all.FirstOrDefault(c => c.GetType().Name == "Button" && (string)Get(c, "Text") == text);
                        // After 30 s the form is closed rather than answered, so a dialog that
                        // never reacts cannot hang the test.
                        if (clock.ElapsedMilliseconds > 30000) Call(f, "Close");
                        else if (button("OK") != null) Call(button("OK"), "PerformClick");
                        else
                        {
                            // The file-name box is taken to be the ComboBox nearest the top of the
                            // form.
                            var name = all.Where(c => c.GetType().Name == "ComboBox").OrderBy(c => (int)Get(c, "Top")).First();
                            if (path != null) name.GetType().GetProperty("Text").SetValue(name, path);
                            Call(button(path != null ? "Save" : "Cancel"), "PerformClick");
                        }
                    }) });
                }
                Thread.Sleep(100);
            }
        }) { IsBackground = true };
        t.Start();
        return t;
    }

    static object Get(object o, string property) => o.GetType().GetProperty(property).GetValue(o);
    /// <summary>
    /// Only a parameterless overload of the method is looked up and called.
    /// </summary>
    static void Call(object o, string method) => o.GetType().GetMethod(method, Type.EmptyTypes).Invoke(o, null);
    /// <summary>
    /// Flattens the control tree depth-first, listing each control before its children.
    /// </summary>
    static IEnumerable<object> Controls(object c) => ((IEnumerable)Get(c, "Controls")).Cast<object>().SelectMany(k => new[] { k }.Concat(Controls(k)));

    // Reads the file with Debian's ezdxf: first line the audit's error count, then "TYPE COLOUR detail" per entity
    // (a 3DFACE's detail is its first three corners).
    static string[] ReadDxf(string file)
    {
        const string py = "import sys\nfrom ezdxf import recover\ndoc,aud=recover.readfile(sys.argv[1])\nprint(len(aud.errors))\nfor e in doc.modelspace():\n t=e.dxftype(); d=e.dxf\n x=d.text if t=='TEXT' else ('%g %.2f'%(d.angle,e.get_measurement()) if t=='DIMENSION' else ('%g,%g %g,%g'%(d.start[0],d.start[1],d.end[0],d.end[1]) if t=='LINE' else (' '.join('%g,%g'%(p[0],p[1]) for p in (d.vtx0,d.vtx1,d.vtx2)) if t=='3DFACE' else '')))\n print(t,d.get('color',256),x)\n";
        // The script is written beside the DXF, so Dispose removes it with the directory.
        string script = file + ".py";
        File.WriteAllText(script, py);
        var psi = new ProcessStartInfo("/usr/bin/python3", $"\"{script}\" \"{file}\"") { UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = System.Text.Encoding.UTF8 };
        // Python is told to write UTF-8, matching StandardOutputEncoding, so TEXT values such as
        // the non-ASCII catalogue names survive the pipe.
        psi.EnvironmentVariables["PYTHONIOENCODING"] = "utf-8";
        // Output is read to the end before WaitForExit so a full pipe cannot stall the child. A
        // non-zero exit fails the test, and empty lines are dropped.
        using (var p = Process.Start(psi)) { string o = p.StandardOutput.ReadToEnd(); p.WaitForExit(); Assert.Equal(0, p.ExitCode); return o.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries); }
    }

    static int Count(string[] dxf, string prefix) => dxf.Count(l => l.StartsWith(prefix));

    /// <summary>
    /// The answering thread starts first because export blocks on the modal dialog. Join returns
    /// only after the dialog is gone, and the path is returned even when it is null.
    /// </summary>
    static string Export(Action export, string file)
    {
        var t = Answer(file);
        export();
        t.Join();
        return file;
    }

    [Fact]
    public void CalCadTwiceOpensPanelWithSameDataAndHolesInPlace()
    {
        // One tuple per CAD item, in the panel data's order: type, first object's name, outline
        // and holes.
        var runs = new List<List<(CADDataType type, string obj, string pts, string holes)>>();
        for (int run = 0; run < 2; run++)
        {
            // Runs twice: equal results show the first run did not alter the walls' data, for
            // example by shifting holes into world space for good.
            DrawCADManager.Instance.CalCAD();
            var data = (Dictionary<Point, Dictionary<List<Vector3>, CADDataWallRoofFloor>>)Singleton<UIManager>.Instance.panels["UICalPlanDrawing"].data;
            runs.Add(data[Key].Values.Select(v => (v.cADDataType, v.objTrans[0].name, string.Join(" ", v.outLinePoints), string.Join("|", v.holdsPoints.Select(h => string.Join(" ", h))))).ToList());
        }
        Assert.Equal(runs[0], runs[1]);
        // Floor first, then roof, then the four walls in their creation order.
        Assert.Equal("Floor Roof Wall Wall Wall Wall", string.Join(" ", runs[1].Select(r => r.type)));
        float h = DHConfig.WallHeight;
        // The roof is the floor outline lifted to WallHeight.
        Assert.Equal(Pts(V(0, h, 0), V(4, h, 0), V(4, h, 3), V(0, h, 3)), runs[1][1].pts);
        // Wall0's face in world x: local -2..2 plus its centre x = 2 gives 0..4, from the floor to
        // WallHeight.
        Assert.Equal(Pts(V(0, 0, 0), V(4, 0, 0), V(4, h, 0), V(0, h, 0)), runs[1][2].pts);
        Assert.Equal(Pts(V(1.5f, 1, 0), V(2.5f, 1, 0), V(2.5f, 2, 0), V(1.5f, 2, 0)), runs[1][2].holes); // wall0's hole, shifted once
        // The wall keeps its local hole; only the CAD data holds the shifted copy.
        Assert.Equal(V(-0.5f, 1, 0), GameObject.Find("wall0").GetComponent<PolygonInfo>().holdPolygons[0][0]);
    }

    [Fact]
    public void ExportWritesPlanDxfAtChosenPath()
    {
        var cube = GameObject.FindGameObjectsWithTag("model")[0].transform;
        // Turning 90° about y makes the cube's x scale of 2 run along z. Its footprint around (1,
        // 1) is therefore 1 wide in x and 2 deep in z: x 0.5..1.5, z 0..2.
        cube.position = V(1, 0.5f, 1); cube.eulerAngles = V(0, 90, 0); cube.localScale = V(2, 1, 1);
        var dxf = ReadDxf(Export(CADExport.Instance.Export, Path.Combine(dir, "plan.dxf")));
        // The first line is the audit's error count.
        Assert.Equal("0", dxf[0]);
        // the model's mesh: one face per triangle, where the cube stands (x 0.5..1.5, z 0..2); top and bottom cover 1 x 2 each
        var faces = dxf.Where(l => l.StartsWith("3DFACE 5 ")).Select(l => l.Split(' ').Skip(2).Select(c => c.Split(',').Select(double.Parse).ToArray()).ToArray()).ToList();
        // A cube mesh has 12 triangles, two per side.
        Assert.Equal(12, faces.Count);
        var all = faces.SelectMany(f => f).ToList();
        Assert.Equal((0.5, 1.5, 0.0, 2.0), (Math.Round(all.Min(c => c[0]), 3), Math.Round(all.Max(c => c[0]), 3), Math.Round(all.Min(c => c[1]), 3), Math.Round(all.Max(c => c[1]), 3)));
        // Triangle area is half the absolute 2D cross product. Top and bottom triangles give 1 + 1
        // each, and side triangles stand edge-on in plan and give 0, so the sum is 4 (to 3
        // places).
        Assert.Equal(4, faces.Sum(f => Math.Abs((f[1][0] - f[0][0]) * (f[2][1] - f[0][1]) - (f[2][0] - f[0][0]) * (f[1][1] - f[0][1])) / 2), 3);
        Assert.Equal(4, Count(dxf, "LINE 7 "));  // frame
        Assert.Equal(9, Count(dxf, "LINE 5 ")); // inner border, divider, two table rows
        // Each TEXT line is split into at most three parts so the text after type and colour stays
        // whole.
        Assert.Equal(new[] { "沙发", "1001", "Table", "1002" }, dxf.Where(l => l.StartsWith("TEXT")).Select(l => l.Split(new[] { ' ' }, 3)[2]));
        // A successful export opens the common tips panel.
        Assert.True(Singleton<UIManager>.Instance.panels.ContainsKey("UICommonTips"));
    }

    [Fact]
    public void CancelledExportWritesNothingAndLeavesNoEntitiesOrCentreBehind()
    {
        // A non-zero centre lets the test see whether cancelling resets it.
        CADExport.cenX = 100;
        // A null path makes Answer press Cancel.
        Export(CADExport.Instance.Export, null);
        Assert.Empty(Directory.GetFiles(dir));
        Assert.False(Singleton<UIManager>.Instance.panels.ContainsKey("UICommonTips")); // no "导出成功"
        Assert.Equal(0, CADExport.cenX);
        var dxf = ReadDxf(Export(CADExport.Instance.Export, Path.Combine(dir, "again.dxf")));
        Assert.Equal(4, Count(dxf, "LINE 7 "));
        // After the cancel, a fresh export draws the frame's bottom edge from -15 to 25 at y =
        // -20.
        Assert.Contains("LINE 7 -15,-20 25,-20", dxf);
    }

    [Fact]
    public void ExportYZWritesFramesFloorOutlineAndWallElevations()
    {
        var dxf = ReadDxf(Export(CADExport.Instance.ExportYZ, Path.Combine(dir, "yz.dxf")));
        Assert.Equal("0", dxf[0]);
        // 20 = 4 lines × 5 drawings (the floor outline and the four walls), for both the frame and
        // the inner border.
        Assert.Equal(20, Count(dxf, "LINE 7 "));
        Assert.Equal(20, Count(dxf, "LINE 5 "));
        Assert.Contains("LINE 256 0,50 4,50", dxf); // floor outline, 50 up
        Assert.Contains("LINE 256 100,0 103,0", dxf); // second wall's elevation starts at x = 100
        // Keeps the angle and measurement fields of each "DIMENSION colour angle measurement"
        // line.
        var dims = dxf.Where(l => l.StartsWith("DIMENSION")).Select(l => l.Split(' ')[2] + " " + l.Split(' ')[3]).ToList();
        Assert.Equal(20, dims.Count); // 4 per wall, 4 for the floor outline
        Assert.Contains("180 4.00", dims); Assert.Contains("270 3.00", dims); Assert.Contains("0 4.00", dims); Assert.Contains("90 2.80", dims);
    }

    [Fact]
    public void PlanPicturesAre1200x900AndRestoreLabelsFloorAndCallbacks()
    {
        // Two distinct delegates, so Assert.Same below shows the originals were put back, not
        // merely some callback.
        Action grid = () => { }, size = () => { };
        UFrame.DrawGridEvt = grid; UFrame.DrawSizeLineEvt = size;
        // The room UI is hidden beforehand; the checks below show picture making leaves it hidden.
        HouseMng.SetRoomUIActive(false);
        // Variants 0..5 of the top picture. The last one made is kept in CommonUtils.CADtex.
        var pics = Enumerable.Range(0, 6).Select(i => TuZhi.CreatTopCADPic(i, false, true, false, false, false)).ToList();
        Assert.Same(pics[5], CommonUtils.CADtex);
        pics.Add(TuZhi.CreatTopCADTuzhiPic1(true, true, false, false));
        foreach (var pic in pics) Assert.Equal((1200, 900), (pic.width, pic.height));
        Assert.Same(pics[6], CommonUtils.CADtex);
        // Pixels are stored row by row, so index 450 × 1200 + 600 is the centre pixel (x 600, y
        // 450), which falls inside the room in picture 0.
        Assert.Equal(ColorMgr.capColor, pics[0].GetPixels()[450 * 1200 + 600]);
        Assert.Same(grid, UFrame.DrawGridEvt); Assert.Same(size, UFrame.DrawSizeLineEvt);
        var ui = HouseMng.roomsInfos[Key].uiObj;
        Assert.False(HouseMng.UIactive); Assert.False(ui.activeSelf);
        Assert.True(ui.transform.Find("name").gameObject.activeSelf && ui.transform.Find("area").gameObject.activeSelf);
        Assert.True(HouseMng.HouseFL.gameObject.activeSelf);
        Assert.True(GameObject.Find("Canvas/DefUI").activeSelf);
        // Unity destroys objects at the end of a frame, so one frame must pass before the
        // background clone is gone.
        Frames(1);
        Assert.Null(GameObject.Find("TuZhiBackGround(Clone)"));
        // This overload keeps the size of the texture it is given.
        var back = TuZhi.CreatTopCADTuzhi(new Texture2D(300, 200));
        Assert.Equal((300, 200), (back.width, back.height));
    }

    /// <summary>
    /// Builds a one-row texture from the given pixels; Apply uploads them before use.
    /// </summary>
    static Texture2D Tex(params Color[] px) { var t = new Texture2D(px.Length, 1); t.SetPixels(px); t.Apply(); return t; }

    [Fact]
    public void BlendsComputeAsCommented()
    {
        var bottom = Tex(new Color(0, 0, 1, 1), new Color(0, 0, 1, 1));
        var top = Tex(new Color(1, 0, 0, 0.5f), Color.white);
        foreach (var a in new[] { TuZhi.AlphaBlend(bottom, top), ShareFunction.AlphaBlend(bottom, top) })
        {
            // Half-opaque red over opaque blue: 0.5 · red + 0.5 · blue gives (0.5, 0, 0.5), with
            // alpha 1.
            Assert.Equal(new Color(0.5f, 0, 0.5f, 1), a.GetPixels()[0]);
            Assert.Equal(new Color(0, 0, 1, 1), a.GetPixels()[1]); // white is clear: the bottom shows through
        }
        Assert.Equal(new Color(0.5f, 0, 0.5f, 1), TuZhi.MergeTexture(bottom, top).GetPixels()[0]);
        // With a null top, the bottom texture itself is returned, not a copy.
        Assert.Same(bottom, TuZhi.AlphaBlend(bottom, null));
        Assert.Same(bottom, TuZhi.MergeTexture(bottom, null));
        // A top texture of a different size throws.
        Assert.Throws<InvalidOperationException>(() => TuZhi.AlphaBlend(bottom, Tex(Color.red)));
        Assert.Throws<InvalidOperationException>(() => TuZhi.MergeTexture(bottom, Tex(Color.red)));
    }

    [Fact]
    public void CaptureTwoCameraRendersBothCameras()
    {
        // Each camera clears to its own solid colour, so a pixel shows which camera drew last.
        Camera Cam(Color c) { var cam = new GameObject("cam").AddComponent<Camera>(); cam.clearFlags = CameraClearFlags.SolidColor; cam.backgroundColor = c; return cam; }
        Camera red = Cam(Color.red), blue = Cam(new Color(0, 0, 1, 1));
        foreach (var shot in new[] { TuZhi.CaptureTwoCamera(red, blue, new Rect(0, 0, 4, 3)), ShareFunction.CaptureTwoCamera(red, blue, new Rect(0, 0, 4, 3)) })
            Assert.Equal(new Color(0, 0, 1, 1), shot.GetPixels()[0]); // the second camera drew last
        // Capturing leaves the camera's target texture reset to null.
        Assert.Null(blue.targetTexture);
    }

    [Fact]
    public void SaveDialogCopiesScreenshotOrDeletesItOnCancel()
    {
        // Redirecting StreamingAssets puts ScreenShot.png inside the test directory.
        UnityEngine.Application.streamingAssetsPath = dir;
        string shot = Path.Combine(dir, "ScreenShot.png"), chosen = Path.Combine(dir, "out.png");
        File.WriteAllText(shot, "new");
        // The chosen file already exists, so Save brings up the overwrite prompt that Answer
        // confirms with OK.
        File.WriteAllText(chosen, "old");
        var t = Answer(chosen); TuZhi.ShowSaveDiolag(); t.Join();
        Assert.Equal("new", File.ReadAllText(chosen));
        // Saving copies the screenshot and keeps the original.
        Assert.True(File.Exists(shot));
        t = Answer(null); TuZhi.ShowSaveDiolag(); t.Join();
        // Cancelling deletes the screenshot.
        Assert.False(File.Exists(shot));
    }
}

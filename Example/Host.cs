// The host's part: plays the Unity player for the EditPloy scripts (scene set-up, frame loop, commands on standard input).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;

public static class Host
{
    public static string Root = FindRoot();

    /// <summary>
    /// Searches upward for the nearest folder holding EditPloy.sln, starting from the assembly's
    /// folder and then from the working directory. If both searches fail, it returns the working
    /// directory.
    /// </summary>
    static string FindRoot()
    {
        foreach (var start in new[] { Path.GetDirectoryName(typeof(Host).Assembly.Location), Directory.GetCurrentDirectory() })
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "EditPloy.sln"))) return d.FullName;
        return Directory.GetCurrentDirectory();
    }

    // What the app's Unity scene holds that the scripts look up.
    public static void BuildScene()
    {
        // These paths are set before any script runs. Code such as IUrl's static constructor then
        // reads StreamingAssets under Root/EditPloy.
        Application.dataPath = Path.Combine(Root, "EditPloy");
        Application.streamingAssetsPath = Path.Combine(Root, "EditPloy", "StreamingAssets");
        Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "EditPloy");
        // Created up front so that scripts can write to persistentDataPath right away.
        Directory.CreateDirectory(Application.persistentDataPath);

        var cam = new GameObject("Main Camera");
        // The MainCamera tag is what lets Camera.main find this camera. Without it,
        // JieGouMgr.CreateJieGou, for example, places elements at the origin instead of at the
        // cursor.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 1, -10);

        var light = new GameObject("Directional Light");
        light.AddComponent<Light>().type = LightType.Directional;
        light.transform.eulerAngles = new Vector3(50, -30, 0);

        // Click builds its PointerEventData from EventSystem.current, which this object supplies.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.layer = LayerMask.NameToLayer("UI");

        // The render panel with its four buttons (Start finds "returnBtn" by name).
        var panel = new GameObject("XuanRanPanel", typeof(RectTransform));
        panel.transform.SetParent(canvas.transform, false);
        // Each button is a child object created with a Button component and named as the panel
        // expects.
        Button PanelButton(string name) => Child(name, panel.transform, typeof(Button)).GetComponent<Button>();
        // The four button fields are assigned right after AddComponent, before any frame has been
        // stepped.
        var render = panel.AddComponent<XuanRanPanel>();
        (render.showRendPlanBut, render.startRendBut, render.returnBut, render.xiangCeBut) =
            (PanelButton("showRendPlanBtn"), PanelButton("startRendBtn"), PanelButton("returnBtn"), PanelButton("xiangCeBtn"));

        // The context menu: its panels, and in "Four" buttons told apart by the sprite of their first child's Image.
        var menuGo = Child("menu", canvas.transform);
        // These panels are empty objects that exist only so that lookups by name succeed.
        foreach (string name in new[] { "Four", "Three", "Six", "LinePanel", "BoardPanel" }) Child(name, menuGo.transform);
        string[] icons = { "delete", "Minute", "copy", "more" };
        for (int i = 0; i < icons.Length; i++)
        {
            // Builds menu/Four/btnN/icon for N = 1 to 4. The sprite textures are named delete,
            // Minute, copy and more in that order, so btn3, for example, gets copy.
            var icon = Child("icon", Child("btn" + (i + 1), menuGo.transform.Find("Four"), typeof(Button)).transform, typeof(Image));
            icon.GetComponent<Image>().sprite = Sprite.Create(new Texture2D(2, 2) { name = icons[i] }, new Rect(0, 0, 2, 2), Vector2.zero);
        }
        // menu is added only after its children and icons exist, so they are already in place
        // whenever the component first looks them up.
        menuGo.AddComponent<menu>();

        new GameObject("SystemEvt").AddComponent<SystemEvt>();
        new GameObject("MainFrame").AddComponent<MainFrame>();
        new GameObject("LogOutAccount").AddComponent<LogOutAccount>();
    }

    static GameObject Child(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    // Runs frames at about 60 a second; between frames it carries out the commands read from input.
    public static void Run(TextReader input)
    {
        // Standard input is read on a background thread so that a blocking ReadLine never stalls
        // the frame loop. The queue hands lines across, and CompleteAdding marks the end of input.
        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string l;
            while ((l = input.ReadLine()) != null) lines.Add(l);
            lines.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();

        var clock = Stopwatch.StartNew();
        double next = 0;
        while (true)
        {
            // All queued commands run before the next frame. A quit returns at once, without
            // stepping another frame.
            while (lines.TryTake(out string line))
                if (!Execute(line)) return;
            // End of input is handled like a quit command, so the player shuts down the same way.
            if (lines.IsCompleted) { Execute("quit"); return; }
            Player.Step();
            // next is the planned time of the next frame, 16.67 ms after the last. If Step took 5
            // ms, wait is about 11 ms. If the loop has fallen behind, wait is zero or below, and
            // next is reset to now instead of running catch-up frames with no sleep.
            next += 1000.0 / 60.0;
            int wait = (int)(next - clock.Elapsed.TotalMilliseconds);
            if (wait > 0) Thread.Sleep(wait);
            else next = clock.Elapsed.TotalMilliseconds;
        }
    }

    // One command; false after quit.
    public static bool Execute(string line)
    {
        // Splits the line into the command word and the rest; the limit of two keeps the argument
        // whole. For example, "mouse 100 200 down" gives mouse and "100 200 down". A blank line
        // does nothing.
        string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        string arg = w.Length > 1 ? w[1].Trim() : "";
        try
        {
            // Any exception from parsing or from the player is printed after "error:", and the
            // loop keeps running. Examples are an unknown key name or a missing mouse coordinate.
            switch (w[0])
            {
                case "click": Console.WriteLine(Click(arg) ? "ok" : "not found: " + arg); break;
                // The key name is matched without regard to case, so "key escape" presses
                // KeyCode.Escape.
                case "key": Player.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Console.WriteLine("ok"); break;
                case "mouse":
                    string[] m = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    Player.SetMousePosition(new Vector3(float.Parse(m[0]), float.Parse(m[1]), 0));
                    // A third word of down presses button 0, and any other third word releases it.
                    // With only two words, the button state is left unchanged.
                    if (m.Length > 2) Player.SetMouseButton(0, m[2] == "down");
                    Console.WriteLine("ok");
                    break;
                case "frames": Player.Frames(int.Parse(arg)); Console.WriteLine("ok"); break;
                // Returning false is what ends Run.
                case "quit": Player.Quit(); Console.WriteLine("bye"); return false;
                default: Console.WriteLine("unknown command: " + w[0]); break;
            }
        }
        catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        return true;
    }

    // Pointer enter, down, up, click and exit on the object's handlers (a Button's click invokes onClick).
    public static bool Click(string path)
    {
        // The events go only to components on the found object, not to its parents or children. If
        // the path finds nothing, the caller prints "not found".
        GameObject go = GameObject.Find(path);
        if (go == null) return false;
        // pointerPress is the clicked object itself. position is whatever the last mouse command
        // set.
        var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition, pointerPress = go };
        foreach (var h in go.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
        foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        foreach (var h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
        foreach (var h in go.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
        return true;
    }

    /// <summary>
    /// Builds the scene before reading any command so that clicks can find its objects. Returns 0
    /// once Run ends on quit or end of input.
    /// </summary>
    public static int Main(string[] args)
    {
        if (args.Length > 0) script.loginRegister.LoginSucces.tokens = args[0];// the signed-in token the app's login would set
        BuildScene();
        Run(Console.In);
        return 0;
    }
}

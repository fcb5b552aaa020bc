using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using LitJson;
using UnityStandIn;
using Xunit;

// Starts the back end on 127.0.0.1:5080 when nothing answers there; every app test shares it and runs in turn.
public class AppFixture : IDisposable
{
    Process server;

    public AppFixture()
    {
        if (Get("http://127.0.0.1:5080/records/plans") != null) return;
        string store = Path.Combine(Path.GetTempPath(), "editploy-test-store");
        server = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(Host.Root, "stubs/Server/bin/Debug/net48/Server.exe")}\" 5080 \"{store}\"") { UseShellExecute = false });
        for (int i = 0; i < 100 && Get("http://127.0.0.1:5080/records/plans") == null; i++) System.Threading.Thread.Sleep(100);
    }

    public static string Get(string url)
    {
        try { using (var c = new WebClient { Encoding = System.Text.Encoding.UTF8 }) return c.DownloadString(url); }
        catch (WebException) { return null; }
    }

    // The records the back end stored of one kind (plans, collections, usage, logouts, renders).
    public static JsonData Records(string kind) => JsonMapper.ToObject(Get("http://127.0.0.1:5080/records/" + kind))["data"];

    public void Dispose()
    {
        if (server != null && !server.HasExited) server.Kill();
    }
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<AppFixture> { }

// Each test starts from an empty engine and the scene the host builds.
[Collection("app")]
public abstract class AppTest
{
    protected AppTest()
    {
        Player.Reset();
        Host.BuildScene();
        Player.Step();
    }

    protected static void Frames(int n) => Player.Frames(n);

    protected static bool RunUntil(Func<bool> done, int maxFrames = 600) => Player.RunUntil(done, maxFrames);

    // The back end answers on its own thread: frames at a few ms each.
    protected static bool Wait(Func<bool> done, int frames = 1000) => RunUntil(() => { System.Threading.Thread.Sleep(5); return done(); }, frames);

    // Runs a coroutine, then after() once it has ended.
    protected static System.Collections.IEnumerator Then(System.Collections.IEnumerator routine, Action after) { yield return routine; after(); }
}

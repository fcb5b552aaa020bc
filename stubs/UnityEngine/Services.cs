// Stand-in for the Unity engine API: Debug, Time, Input, Screen, Application, Cursor, LayerMask, enums and attributes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityStandIn;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception)
        {
            lock (Player.Errors) Player.Errors.Add(exception);
            Console.Error.WriteLine(exception);
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float time { get; internal set; }
        /// <summary>
        /// deltaTime is fixed at one sixtieth of a second and never measured, unlike Unity, where
        /// it follows real frame time.
        /// </summary>
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        internal static void Reset() { time = 0; frameCount = 0; deltaTime = 1f / 60f; clock.Restart(); }
    }

    public static class Input
    {
        internal static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool anyDown;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && held[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && down[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && up[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool anyKeyDown => anyDown;
        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) down[i] = up[i] = false;
            keysDown.Clear();
            anyDown = false;
        }
        internal static void Reset()
        {
            EndFrame();
            for (int i = 0; i < 3; i++) held[i] = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080 in this stub; Unity reports the real window or
        /// display size.
        /// </summary>
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
    }

    public static class Application
    {
        /// <summary>
        /// These paths are null until the host sets them; in Unity they are read-only and filled in
        /// by the engine.
        /// </summary>
        public static string dataPath { get; set; }
        public static string persistentDataPath { get; set; }
        public static string streamingAssetsPath { get; set; }
    }

    public enum CursorMode { Auto }

    public static class Cursor
    {
        /// <summary>
        /// Unity's Cursor has no getter for the texture or hotspot; these only record the last
        /// SetCursor call.
        /// </summary>
        public static Texture2D current { get; private set; }
        public static Vector2 hotspot { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            current = texture;
            Cursor.hotspot = hotspot;
        }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName) => LayerTable.NameToLayer(layerName);
    }

    public enum KeyCode { None, Return, Escape, Delete, E, KeypadEnter }

    [Flags]
    public enum EventModifiers { None = 0, Shift = 1 }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }
    public enum LightType { Spot, Directional, Point, Area, Rectangle = Area }
    public enum LightShadows { None, Hard, Soft }
    public enum PrimitiveType { Cube, Plane }
    public enum TextureFormat { ARGB32, RGB24, RGBA32 }
    public enum RenderTextureFormat { Default }
    public enum FilterMode { Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}

namespace UnityStandIn
{
    using UnityEngine;

    // Layers ("index name") and tags ("tag name") from <dataPath>/ProjectSettings/TagManager.txt.
    internal static class LayerTable
    {
        static string loadedFrom;
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        static readonly HashSet<string> tags = new HashSet<string>();
        static readonly string[] builtInTags = { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };

        static void Load()
        {
            string file = Application.dataPath == null ? null : Path.Combine(Application.dataPath, "ProjectSettings", "TagManager.txt");
            if (file == loadedFrom && loadedFrom != null) return;
            loadedFrom = file;
            layers.Clear(); tags.Clear();
            layers["Default"] = 0; layers["TransparentFX"] = 1; layers["Ignore Raycast"] = 2; layers["Water"] = 4; layers["UI"] = 5;
            foreach (var t in builtInTags) tags.Add(t);
            // Without the file the tag set is emptied, so every tag passes, whereas Unity rejects
            // any tag that is not defined.
            if (file == null || !File.Exists(file)) { tags.Clear(); return; }
            foreach (var raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int sp = line.IndexOf(' ');
                if (sp < 0) continue;
                string head = line.Substring(0, sp), rest = line.Substring(sp + 1).Trim();
                if (head == "tag") tags.Add(rest);
                else if (int.TryParse(head, out int idx)) layers[rest] = idx;
            }
        }
        internal static int NameToLayer(string name)
        {
            Load();
            return name != null && layers.TryGetValue(name, out int i) ? i : -1;
        }
        // An empty tag set (no TagManager file) accepts every tag.
        internal static void CheckTag(string tag)
        {
            Load();
            if (tags.Count > 0 && (tag == null || !tags.Contains(tag)))
                throw new UnityException("Tag: " + tag + " is not defined.");
        }
        internal static void Reset() { loadedFrom = null; }
    }
}

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}

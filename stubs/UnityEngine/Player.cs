// Stand-in for the Unity engine API: the frame loop that the host drives (Unity's player loop).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityStandIn
{
    public static class Player
    {
        static bool stepping;

        // Exceptions logged by scripts (Update, coroutines, messages), oldest first.
        public static readonly List<Exception> Errors = new List<Exception>();

        // What EventSystem.IsPointerOverGameObject answers.
        public static bool PointerOverUI;

        public static void Step()
        {
            if (stepping) throw new InvalidOperationException("Player.Step called from inside a frame.");
            stepping = true;
            try
            {
                Time.frameCount++;
                Time.time += Time.deltaTime;
                Engine.RunStarts();
                if (Input.down[0]) SendMouseDown();
                // Coroutines waiting for the fixed phase resume before FixedUpdate here, whereas
                // Unity resumes WaitForFixedUpdate after FixedUpdate and physics.
                Coroutines.Resume(Phase.Fixed);
                // FixedUpdate runs exactly once per frame in this stub; Unity runs it zero or more
                // times per frame on its fixed timestep.
                Engine.SendToAll("FixedUpdate", true);
                Engine.SendToAll("Update", true);
                Coroutines.Resume(Phase.Normal);
                Engine.SendToAll("LateUpdate", true);
                Engine.ProcessDestroys();
                Coroutines.Resume(Phase.EndOfFrame);
                Engine.ProcessDestroys();
                Input.EndFrame();
            }
            finally { stepping = false; }
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Step();
        }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; ; i++)
            {
                if (done()) return true;
                if (i >= maxFrames) return false;
                Step();
            }
        }

        public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;

        public static void SetMouseButton(int button, bool pressed)
        {
            if (Input.held[button] == pressed) return;
            Input.held[button] = pressed;
            if (pressed) { Input.down[button] = true; Input.anyDown = true; }
            else Input.up[button] = true;
        }

        // A key pressed and released within the next frame.
        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
            Input.anyDown = true;
        }

        // OnMouseDown to the scripts of the nearest collider under the cursor, trying the screen's cameras front to back (as Unity's mouse events).
        static void SendMouseDown()
        {
            var cams = Engine.AllActive().SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled && c.targetTexture == null).OrderByDescending(c => c.depth).ToList();
            foreach (var cam in cams)
            {
                Ray ray = cam.ScreenPointToRay(Input.mousePosition);
                Collider hit = null;
                float best = float.MaxValue;
                // A hit is tested against each collider's axis-aligned world bounds, not its real
                // shape as a Unity physics raycast would be.
                foreach (var g in Engine.AllActive())
                    if (g.layer != 2 && (cam.cullingMask & (1 << g.layer)) != 0)
                        foreach (var c in g.GetComponents<Collider>())
                            if (c.enabled && c.bounds.IntersectRay(ray, out float d) && d < best) { best = d; hit = c; }
                if (hit == null) continue;
                foreach (var mb in hit.gameObject.GetComponents<MonoBehaviour>())
                    if (mb.isActiveAndEnabled) Messages.Send(mb, "OnMouseDown");
                return;
            }
        }

        public static void Quit() => Engine.SendToAll("OnApplicationQuit", false);

        // Destroys every object and clears the engine's statics; Application paths and Screen size stay.
        public static void Reset()
        {
            Coroutines.Running.Clear();
            Engine.Clear();
            Time.Reset();
            Input.Reset();
            RenderTexture.active = null;
            Resources.ClearCache();
            LayerTable.Reset();
            UnityEngine.EventSystems.EventSystem.current = null;
            PointerOverUI = false;
            lock (Errors) Errors.Clear();
        }
    }
}

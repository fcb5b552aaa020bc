// Stand-in for the Unity engine API: the frame loop that the host drives (Unity's player loop).
using System;
using System.Collections.Generic;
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
                Coroutines.Resume(Phase.Fixed);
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

        // Presses mouse button 0 and sends OnMouseDown to the object's scripts (as Unity does on a click on its collider).
        public static void MouseDownOn(GameObject go)
        {
            SetMouseButton(0, true);
            foreach (var mb in go.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled) Messages.Send(mb, "OnMouseDown");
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

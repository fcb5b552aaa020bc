// Stand-in for the Unity engine API: the engine's scene bookkeeping (objects, lifecycle messages, destroy, instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    internal static class Engine
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal static readonly List<MonoBehaviour> StartQueue = new List<MonoBehaviour>();
        static readonly List<Object> pending = new List<Object>();

        internal static void Register(GameObject g) => All.Add(g);

        internal static void Clear()
        {
            // Objects are only flagged as destroyed here: no OnDisable or OnDestroy is sent. Unity
            // sends both to the scene's objects when it unloads a scene.
            foreach (var g in All.ToArray()) { g.m_Destroyed = true; foreach (var c in g.m_Components) c.m_Destroyed = true; }
            All.Clear(); StartQueue.Clear(); pending.Clear();
        }

        internal static IEnumerable<GameObject> Hierarchy()
        {
            foreach (var r in All.Where(g => g.m_Transform.m_Parent == null).ToArray())
                foreach (var g in Walk(r)) yield return g;
        }
        static IEnumerable<GameObject> Walk(GameObject g)
        {
            yield return g;
            foreach (var c in g.m_Transform.m_Children.ToArray())
                foreach (var x in Walk(c.m_GameObject)) yield return x;
        }
        internal static IEnumerable<GameObject> AllActive() => Hierarchy().Where(g => g.activeInHierarchy);

        internal static GameObject Find(string path)
        {
            if (path == null) return null;
            bool rooted = path.StartsWith("/");
            string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            var firsts = rooted ? All.Where(g => g.m_Transform.m_Parent == null && g.activeInHierarchy) : AllActive();
            foreach (var f in firsts.Where(g => g.name == parts[0]).ToArray())
            {
                Transform cur = f.m_Transform;
                for (int i = 1; i < parts.Length && cur != null; i++)
                    cur = cur.m_Children.FirstOrDefault(c => c.m_GameObject.name == parts[i] && c.m_GameObject.activeInHierarchy);
                if (cur != null) return cur.m_GameObject;
            }
            return null;
        }

        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            if (type == typeof(GameObject)) return AllActive().Cast<Object>().ToList();
            if (type == typeof(Object)) return AllActive().SelectMany(g => g.m_Components.Cast<Object>().Prepend(g)).ToList();
            return AllActive().SelectMany(g => g.m_Components).Where(c => type.IsInstanceOfType(c)).Cast<Object>().ToList();
        }

        // ---- components and activation ----
        static bool NeedsRect(Type t) =>
            typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(t);

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go == null || go.m_Destroyed) throw new NullReferenceException("AddComponent on a destroyed GameObject.");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(Transform)) return go.m_Transform;
            if (type == typeof(RectTransform)) return ToRect(go);
            // [RequireComponent] is not honoured in this stub, so required components are not
            // added; Unity adds them before the requested one.
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            if (NeedsRect(type)) ToRect(go);
            go.m_Components.Add(c);
            c.OnAdded();
            if (c is MonoBehaviour mb && go.activeInHierarchy) Activate(mb);
            return c;
        }

        internal static RectTransform ToRect(GameObject g)
        {
            if (g.m_Transform is RectTransform rt) return rt;
            Transform old = g.m_Transform;
            var r = new RectTransform();
            r.m_GameObject = g;
            r.CopyFrom(old);
            r.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = r;
            r.m_Children.AddRange(old.m_Children);
            foreach (var ch in r.m_Children) ch.m_Parent = r;
            old.m_Children.Clear();
            g.m_Components[g.m_Components.IndexOf(old)] = r;
            g.m_Transform = r;
            old.m_Destroyed = true;
            return r;
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                Messages.Send(mb, "OnEnable");
                QueueStart(mb);
            }
        }
        static void QueueStart(MonoBehaviour mb)
        {
            if (mb.m_Started || mb.m_StartQueued) return;
            mb.m_StartQueued = true;
            StartQueue.Add(mb);
        }

        internal static void OnBecameActive(GameObject go)
        {
            foreach (var g in Walk(go).ToArray())
            {
                if (!g.activeInHierarchy) continue;
                foreach (var mb in g.m_Components.OfType<MonoBehaviour>().ToArray()) Activate(mb);
            }
        }
        internal static void OnBecameInactive(GameObject go)
        {
            foreach (var g in Walk(go).ToArray())
            {
                if (!ReferenceEquals(g, go) && !ParentsActiveSelfUpTo(g, go)) continue;
                foreach (var mb in g.m_Components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.m_Awoken && mb.m_Enabled) Messages.Send(mb, "OnDisable");
                    Coroutines.StopAll(mb);
                }
            }
        }
        static bool ParentsActiveSelfUpTo(GameObject g, GameObject top)
        {
            for (Transform t = g.m_Transform; t != null && !ReferenceEquals(t.m_GameObject, top); t = t.m_Parent)
                if (!t.m_GameObject.m_ActiveSelf) return false;
            return true;
        }
        internal static void OnActiveMaybeChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!wasActive && now) OnBecameActive(go);
            else if (wasActive && !now) OnBecameInactive(go);
        }
        internal static void OnEnabledChanged(MonoBehaviour mb, bool value)
        {
            if (mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy || !mb.m_Awoken) return;
            if (value) { Messages.Send(mb, "OnEnable"); QueueStart(mb); }
            else Messages.Send(mb, "OnDisable");
        }

        internal static void RunStarts()
        {
            var q = StartQueue.ToArray();
            StartQueue.Clear();
            foreach (var mb in q)
            {
                mb.m_StartQueued = false;
                if (mb.m_Destroyed || mb.m_Started || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                Messages.Send(mb, "Start");
            }
        }

        internal static void SendToAll(string message, bool startedOnly)
        {
            foreach (var g in AllActive().ToArray())
                foreach (var mb in g.m_Components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.m_Destroyed || !mb.m_Enabled || (startedOnly && !mb.m_Started) || !mb.m_GameObject.activeInHierarchy) continue;
                    Messages.Send(mb, message);
                }
        }

        // ---- destroy ----
        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj.m_DestroyPending) return;
            obj.m_DestroyPending = true;
            pending.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            while (pending.Count > 0)
            {
                var list = pending.ToArray();
                pending.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy) OnBecameInactive(g);
                foreach (var x in Walk(g).Reverse().ToArray())
                {
                    foreach (var mb in x.m_Components.OfType<MonoBehaviour>().ToArray())
                        if (mb.m_Awoken) Messages.Send(mb, "OnDestroy");
                    foreach (var c in x.m_Components) c.m_Destroyed = true;
                    x.m_Destroyed = true;
                    All.Remove(x);
                }
                g.m_Transform.m_Parent?.m_Children.Remove(g.m_Transform);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                obj.m_DestroyPending = false;
                return;
            }
            if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb && mb.m_GameObject != null)
                {
                    if (mb.m_Awoken && mb.m_Enabled && mb.m_GameObject.activeInHierarchy) Messages.Send(mb, "OnDisable");
                    if (mb.m_Awoken) Messages.Send(mb, "OnDestroy");
                    Coroutines.StopAll(mb);
                }
                comp.m_GameObject?.m_Components.Remove(comp);
                comp.m_Destroyed = true;
                return;
            }
            obj.m_Destroyed = true;
        }

        // ---- instantiate ----
        internal static Object Instantiate(Object original)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src == null)
            {
                Object o = original.CloneRaw();
                o.m_Name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(src, map);
            root.m_Name = src.name + "(Clone)";
            Transform st = src.m_Transform, rt = root.m_Transform;
            rt.m_LocalPosition = st.position; rt.m_LocalRotation = st.rotation; rt.m_LocalScale = st.m_LocalScale;
            foreach (var kv in map)
                if (kv.Value is Component c && !(c is Transform)) Repoint(c, map);
            if (root.activeInHierarchy) OnBecameActive(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name);
            g.m_ActiveSelf = src.m_ActiveSelf;
            g.tag = src.tag;
            g.layer = src.layer;
            if (src.m_Transform is RectTransform) ToRect(g);
            g.m_Transform.CopyFrom(src.m_Transform);
            map[src] = g;
            map[src.m_Transform] = g.m_Transform;
            foreach (var comp in src.m_Components)
            {
                if (comp is Transform) continue;
                var c = (Component)comp.CloneRaw();
                c.m_GameObject = g;
                g.m_Components.Add(c);
                map[comp] = c;
            }
            foreach (var ch in src.m_Transform.m_Children)
            {
                var cg = CloneTree(ch.m_GameObject, map);
                cg.m_Transform.m_Parent = g.m_Transform;
                g.m_Transform.m_Children.Add(cg.m_Transform);
            }
            return g;
        }

        static void Repoint(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly) continue;
                    object v = f.GetValue(c);
                    if (v is Object o)
                    {
                        if (map.TryGetValue(o, out var n)) f.SetValue(c, n);
                    }
                    else if (v is Object[] arr && arr.Any(e => !ReferenceEquals(e, null) && map.ContainsKey(e)))
                    {
                        var copy = (Object[])arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (!ReferenceEquals(copy[i], null) && map.TryGetValue(copy[i], out var m)) copy[i] = m;
                        f.SetValue(c, copy);
                    }
                }
            }
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo Find(Type type, string name)
        {
            lock (cache)
            {
                if (!cache.TryGetValue(type, out var d)) cache[type] = d = new Dictionary<string, MethodInfo>();
                if (d.TryGetValue(name, out var m)) return m;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0 && !x.IsGenericMethodDefinition);
                    if (m != null) break;
                }
                d[name] = m;
                return m;
            }
        }

        internal static object Send(object target, string name)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return null;
            object r;
            try { r = m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            // Any message method that returns an IEnumerator is started as a coroutine here, Awake
            // and Update included. In Unity those two do not run as coroutines.
            if (r is IEnumerator e2 && target is MonoBehaviour mb) return mb.StartCoroutine(e2);
            return r;
        }
    }
}

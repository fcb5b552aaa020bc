// Stand-in for the Unity engine API: Resources, reading <Application.dataPath>/Resources case-insensitively.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] imageExt = { ".png", ".jpg", ".jpeg", ".tga", ".bmp" };

        internal static void ClearCache() { lock (cache) cache.Clear(); }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Resolve(path);
            return file == null ? null : LoadFile(file, systemTypeInstance ?? typeof(Object));
        }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = ResolveDir(path);
            if (dir == null) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                .Select(f => LoadFile(f, systemTypeInstance ?? typeof(Object))).Where(o => o != null).ToArray();
        }
        /// <summary>
        /// Nothing is unloaded, and the cache keeps every loaded object, unlike Unity, which frees
        /// assets nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        static string Root => Application.dataPath == null ? null : Path.Combine(Application.dataPath, "Resources");

        static string ResolveDir(string path)
        {
            string cur = Root;
            if (cur == null || !Directory.Exists(cur)) return null;
            foreach (var part in (path ?? "").Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                cur = Directory.GetDirectories(cur).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                if (cur == null) return null;
            }
            return cur;
        }

        static string Resolve(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string p = path.Replace('\\', '/');
            int slash = p.LastIndexOf('/');
            string dir = ResolveDir(slash < 0 ? "" : p.Substring(0, slash));
            if (dir == null) return null;
            string leaf = p.Substring(slash + 1);
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), leaf, StringComparison.OrdinalIgnoreCase));
        }

        static Object LoadFile(string file, Type type)
        {
            string key = file + "|" + type.FullName;
            lock (cache) if (cache.TryGetValue(key, out var o) && o) return o;
            Object r = Make(file, type);
            if (r != null) lock (cache) cache[key] = r;
            return r;
        }

        static Object Make(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            if (imageExt.Contains(ext))
            {
                if (type == typeof(Sprite))
                {
                    var t = (Texture2D)LoadFile(file, typeof(Texture2D));
                    if (t == null) return null;
                    var s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
                    s.name = name;
                    return s;
                }
                if (!type.IsAssignableFrom(typeof(Texture2D))) return null;
                var tex = new Texture2D(2, 2);
                if (!tex.LoadImage(File.ReadAllBytes(file))) return null;
                tex.name = name;
                return tex;
            }
            if (ext == ".prefab")
            {
                if (!type.IsAssignableFrom(typeof(GameObject))) return null;
                // A prefab comes back as an empty object named after the file, and nothing inside
                // the file is read, unlike Unity, which loads the prefab's components and
                // children.
                return new GameObject(name, true);
            }
            if (ext == ".mat")
            {
                if (!type.IsAssignableFrom(typeof(Material))) return null;
                var m = new Material(name);
                Fill(m, File.ReadAllText(file));
                return m;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var so = ScriptableObject.CreateInstance(type);
                so.name = name;
                Fill(so, File.ReadAllText(file));
                return so;
            }
            // Any other file, a .txt included, gives null, where Unity would load text as a
            // TextAsset.
            return null;
        }

        // Sets public fields (and the colour and numbers of a material) from a flat JSON object.
        static void Fill(object target, string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return;
            JsonData d = JsonMapper.ToObject(text);
            if (!d.IsObject) return;
            if (target is Material mat)
            {
                if (d.ContainsKey("color")) { JsonData c = d["color"]; mat.color = new Color(Number(c[0]), Number(c[1]), Number(c[2]), Number(c[3])); }
                foreach (string key in d.Keys) if (d[key].IsInt || d[key].IsDouble) mat.SetFloat(key, Number(d[key]));
                return;
            }
            foreach (string key in d.Keys)
            {
                JsonData v = d[key];
                var f = target.GetType().GetField(key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null || v == null) continue;
                // Only float, enum and Color fields are filled; fields of any other type keep
                // their defaults, unlike Unity, which deserializes every serialized field.
                if (f.FieldType == typeof(float)) f.SetValue(target, Number(v));
                else if (f.FieldType.IsEnum) f.SetValue(target, Enum.Parse(f.FieldType, (string)v, true));
                else if (f.FieldType == typeof(Color))
                {
                    string hex = (string)v;
                    byte H(int i) => byte.Parse(hex.Substring(i, 2), NumberStyles.HexNumber);
                    f.SetValue(target, (Color)new Color32(H(1), H(3), H(5), 255));
                }
            }
        }

        static float Number(JsonData v) => v.IsInt ? (int)v : (float)(double)v;
    }
}

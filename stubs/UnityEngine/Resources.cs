// Stand-in for the Unity engine API: Resources, reading <Application.dataPath>/Resources case-insensitively.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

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
            return null;
        }

        // Sets public fields (and the colour/texture of a material) from a flat JSON object.
        static void Fill(object target, string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return;
            if (!(new Json(text).Parse() is Dictionary<string, object> d)) return;
            if (target is Material mat)
            {
                if (d.TryGetValue("color", out var c)) mat.color = (Color)Convert(c, typeof(Color));
                if (d.TryGetValue("mainTexture", out var t) && t is string tp) mat.mainTexture = Load<Texture2D>(tp);
                foreach (var kv in d) if (kv.Value is double f) mat.SetFloat(kv.Key, (float)f);
                return;
            }
            foreach (var kv in d)
            {
                var f = target.GetType().GetField(kv.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null) continue;
                object v = Convert(kv.Value, f.FieldType);
                if (v != null || !f.FieldType.IsValueType) f.SetValue(target, v);
            }
        }

        static float F(object o) => o is double d ? (float)d : 0f;
        static float At(object o, int i, string key, float def)
        {
            if (o is List<object> l) return i < l.Count ? F(l[i]) : def;
            if (o is Dictionary<string, object> d && d.TryGetValue(key, out var v)) return F(v);
            return def;
        }

        static object Convert(object v, Type t)
        {
            if (v == null) return null;
            if (t == typeof(string)) return v.ToString();
            if (t == typeof(float)) return F(v);
            if (t == typeof(double)) return v is double d ? d : 0.0;
            if (t == typeof(int)) return (int)F(v);
            if (t == typeof(bool)) return v is bool b && b;
            if (t.IsEnum) return v is string s ? Enum.Parse(t, s, true) : Enum.ToObject(t, (int)F(v));
            if (t == typeof(Color))
            {
                if (v is string hex && hex.StartsWith("#") && hex.Length >= 7)
                {
                    byte H(int i) => byte.Parse(hex.Substring(i, 2), NumberStyles.HexNumber);
                    return (Color)new Color32(H(1), H(3), H(5), hex.Length >= 9 ? H(7) : (byte)255);
                }
                return new Color(At(v, 0, "r", 0), At(v, 1, "g", 0), At(v, 2, "b", 0), At(v, 3, "a", 1));
            }
            if (t == typeof(Color32)) return (Color32)(Color)Convert(v, typeof(Color));
            if (t == typeof(Vector3)) return new Vector3(At(v, 0, "x", 0), At(v, 1, "y", 0), At(v, 2, "z", 0));
            if (t == typeof(Vector2)) return new Vector2(At(v, 0, "x", 0), At(v, 1, "y", 0));
            if (typeof(Texture).IsAssignableFrom(t) && v is string path) return Load(path, typeof(Texture2D));
            if (t.IsArray && v is List<object> l)
            {
                var a = Array.CreateInstance(t.GetElementType(), l.Count);
                for (int i = 0; i < l.Count; i++) a.SetValue(Convert(l[i], t.GetElementType()), i);
                return a;
            }
            return null;
        }

        sealed class Json
        {
            readonly string s; int i;
            public Json(string s) { this.s = s; }
            void Ws() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
            public object Parse()
            {
                Ws();
                if (i >= s.Length) return null;
                char c = s[i];
                if (c == '{')
                {
                    i++; var d = new Dictionary<string, object>();
                    Ws(); if (s[i] == '}') { i++; return d; }
                    while (true)
                    {
                        Ws(); string k = (string)Parse(); Ws(); i++;
                        d[k] = Parse(); Ws();
                        if (s[i++] == '}') return d;
                    }
                }
                if (c == '[')
                {
                    i++; var l = new List<object>();
                    Ws(); if (s[i] == ']') { i++; return l; }
                    while (true)
                    {
                        l.Add(Parse()); Ws();
                        if (s[i++] == ']') return l;
                    }
                }
                if (c == '"')
                {
                    var sb = new StringBuilder(); i++;
                    while (s[i] != '"')
                    {
                        if (s[i] == '\\')
                        {
                            i++;
                            char e = s[i++];
                            if (e == 'n') sb.Append('\n'); else if (e == 't') sb.Append('\t'); else if (e == 'r') sb.Append('\r');
                            else if (e == 'u') { sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; }
                            else sb.Append(e);
                        }
                        else sb.Append(s[i++]);
                    }
                    i++;
                    return sb.ToString();
                }
                if (s.Substring(i).StartsWith("true")) { i += 4; return true; }
                if (s.Substring(i).StartsWith("false")) { i += 5; return false; }
                if (s.Substring(i).StartsWith("null")) { i += 4; return null; }
                int st = i;
                while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
                return double.Parse(s.Substring(st, i - st), CultureInfo.InvariantCulture);
            }
        }
    }
}

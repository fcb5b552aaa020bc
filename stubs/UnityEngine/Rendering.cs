// Stand-in for the Unity engine API: Camera, Light, renderers, meshes, colliders, materials and primitives.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float orthographicSize = 5f;
        public bool orthographic;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (var g in Engine.AllActive())
                    if (g.tag == "MainCamera")
                        foreach (var c in g.m_Components) if (c is Camera cam && cam.enabled) return cam;
                return null;
            }
        }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;

        float HalfHeightAt(float z) => orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (p - t.position);
            float hh = HalfHeightAt(local.z);
            if (Math.Abs(hh) < 1e-12f) hh = 1e-12f;
            float hw = hh * aspect;
            return new Vector3((local.x / hw * 0.5f + 0.5f) * pixelWidth, (local.y / hh * 0.5f + 0.5f) * pixelHeight, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Transform t = transform;
            float hh = HalfHeightAt(s.z), hw = hh * aspect;
            Vector3 local = new Vector3((s.x / pixelWidth * 2f - 1f) * hw, (s.y / pixelHeight * 2f - 1f) * hh, s.z);
            return t.position + t.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.forward);
            return new Ray(transform.position, near - transform.position);
        }

        // Not a renderer: fills the target with the background colour (a Depth camera keeps the colours).
        public void Render()
        {
            RenderTexture rt = targetTexture;
            if (rt == null || clearFlags == CameraClearFlags.Depth) return;
            Color c = backgroundColor;
            var px = rt.Pixels;
            for (int i = 0; i < px.Length; i++) px[i] = c;
        }
    }

    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public LightShadows shadows = LightShadows.None;
        public int cullingMask = -1;
        public float spotAngle = 30f;
        public float range = 10f;
        public Texture cookie;
    }

    public class Renderer : Component
    {
        internal Material[] m_Materials = new Material[0];
        bool m_Instanced;
        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; else m_Materials = (Material[])m_Materials.Clone(); m_Materials[0] = value; }
        }
        public Material[] sharedMaterials => (Material[])m_Materials.Clone();

        void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            m_Materials = m_Materials.Select(m => m == null ? null : Material.MakeInstance(m)).ToArray();
        }
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; m_Instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])m_Materials.Clone(); }
        }
        public Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                // Only a MeshFilter's mesh gives a size; any other renderer, a SpriteRenderer
                // included, reports a zero-size box at its position, unlike Unity, where a
                // sprite's bounds come from the sprite.
                return mf != null && mf.sharedMesh != null ? Collider.WorldBounds(transform, mf.sharedMesh.bounds) : new Bounds(transform.position, Vector3.zero);
            }
        }
        internal override void ResetCloneState()
        {
            base.ResetCloneState();
            m_Instanced = false;
            m_Materials = (Material[])m_Materials.Clone();
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Instanced;
        public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; m_Instanced = false; } }
        // Reading mesh gives this object its own copy once, then returns that copy.
        public Mesh mesh
        {
            get
            {
                if (!m_Instanced)
                {
                    m_Mesh = m_Mesh == null ? new Mesh() : m_Mesh.Copy(m_Mesh.name + " Instance");
                    m_Instanced = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Instanced = true; }
        }
        internal override void ResetCloneState() { base.ResetCloneState(); m_Instanced = false; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        int[] m_Triangles = new int[0];
        public Bounds bounds { get; set; }

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); } }
        public int[] triangles
        {
            get => (int[])m_Triangles.Clone();
            set
            {
                // Only the index range is checked here; Unity also rejects an index count that is
                // not a multiple of three.
                if (value != null) foreach (int i in value) if (i < 0 || i >= m_Vertices.Length) throw new ArgumentException("Mesh.triangles: some indices are referencing out of bounds vertices.");
                m_Triangles = value == null ? new int[0] : (int[])value.Clone();
                RecalculateBounds();
            }
        }
        public int vertexCount => m_Vertices.Length;

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (var v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            var b = new Bounds(); b.SetMinMax(min, max); bounds = b;
        }

        public void CombineMeshes(CombineInstance[] combine) => CombineMeshes(combine, true, true);
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) => CombineMeshes(combine, mergeSubMeshes, true);
        /// <summary>
        /// mergeSubMeshes is ignored, and every instance always goes into one triangle list; Unity
        /// gives each instance its own submesh when it is false.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var verts = new List<Vector3>(); var tris = new List<int>();
            for (int i = 0; i < combine.Length; i++)
            {
                CombineInstance ci = combine[i];
                Mesh m = ci.mesh;
                if (m == null) { Debug.LogError("Combine mesh instance " + i + " is null."); continue; }
                int off = verts.Count;
                Matrix4x4 mat = useMatrices ? ci.transform : Matrix4x4.identity;
                foreach (var v in m.m_Vertices) verts.Add(mat.MultiplyPoint3x4(v));
                foreach (var t in m.m_Triangles) tris.Add(t + off);
            }
            m_Vertices = verts.ToArray();
            m_Triangles = tris.ToArray();
            RecalculateBounds();
        }

        internal Mesh Copy(string newName)
        {
            var m = (Mesh)CloneRaw();
            m.m_Name = newName;
            return m;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Matrix4x4 m = t.localToWorldMatrix;
            Vector3 mn = local.min, mx = local.max;
            Bounds b = new Bounds(m.MultiplyPoint3x4(mn), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
            return b;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds => WorldBounds(transform, new Bounds(center, size));
        // A new box fits the object's own mesh, as in the engine.
        internal override void OnAdded()
        {
            var mf = m_GameObject.GetComponent<MeshFilter>();
            if (mf != null && mf.sharedMesh != null && mf.sharedMesh.vertexCount > 0) { center = mf.sharedMesh.bounds.center; size = mf.sharedMesh.bounds.size; }
        }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public override Bounds bounds => sharedMesh == null ? base.bounds : WorldBounds(transform, sharedMesh.bounds);
        internal override void OnAdded() { sharedMesh = m_GameObject.GetComponent<MeshFilter>()?.sharedMesh; }
    }

    public sealed class Shader : Object
    {
        Shader(string n) { m_Name = n; }
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader(name);
    }

    public class Material : Object
    {
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        /// <summary>
        /// The shader argument is dropped, and the material keeps no shader, unlike Unity, where
        /// the material holds the shader it was built from.
        /// </summary>
        public Material(Shader shader) { }
        public Material(Material source)
        {
            m_Name = source.name;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
        }
        internal Material(string name) { m_Name = name; }
        internal static Material MakeInstance(Material m) { var c = new Material(m); c.m_Name = m.name + " (Instance)"; return c; }
        internal override void ResetCloneState()
        {
            base.ResetCloneState();
            m_Floats = new Dictionary<string, float>(m_Floats);
            m_Colors = new Dictionary<string, Color>(m_Colors);
            m_Textures = new Dictionary<string, Texture>(m_Textures);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public void SetColor(string name, Color value) => m_Colors[name] = value;
        public Color GetColor(string name) => m_Colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetTexture(string name, Texture value) => m_Textures[name] = value;
        public Texture GetTexture(string name) => m_Textures.TryGetValue(name, out var t) ? t : null;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

namespace UnityStandIn
{
    using UnityEngine;

    internal static class Primitives
    {
        internal static Material DefaultMaterial;

        /// <summary>
        /// Only Cube and Plane exist here; Unity's CreatePrimitive also makes spheres, capsules,
        /// cylinders and quads.
        /// </summary>
        internal static GameObject Create(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            var mf = go.AddComponent<MeshFilter>();
            mf.sharedMesh = type == PrimitiveType.Plane ? Plane() : Cube();
            mf.sharedMesh.name = type.ToString();
            var mr = go.AddComponent<MeshRenderer>();
            if (DefaultMaterial == null) DefaultMaterial = new Material("Default-Material");
            mr.sharedMaterial = DefaultMaterial;
            if (type == PrimitiveType.Plane) go.AddComponent<MeshCollider>();
            else go.AddComponent<BoxCollider>();
            return go;
        }

        static Mesh Plane()
        {
            var v = new List<Vector3>(); var t = new List<int>();
            for (int z = 0; z <= 10; z++)
                for (int x = 0; x <= 10; x++) v.Add(new Vector3(5 - x, 0, 5 - z));
            for (int z = 0; z < 10; z++)
                for (int x = 0; x < 10; x++)
                {
                    int i = z * 11 + x;
                    t.AddRange(new[] { i, i + 11, i + 1, i + 1, i + 11, i + 12 });
                }
            return Build(v, t);
        }
        static Mesh Cube()
        {
            var v = new List<Vector3>(); var t = new List<int>();
            Vector3[] n = { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };
            foreach (var f in n)
            {
                Vector3 a = Math.Abs(f.y) > 0.5f ? Vector3.forward : Vector3.up;
                Vector3 b = Vector3.Cross(f, a);
                int o = v.Count;
                v.Add((f - a - b) * 0.5f); v.Add((f - a + b) * 0.5f); v.Add((f + a + b) * 0.5f); v.Add((f + a - b) * 0.5f);
                t.AddRange(new[] { o, o + 1, o + 2, o, o + 2, o + 3 });
            }
            return Build(v, t);
        }
        /// <summary>
        /// Only positions and triangles are set; Unity's primitive meshes also carry normals and
        /// UVs.
        /// </summary>
        static Mesh Build(List<Vector3> v, List<int> t) => new Mesh { vertices = v.ToArray(), triangles = t.ToArray() };
    }
}

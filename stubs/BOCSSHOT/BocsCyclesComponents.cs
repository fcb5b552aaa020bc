// Stand-in for the BOCS Cycles renderer plug-in (BOCSSHOT): the scene components that mark cameras, lights and materials for the renderer.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BOCSSHOT
{
    // Which rays see an object.
    [Flags]
    public enum RayVisibility
    {
        Camera = 1,
        Diffuse = 2,
        Glossy = 4,
        Transmission = 8,
        Shadow = 16,
        Scatter = 32,
        All = Camera | Diffuse | Glossy | Transmission | Shadow | Scatter
    }

    public class BocsCyclesCamera : MonoBehaviour
    {
        public float _exposure = 1f;

        public void SJReset() { }
    }

    public class BocsCyclesLight : MonoBehaviour
    {
        public void IxvoVikAddFunc() { }

        public void ShiJiaAddFunc() { }

        public void Sync() { }
    }

    public class BocsCyclesMaterial : MonoBehaviour
    {
        public static RayVisibility allvisibility = RayVisibility.All;

        public RayVisibility _visibility = RayVisibility.All;
        // Hidden from shadow and reflection rays.
        public RayVisibility _visibility_noShadowFanshe = RayVisibility.Camera | RayVisibility.Diffuse | RayVisibility.Transmission | RayVisibility.Scatter;
        // Material slot -> file name of its main texture.
        public Dictionary<int, string> matsMainTexture = new Dictionary<int, string>();
        protected string[] _nodes;

        // Back to the plain material of the renderer (no node graph).
        public void Reset() { _nodes = null; }

        public void UpdateMaterials() { }

        public void UpdateMesh() { }
    }

    public class BocsCyclesSkip : MonoBehaviour
    {
    }
}

// Stand-in for the TriLibCore model-loading library: downloads a model file and builds its GameObjects (OBJ text only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace TriLibCore
{
    public static class AssetDownloader
    {
        public enum HttpRequestMethod
        {
            Get,
            Post
        }

        // Runs the loads as engine coroutines; made again after the scene was cleared.
        private class Host : MonoBehaviour { }
        private static Host _host;

        public static UnityWebRequest CreateWebRequest(string uri, HttpRequestMethod httpRequestMethod = HttpRequestMethod.Get, string data = null, int timeout = 2000)
        {
            // The data and timeout arguments are ignored in this stub, so a Post sends an empty
            // form and no timeout is set; TriLib sends the given data and sets the given timeout
            // on the request.
            return httpRequestMethod == HttpRequestMethod.Post ? UnityWebRequest.Post(uri, new WWWForm()) : UnityWebRequest.Get(uri);
        }

        public static Coroutine LoadModelFromUri(UnityWebRequest unityWebRequest, Action<AssetLoaderContext> onLoad, Action<AssetLoaderContext> onMaterialsLoad, Action<float> onProgress, Action<Exception> onError = null, GameObject wrapperGameObject = null, AssetLoaderOptions assetLoaderOptions = null, object customContextData = null, string fileExtension = null)
        {
            if (_host == null)
            {
                _host = new GameObject("AssetDownloader").AddComponent<Host>();
            }
            // The customContextData and fileExtension arguments are not passed on in this stub, so
            // the context carries no custom data and the format is never chosen by extension,
            // unlike TriLib, which keeps the custom data on the context and uses the extension to
            // pick a reader.
            return _host.StartCoroutine(Load(unityWebRequest, onLoad, onMaterialsLoad, onProgress, onError, wrapperGameObject, assetLoaderOptions));
        }

        private static IEnumerator Load(UnityWebRequest request, Action<AssetLoaderContext> onLoad, Action<AssetLoaderContext> onMaterialsLoad, Action<float> onProgress, Action<Exception> onError, GameObject wrapper, AssetLoaderOptions options)
        {
            request.SendWebRequest();
            while (!request.isDone)
            {
                onProgress?.Invoke(request.downloadProgress * 0.5f);
                yield return null;
            }
            if (request.error != null)
            {
                onError?.Invoke(new Exception("Model download failed: " + request.error));
                yield break;
            }
            onProgress?.Invoke(0.5f);
            var name = Path.GetFileNameWithoutExtension(request.url.Split('?')[0]);
            GameObject root = null;
            try
            {
                root = BuildObj(request.downloadHandler.text, name);
            }
            catch (Exception)
            {
            }
            if (root == null)
            {
                onError?.Invoke(new Exception("Unreadable model file: " + request.url));
                yield break;
            }
            if (wrapper != null)
            {
                root.transform.SetParent(wrapper.transform, false);
            }
            var context = new AssetLoaderContext { RootGameObject = root, Options = options ?? new AssetLoaderOptions() };
            onProgress?.Invoke(1f);
            onLoad?.Invoke(context);
            onMaterialsLoad?.Invoke(context);
        }

        // v lines give positions; f lines (fan-triangulated) go to the current o/g group, one child object each.
        private static GameObject BuildObj(string text, string name)
        {
            var positions = new List<Vector3>();
            var groups = new List<KeyValuePair<string, List<int>>>();
            List<int> faces = null;
            foreach (var raw in (text ?? "").Split('\n'))
            {
                var parts = raw.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                if (parts[0] == "v" && parts.Length >= 4)
                {
                    positions.Add(new Vector3(Float(parts[1]), Float(parts[2]), Float(parts[3])));
                }
                else if ((parts[0] == "o" || parts[0] == "g") && parts.Length > 1)
                {
                    faces = new List<int>();
                    groups.Add(new KeyValuePair<string, List<int>>(string.Join(" ", parts, 1, parts.Length - 1), faces));
                }
                else if (parts[0] == "f" && parts.Length >= 4)
                {
                    if (faces == null)
                    {
                        faces = new List<int>();
                        groups.Add(new KeyValuePair<string, List<int>>("default", faces));
                    }
                    var first = Index(parts[1], positions.Count);
                    for (var i = 2; i + 1 < parts.Length; i++)
                    {
                        faces.Add(first);
                        faces.Add(Index(parts[i], positions.Count));
                        faces.Add(Index(parts[i + 1], positions.Count));
                    }
                }
            }
            if (groups.TrueForAll(g => g.Value.Count == 0)) return null;
            var root = new GameObject(name);
            foreach (var group in groups)
            {
                if (group.Value.Count == 0) continue;
                // Each child holds only the vertices its faces use.
                var map = new Dictionary<int, int>();
                var vertices = new List<Vector3>();
                var triangles = new int[group.Value.Count];
                for (var i = 0; i < triangles.Length; i++)
                {
                    if (!map.TryGetValue(group.Value[i], out var local))
                    {
                        local = vertices.Count;
                        map[group.Value[i]] = local;
                        vertices.Add(positions[group.Value[i]]);
                    }
                    triangles[i] = local;
                }
                var mesh = new Mesh { name = group.Key, vertices = vertices.ToArray(), triangles = triangles };
                mesh.RecalculateBounds();
                var child = new GameObject(group.Key);
                child.transform.SetParent(root.transform, false);
                child.AddComponent<MeshFilter>().sharedMesh = mesh;
                // A loaded mesh always has a material; an OBJ without one gets one named after the mesh.
                child.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = group.Key };
            }
            return root;
        }

        // "3", "3/1", "3/1/2" or a negative index counted back from the last vertex.
        private static int Index(string part, int count)
        {
            var n = int.Parse(part.Split('/')[0], CultureInfo.InvariantCulture);
            var index = n < 0 ? count + n : n - 1;
            if (index < 0 || index >= count) throw new FormatException("Face index out of range: " + part);
            return index;
        }

        private static float Float(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }
    }
}

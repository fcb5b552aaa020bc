// Stand-in for the TriLibCore model-loading library: the state of one model load and its options.
using System.Threading;
using UnityEngine;

namespace TriLibCore
{
    public class AssetLoaderContext
    {
        public CancellationToken CancellationToken;
        public AssetLoaderOptions Options = new AssetLoaderOptions();
        // The loaded model's top object.
        public GameObject RootGameObject;
    }

    public class AssetLoaderOptions
    {
        public bool FixNormalMaps;
    }
}

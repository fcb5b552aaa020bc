using System.Collections;
using TriLibCore;
using TriLibCore.Utils;
using UnityEngine;

/// <summary>
/// Rebuilds a closet from the layout ReadJsonTool.ParseJson stored for its url.
/// </summary>
public class RegainModel : Singleton<RegainModel>
{
    /// <summary>
    /// Part loads finished (loaded or failed) and started; equal once every part has ended.
    /// </summary>
    public static int loadEndCout;
    public static int allModelCout;
    /// <summary>
    /// Height of the closet base above the floor (m).
    /// </summary>
    public static float offGround;

    /// <summary>
    /// Returns the closet root at once, registered in ClosetTools.ClosetDic; its parts load
    /// asynchronously and are placed at their layout positions.
    /// </summary>
    public GameObject Regain(string url)
    {
        OneSubModels closet = ReadJsonTool.Instance.zeroSubModelsDataDic[url];
        GameObject root = new GameObject(closet.modelName);
        ClosetTools.ClosetDic[root] = closet;
        foreach (OneSubModels part in closet.subModels)
        {
            allModelCout++;
            SystemEvt.StartCoroutineAction(new PartLoader { root = root.transform, part = part }.Load());
        }
        return root;
    }

    class PartLoader : ReadAssetBase
    {
        public Transform root;
        public OneSubModels part;
        bool ended;

        public IEnumerator Load()
        {
            yield return LoadingObj(part.file);
        }

        protected override IEnumerator LoadingObj(string url)
        {
            yield return AssetDownloader.LoadModelFromUri(AssetDownloader.CreateWebRequest(url, AssetDownloader.HttpRequestMethod.Get), OnLoad, OnTexturesLoad, OnProgress, OnError, null, null, null, FileUtils.GetFileExtension(url, false));
        }

        protected override void OnLoad(object data)
        {
            GameObject model = (data as AssetLoaderContext).RootGameObject;
            if (model != null)
            {
                model.name = part.modelName;
                model.transform.SetParent(root, false);
                // Layout y is depth and z height; Unity's y is up.
                model.transform.localPosition = new Vector3(part.position.x, part.position.z, part.position.y) / 1000;
            }
            End();
        }

        protected override void OnError(object context)
        {
            base.OnError(context);
            End();
        }

        void End()
        {
            if (ended)
                return;
            ended = true;
            loadEndCout++;
        }
    }
}

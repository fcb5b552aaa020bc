/*
 * Runs a Cycles path-traced render of the current view and feeds its progress into the render list
 * UI. Rending adds BocsCycles camera and light components to scene objects not marked
 * BocsCyclesSkip, then starts BostRend. BostRend prepares a BocsCyclesMaterial on every mesh
 * renderer, configures and starts the Cycles server, and hooks RendUpdate to InputEvt.updateEvt.
 * RendUpdate refreshes the preview each update and calls EndRender once all samples are done;
 * EndRender uploads the image and strips the temporary components. StopRender shuts the server
 * down and unhooks the update without uploading.
 */
using System.Collections;
using BOCSSHOT;
using UnityEngine;
using UnityEngine.UI;

public class BShotRenderManager : Singleton<BShotRenderManager>
{
    public float speed = 1f;
    /// <summary>
    /// Output size in pixels, plus the sample count in value handed to Cycles; progress is measured
    /// against the server's sample total.
    /// </summary>
    public int renderX = 800;
    public int renderY = 450;
    public int value = 64;
    public GameObject target;
    public Texture2D renderTexture;
    private float startTime;

    public void Rending()
    {
        RendedTexturesList.Instance.CreateUiItem();
        Camera cam = RendCamera.Instance.rendCamera;
        Camera3D.Init();
        target = Camera3D.target.gameObject;
        Camera[] cameras = Object.FindObjectsOfType<Camera>();
        foreach (var camera in cameras)
        {
            if (camera.gameObject.GetComponent<BocsCyclesSkip>() != null)
                continue;
            if (camera.gameObject.GetComponent<BocsCyclesCamera>() == null)
            {
                camera.gameObject.AddComponent<BocsCyclesCamera>();
            }
        }

        BocsCyclesCamera bocsCamera =
            RendCamera.Instance.rendCamera.gameObject.GetComponent<BocsCyclesCamera>();
        bocsCamera._exposure = 1.1f;
        bocsCamera.SJReset();
        
        var lights = Object.FindObjectsOfType<Light>();
        foreach (var light in lights)
        {
            if (light.gameObject.GetComponent<BocsCyclesSkip>() != null)
                continue;
            
            if (light.gameObject.tag == "LightDirectional")
                continue;
      
                
            // IxvoVikAddFunc runs only on light components added here, not on ones already
            // present.
            if (light.gameObject.GetComponent<BocsCyclesLight>() == null)
            {
                light.gameObject.AddComponent<BocsCyclesLight>().IxvoVikAddFunc();
            }
        }

        SystemEvt.StartCoroutineAction(BostRend(cam));
    }

    private IEnumerator SetTexturesRender()
    {
        MeshRenderer[] meshRenders = Object.FindObjectsOfType<MeshRenderer>();
        for (int i = 0; i < meshRenders.Length; i++)
        {
            BocsCyclesMaterial bocsMaterial;
            if (!meshRenders[i].gameObject.GetComponent<BocsCyclesMaterial>())
            {
                bocsMaterial = meshRenders[i].gameObject.AddComponent<BocsCyclesMaterial>();
            }
            else
            {
                bocsMaterial = meshRenders[i].gameObject.GetComponent<BocsCyclesMaterial>();
            }

            // RenderMatProperty components rebuild through ResetCorou, and yielding it makes the
            // loop wait for that nested coroutine before moving to the next renderer. Plain
            // materials read their textures and Reset at once.
            if (bocsMaterial as RenderMatProperty)
            {
                var matProperty = bocsMaterial as RenderMatProperty;
                yield return matProperty.ResetCorou();
            }
            else
            {
                new SaveModelTex().ReadModelTextures(meshRenders[i].gameObject);
                bocsMaterial.Reset();
            }
            
            bocsMaterial._visibility = bocsMaterial._visibility_noShadowFanshe;
            
            if (meshRenders[i].gameObject.layer == LyMgr.L_Jiaju_floor)
                bocsMaterial._visibility = BocsCyclesMaterial.allvisibility;
        }
    }

    private IEnumerator BostRend(Camera cam)
    {
        // Materials are prepared first because the scene is pushed to the server right after.
        yield return SetTexturesRender();
        BocsCyclesServer.CyclesStart(true);
        BocsCyclesServer.CyclesSetDevice("cpu");
        BocsCyclesServer.CyclesSetRenderCamera(cam, cam.GetComponent<BocsCyclesCamera>());
        BocsCyclesServer.CyclesSetRenderSize(renderX, renderY);
        BocsCyclesServer.CyclesSetRenderSamples(value);
        BocsCyclesServer.UpdateScene();
        BocsCyclesServer.UpdateObject(target);
        BocsCyclesServer.CyclesResetSession();
        RenderManager.Instance.isRendeding = false;
        // Removing before adding keeps RendUpdate subscribed only once, even if an earlier render
        // left it hooked.
        InputEvt.updateEvt -= RendUpdate;
        InputEvt.updateEvt += RendUpdate;
        startTime = Time.time;
    }

    public void StopRender()
    {
        BocsCyclesServer.CyclesShutdown();
        InputEvt.updateEvt -= RendUpdate;
    }

    private void EndRender()
    {
        // Render type maps Normal to 1, Top to 2 and VR to 3; any other type uploads as 1.
        string typeName = "1";
        if (RenderManager.Instance._renderType == EnumList.RenderType.Normal)
            typeName = "1";
        else if (RenderManager.Instance._renderType == EnumList.RenderType.Top)
            typeName = "2";
        else if (RenderManager.Instance._renderType == EnumList.RenderType.VR)
            typeName = "3";
        RendedTexturesList.Instance.WriteTextureToServer(typeName, renderTexture,
            DrawHouseUnit.Instance.CheckIndex(RendCamera.Instance.rendCamera.transform.position));
        RenderManager.Instance.EndRend();
        // RenderMatProperty components stay with only their texture list cleared, so their
        // configJson remains for the next render. Other BocsCyclesMaterial components are removed,
        // along with every BocsCyclesLight and BocsCyclesSkip.
        var gameObjects = Object.FindObjectsOfType<GameObject>();
        foreach (var go in gameObjects)
        {
            var renderMat = go.GetComponent<BocsCyclesMaterial>();
            if (renderMat as RenderMatProperty)
            {
                renderMat.matsMainTexture.Clear();
            }
            else
            { 
                Object.DestroyImmediate(renderMat);
            }

            Object.DestroyImmediate(go.GetComponent<BocsCyclesLight>());
            Object.DestroyImmediate(go.GetComponent<BocsCyclesSkip>());
        }

        BocsCyclesServer.CyclesShutdown();
        InputEvt.updateEvt -= RendUpdate;

        if (System.IO.Directory.Exists(SaveModelTexture.Instance.CyclePath))
        {
            SaveModelTexture.Instance.DelAssets(SaveModelTexture.Instance.CyclePath);
        }
    }

    private void ResValue()
    {
    }
    
    
    private void RendUpdate()
    {
        // The integer counts are divided as floats, so when _sample reaches _samples the quotient
        // is exactly 1 (for example 64/64).
        float progress = (float)BocsCyclesServer._sample / BocsCyclesServer._samples;
        if (progress == 1)
        {
            // The finished image is fetched before EndRender so that it is the one uploaded.
            renderTexture = BocsCyclesServer.CyclesGetRender();
            EndRender();
            return;
        }

        // Each update copies the partial render into renderTexture and into the current list
        // item's RawImage, then shows the progress panel.
        RendedTexturesList.Instance.currRendUiItemGo.GetComponent<RawImage>().texture =
            renderTexture = BocsCyclesServer.CyclesGetRender();
        RendedTexturesList.Instance.currRendUiItemGo.transform.Find("Image").gameObject.SetActive(true);
        RendedTexturesList.Instance.currRendUiItemGo.transform.Find("Image/Slider").GetComponent<Slider>().value = progress;
        // Time left is elapsed/progress minus elapsed; e.g. 10 s at 25% gives 40 - 10 = 30 s. It waits 3
        // s so early tiny values of progress give no wild estimates.
        if (Time.time - startTime > 3f)
        {
            RendedTexturesList.Instance.currRendUiItemGo.transform.Find("Image/SurplusTime").GetComponent<Text>()
                .text = Mathf.Round((Time.time - startTime) / progress - (Time.time - startTime)).ToString() + "s";
        }

        // The percentage is rounded; for example, progress 0.456 shows 46%.
        RendedTexturesList.Instance.currRendUiItemGo.transform.Find("Image/Ratio").GetComponent<Text>().text =
            (Mathf.Round(progress * 100)).ToString() + "%";
    }
}

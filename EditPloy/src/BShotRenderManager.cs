using System.Collections;
using BOCSSHOT;
using UnityEngine;
using UnityEngine.UI;

public class BShotRenderManager : Singleton<BShotRenderManager>
{
    public float speed = 1f;
    public int renderX = 800;
    public int renderY = 450;
    public int value = 64;
    public GameObject target;
    public Texture2D renderTexture;
    private float startTime;

    /// <summary>
    /// Adds path-tracer components to every camera and light not marked skip, then starts the
    /// render coroutine.
    /// </summary>
    public void Rending()
    {
        RendedTexturesList.Instance.CreateUiItem();
        Camera cam = RendCamera.Instance.rendCamera;
        Camera3D.Init();
        target = Camera3D.target.gameObject;
        Camera[] arrCam = Object.FindObjectsOfType<Camera>();
        foreach (var var in arrCam)
        {
            if (var.gameObject.GetComponent<BocsCyclesSkip>() != null)
                continue;
            if (var.gameObject.GetComponent<BocsCyclesCamera>() == null)
            {
                var.gameObject.AddComponent<BocsCyclesCamera>();
            }
        }

        BocsCyclesCamera _bocsCyclesCamera =
            RendCamera.Instance.rendCamera.gameObject.GetComponent<BocsCyclesCamera>();
        _bocsCyclesCamera._exposure = 1.1f;
        // Exposure must be set before the reset so it takes effect for this render.
        _bocsCyclesCamera.SJReset();
        
        var arrLight = Object.FindObjectsOfType<Light>();
        foreach (var var in arrLight)
        {
            if (var.gameObject.GetComponent<BocsCyclesSkip>() != null)
                continue;
            
            // Lights tagged "LightDirectional" are kept out of the path-traced scene.
            if (var.gameObject.tag == "LightDirectional")
                continue;
      
                
            if (var.gameObject.GetComponent<BocsCyclesLight>() == null)
            {
                var.gameObject.AddComponent<BocsCyclesLight>().IxvoVikAddFunc();
            }
        }

        SystemEvt.StartCoroutineAction(BostRend(cam));
    }

    private IEnumerator SetTexturesRender()
    {
        MeshRenderer[] meshRenders = Object.FindObjectsOfType<MeshRenderer>();
        for (int i = 0; i < meshRenders.Length; i++)
        {
            BocsCyclesMaterial _mat;
            if (!meshRenders[i].gameObject.GetComponent<BocsCyclesMaterial>())
            {
                _mat = meshRenders[i].gameObject.AddComponent<BocsCyclesMaterial>();
            }
            else
            {
                _mat = meshRenders[i].gameObject.GetComponent<BocsCyclesMaterial>();
            }

            // Configured materials build their nodes over several frames; others take their
            // textures straight from the model.
            if (_mat as RenderMatProperty)
            {
                var mp = _mat as RenderMatProperty;
                yield return mp.ResetCorou();
            }
            else
            {
                new SaveModelTex().ReadModelTextures(meshRenders[i].gameObject);
                _mat.Reset();
            }
            
            // Hides most objects from shadow and reflection rays; only floor-layer furniture stays
            // fully visible.
            _mat._visibility = _mat._visibility_noShadowFanshe;
            
            if (meshRenders[i].gameObject.layer == LyMgr.L_Jiaju_floor)
                _mat._visibility = BocsCyclesMaterial.allvisibility;
        }
    }

    private IEnumerator BostRend(Camera cam)
    {
        // Materials must be ready before the scene is uploaded to Cycles.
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
        InputEvt.updateEvt -= RendUpdate;
        // Removing first keeps the handler from being added twice across repeated renders.
        InputEvt.updateEvt += RendUpdate;
        startTime = Time.time;
    }

    public void StopRender()
    {
        BocsCyclesServer.CyclesShutdown();
        InputEvt.updateEvt -= RendUpdate;
    }

    /// <summary>
    /// Uploads the finished image, strips the temporary render components and deletes the cached
    /// textures.
    /// </summary>
    private void EndRender()
    {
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
        var goes = Object.FindObjectsOfType<GameObject>();
        foreach (var var in goes)
        {
            var renderMat = var.GetComponent<BocsCyclesMaterial>();
            // Configured material components are kept with cleared textures; all other material
            // components are removed.
            if (renderMat as RenderMatProperty)
            {
                renderMat.matsMainTexture.Clear();
            }
            else
            { 
                Object.DestroyImmediate(renderMat);
            }

            Object.DestroyImmediate(var.GetComponent<BocsCyclesLight>());
            Object.DestroyImmediate(var.GetComponent<BocsCyclesSkip>());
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
        // Progress from 0 to 1; a zero sample total gives NaN, which never equals 1.
        float s = (float)BocsCyclesServer._sample / (float)BocsCyclesServer._samples;
        if (s == 1)
        {
            renderTexture = BocsCyclesServer.CyclesGetRender();
            EndRender();
            return;
        }

        RendedTexturesList.Instance.currRendUiItemGo.GetComponent<RawImage>().texture =
            renderTexture = BocsCyclesServer.CyclesGetRender();
        RendedTexturesList.Instance.currRendUiItemGo.transform.Find("Image").gameObject.SetActive(true);
        RendedTexturesList.Instance.currRendUiItemGo.transform.Find("Image/Slider").GetComponent<Slider>().value = s;
        // Time left is elapsed/s minus elapsed; e.g. 10 s at 25% gives 40 - 10 = 30 s. It waits 3
        // s so early tiny values of s give no wild estimates.
        if (Time.time - startTime > 3f)
        {
            RendedTexturesList.Instance.currRendUiItemGo.transform.Find("Image/SurplusTime").GetComponent<Text>()
                .text = Mathf.Round((Time.time - startTime) / s - (Time.time - startTime)).ToString() + "s";
        }

        RendedTexturesList.Instance.currRendUiItemGo.transform.Find("Image/Ratio").GetComponent<Text>().text =
            (Mathf.Round(s * 100)).ToString() + "%";
    }
}

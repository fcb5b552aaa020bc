/*
 * Extends BocsCyclesMaterial with JSON material configurations that are turned into Cycles node
 * data. Start destroys the component when configJson is null. ResetCorou calls UpdateMaterials and
 * UpdateMesh, then hands each config to ReadProperty for a new MatPropertys. It then steps
 * RenderMatPropertyManager.JoinNodes once per frame end and stores its final Current as _nodes; a
 * null config clears _nodes.
 */
using System.Collections;
using BOCSSHOT;
using UnityEngine;
using UnityEngine.Rendering;
using LitJson;
public class RenderMatProperty : BocsCyclesMaterial
{
    public MatPropertys[] matPropertyData;
    public JsonData[] configJson;

    void Start()
    {
        if (configJson == null)
        {
            Object.DestroyImmediate(this);
        }
    }

    private IEnumerator CalMaterialProperty(JsonData[] jsonDatas)
    {
        if (jsonDatas == null)
        {
            _nodes = null;
            yield break;
        }

        matPropertyData = new MatPropertys[jsonDatas.Length];
        for (int i = 0; i < jsonDatas.Length; i++)
        {
            matPropertyData[i] = new MatPropertys();
            Singleton<RenderReadMatPropertyJson>.Instance.ReadProperty(jsonDatas[i],
                matPropertyData[i].matProperties);
        }
        var manager = new RenderMatPropertyManager();
        var joinNodes = manager.JoinNodes(matPropertyData);
        while (joinNodes.MoveNext())
        {
            yield return new WaitForEndOfFrame();
        }
        // The as cast gives null when the final value is not a string array.
        _nodes = joinNodes.Current as string[];
    }

    public IEnumerator ResetCorou()
    {
        UpdateMaterials();
        UpdateMesh();
        yield return CalMaterialProperty(configJson);
    }
}

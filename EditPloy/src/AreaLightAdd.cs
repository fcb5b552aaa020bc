/*
 * Fills the space around a mesh with a grid of area lights facing down, a mirrored grid facing up
 * and one shadow light, each registered with the Cycles renderer through BocsCyclesLight.
 * LightProcess drives the whole pass. CalculateAllArea turns the scaled mesh bounds into a span,
 * CalculateLight fills lightsPos and lightCount from that span, and SetLightColor picks LightColor
 * from the render settings. Only then are the lights built, because AddIxvovikLight copies
 * LightColor, Intensity and Range into each new light as it creates it.
 */
using BOCSSHOT;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AreaLightAdd : MonoBehaviour
{
    /// <summary>
    /// 基准尺寸
    /// </summary>
    public Vector3 SignLightArea { get; set; } = new Vector3(2, 2, 2);

    /// <summary>
    /// 偏移位置
    /// </summary>
    public Vector3 PosOffSet { get; set; } = new Vector3(0, 0, 0);

    /// <summary>
    /// 范围
    /// </summary>
    public float Range { get; private set; } = 100;

    /// <summary>
    /// 灯光颜色
    /// </summary>
    public Color LightColor { get; set; } = new Color(1, 0.78f, 0f, 1f);
    /// <summary>
    /// 强度
    /// </summary>
    public float Intensity { get; set; } = 100f;

    /// <summary>
    /// 间接光
    /// </summary>
    public float BounceIntensity { get; set; } = 0.5f;

    /// <summary>
    /// 输入的面积
    /// </summary>
    public Vector3 InputArea { get; set; }
    /// <summary>
    /// 当前模型面积
    /// </summary>
    private Vector3 AllArea = Vector3.zero;

    /// <summary>
    /// 每个灯光尺寸
    /// </summary>
    private Vector2 lightAreaSize = Vector2.one;

    /// <summary>
    /// 灯光摆放的位置集合
    /// </summary>
    private List<Vector3> lightsPos = new List<Vector3>();

    /// <summary>
    /// 当前模型上下灯光的个数
    /// </summary>
    private int lightCount = 0;

    /// <summary>
    /// 灯光集合
    /// </summary>
    private List<BocsCyclesLight> lights = new List<BocsCyclesLight>();

    /// <summary>
    /// 距离拉伸
    /// </summary>
    private float disScale = 1.5f;

    /// <summary>
    /// 阴影灯位置
    /// </summary>
    private Vector3 shadowLightLocalPos = new Vector3(0f, 0.5f, 0f);
    private Quaternion shadowLightLocalRot = Quaternion.Euler(90f, 0f, 0f);
    private Vector2 shadowLightSize = new Vector2(5f, 5f);
    private Color shadowLightColor = Color.white;

    private float shadowLightIntensity = 200f;
    private float shadowLightBounceIntensity = 10f;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Call this once the MeshFilter and scale are final, because the layout is read from them at
    /// this moment and later mesh changes do not move the lights.
    /// </summary>
    public void LightProcess()
    {
        CalculateAllArea();

        CalculateLight();

        SetLightColor();

        AddShadowLight();

        AddLights();
    }

    /// <summary>
    /// Creates a child object carrying both an AddedLight and a BocsCyclesLight and applies the
    /// shared transform and light values. setup then runs so the values it assigns win. Sync and
    /// the server update come last, so the renderer gets the final values. Returns null if either
    /// component is missing.
    /// </summary>
    public BocsCyclesLight AddIxvovikLight(string name, string cull = null, Action<Transform, AddedLight, BocsCyclesLight> setup = null)
    {
        Transform trans = new GameObject(name, typeof(AddedLight), typeof(BocsCyclesLight)).transform;
        AddedLight light = trans.GetComponent<AddedLight>();
        BocsCyclesLight bocsLight = trans.GetComponent<BocsCyclesLight>();
        if (null == trans || null == light || null == bocsLight)
            return null;

        SetIxvoVikCommonTransform(trans);
        SetIxvoVikCommonLight(light, cull);

        setup?.Invoke(trans, light, bocsLight);

        IxvoVikCyclesLight(bocsLight);
        return bocsLight;
    }

    /// <summary>
    /// 设置公共灯光数据
    /// </summary>
    /// <param name="light"></param>
    /// <param name="cull"></param>
    private void SetIxvoVikCommonLight(AddedLight light, string cull)
    {
        light.Range = Range;
        light.Type = LightType.Area;
        light.Color = LightColor;
        light.Intensity = Intensity;
        light.BShadow = true;
        light.enabled = false;
    }

    private void IxvoVikCyclesLight(BocsCyclesLight bocsLight)
    {
        bocsLight.Sync();
        BocsCyclesServer.UpdateObject(bocsLight.gameObject);
    }

    /// <summary>
    /// 添加阴影用的灯光
    /// </summary>
    private void AddShadowLight()
    {
        AddIxvovikLight("ShadowLight", null, (trans, light, bocsLight) =>
        {
            trans.localPosition = shadowLightLocalPos;
            trans.localRotation = shadowLightLocalRot;
            light.Shadows = LightShadows.Soft;
            light.Color = LightColor;
            light.Intensity = shadowLightIntensity;
        });
    }

    /// <summary>
    /// 更新灯光
    /// </summary>
    private void UpDataLights()
    {
        foreach (var item in lights)
        {
            item.Sync();
            BocsCyclesServer.UpdateObject(item.gameObject);
        }
    }

    private void AddLights()
    {
        for (int i = 0; i < lightCount; i++)
        {
            var areaLight = AddIxvovikLight("AreaLight", null, (trans, light, bocsLight) =>
            {
                trans.localPosition = new Vector3(0, 6f, 0f);
                trans.localRotation = Quaternion.Euler(90, 0, 0);
                light.BShadow = false;
            });
            areaLight.transform.localPosition += lightsPos[i];
            lights.Add(areaLight);
        }

        for (int i = 0; i < lightCount; i++)
        {
            // The bottom row mirrors the top one: 6 units below, facing up, with the offset
            // subtracted. The grid is symmetric about zero, so this gives the same set of points
            // in reverse order.
            var areaLight = AddIxvovikLight("AreaLight", "FloorLayer", (trans, light, bocsLight) =>
            {
                trans.localPosition = new Vector3(0, -6f, 0f);
                trans.localRotation = Quaternion.Euler(-90, 0, 0);
                light.BShadow = false;
            });
            areaLight.transform.localPosition -= lightsPos[i];
            lights.Add(areaLight);
        }
    }

    private void SetIxvoVikCommonTransform(Transform trans)
    {
        trans.SetParent(transform);
        trans.localPosition = PosOffSet;
        trans.localRotation = Quaternion.Euler(0, 0, 0);
        trans.localScale = Vector3.one;
    }

    /// <summary>
    /// 设置颜色
    /// </summary>
    private void SetLightColor()
    {
        Color32 color;
        if (string.IsNullOrEmpty(Singleton<RenderSetData>.Instance._Light))//没有数据就保底使用第一个颜色
        {
            color = RenderLights.roomsLightColors[0];
        }
        else
        {
            // The setting is a 1-based number, so "3" selects roomsLightColors[2]; text that is
            // not a whole number makes int.Parse throw.
            int colorIndex = int.Parse(Singleton<RenderSetData>.Instance._Light) - 1;
            color = RenderLights.roomsLightColors[colorIndex];
        }
        // Color32 channels are bytes from 0 to 255, and dividing by 255 maps them to Color's 0 to
        // 1 range; for example, 128 becomes about 0.502.
        LightColor = new Color((float)color.r / 255, (float)color.g / 255, (float)color.b / 255, (float)color.a / 255);
    }


    /// <summary>
    /// 计算面积
    /// </summary>
    private void CalculateAllArea()
    {
        // Mesh bounds are in the mesh's own space, so multiplying by localScale gives the size to
        // cover; any parent scale is not included.
        Bounds bounds = GetComponent<MeshFilter>().sharedMesh.bounds;
        Vector3 size = bounds.size;
        InputArea = new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y, size.z * transform.localScale.z);
        var clampedArea = Vector3.zero;

        clampedArea.x = Mathf.Max(InputArea.x, 2 * disScale * SignLightArea.x);
        clampedArea.y = Mathf.Max(InputArea.y, 2 * disScale * SignLightArea.y);
        clampedArea.z = Mathf.Max(InputArea.z, 2 * disScale * SignLightArea.z);

        lightAreaSize = new Vector2(SignLightArea.x, SignLightArea.z);
        // Worked with the defaults (cell 2, disScale 1.5): a 10-unit x size stays 10 and leaves a
        // span of 7. A 4-unit size is raised to 6 and leaves 3.
        this.AllArea = clampedArea - disScale * SignLightArea;
    }

    /// <summary>
    /// 计算灯光个数
    /// </summary>
    private void CalculateLight()
    {
        // This counts the whole cells that fit in the span; for example, a span of 7 with cells of
        // 2 gives floor(3.5) = 3.
        int countX = Mathf.FloorToInt(AllArea.x / this.SignLightArea.x);
        int countY = Mathf.FloorToInt(AllArea.y / this.SignLightArea.y);
        int countZ = Mathf.FloorToInt(AllArea.z / this.SignLightArea.z);

        if (countX == 0 && countZ == 0)
        {
            lightCount = 1;
            lightsPos.Add(new Vector3(0, 0, 0));
            return;
        }

        // This branch makes a single row along z with countZ + 1 points from −span/2 to +span/2,
        // so both ends get a light. For example, span 7 and count 3 give z at −3.5, about −1.17,
        // about 1.17 and 3.5.
        if (countX == 0)
        {
            lightCount = countZ + 1;
            float start = -AllArea.z * 0.5f;
            float interval = AllArea.z / countZ;
            for (int j = 0; j < this.lightCount; j++)
            {
                float offsetZ = interval * j + start;
                lightsPos.Add(new Vector3(0, 0, offsetZ));
            }
            return;
        }

        if (countZ == 0)
        {
            lightCount = countX + 1;
            float start = -AllArea.x * 0.5f;
            float interval = AllArea.x / countX;
            for (int i = 0; i < this.lightCount; i++)
            {
                float offsetX = interval * i + start;
                lightsPos.Add(new Vector3(offsetX, 0, 0));
            }
            return;
        }

        // A grid of (countX+1) by (countZ+1) points from -span/2 to +span/2 on each axis. Example: a span
        // of 6 on x gives 3 intervals of 2, with x at -3, -1, 1 and 3.
        lightCount = (countX + 1) * (countZ + 1);
        // Positions are stored x-major, so point (i, j) sits at index i × (countZ + 1) + j. With
        // the default minimum span of 3, each axis gets 2 points, giving 4 positions and 8 area
        // lights.
        float xInterval = AllArea.x / countX;
        float zInterval = AllArea.z / countZ;
        for (int i = 0; i < countX + 1; i++)
        {
            float offsetX = -AllArea.x * 0.5f + i * xInterval;
            for (int j = 0; j < countZ + 1; j++)
            {
                float offsetZ = -AllArea.z * 0.5f + j * zInterval;
                lightsPos.Add(new Vector3(offsetX, 0, offsetZ));
            }
        }
    }
}

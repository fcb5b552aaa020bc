using UnityEngine;
using LitJson;
using DG.Tweening;
using System;

/// <summary>
/// Holds light settings as serialized fields with plain get and set properties; nothing here
/// applies them to a Unity Light.
/// </summary>
public class AddedLight : MonoBehaviour
{
    [SerializeField,Tooltip("灯光颜色")]
    private Color color = Color.white;

    [SerializeField,Tooltip("灯光类型")]
    private LightType type = LightType.Point;

    [SerializeField,Tooltip("灯光强度")]
    private float intensity = 1;

    [SerializeField,Tooltip("灯光柔和")]
    private float smooth = 0;

    /// <summary>
    /// Tooltip says range only matters for non-directional lights.
    /// </summary>
    [SerializeField,Tooltip("范围--作用非平行光")]
    private float range = 30;

    /// <summary>
    /// Tooltip says spot angle only matters for spot lights.
    /// </summary>
    [SerializeField,Tooltip("探角--作用探照灯")]
    private float spotAngle = 0;

    [SerializeField,Tooltip("阴影类型")]
    private LightShadows shadows = LightShadows.Hard;

    [SerializeField,Tooltip("是否产生阴影")]
    private bool bShadow = true;

    [SerializeField,Tooltip("是否多重抽样")]
    private bool bMis = true;

    [SerializeField,Tooltip("阴影尺寸?")]
    private float size = 0.1f;

    /// <summary>
    /// Bounce, diffuse, glossy, transmission and scatter flags are stored for a renderer light type
    /// and are not used in this class.
    /// </summary>
    [SerializeField,Tooltip("最大反弹次数")]
    private int maxBounces = 1024;

    [SerializeField,Tooltip("是否产生漫反射")]
    private bool bDiffuse = true;

    [SerializeField,Tooltip("是否产生高光")]
    private bool bGlossy = true;

    [SerializeField,Tooltip("是否传递")]
    private bool bTransmission = true;

    [SerializeField,Tooltip("是否散射")]
    private bool bScatter = true;

    public Color Color
    {
        get => color;
        set => color = value;
    }

    public LightType Type
    {
        get => type;
        set => type = value;
    }

    public float Intensity
    {
        get => intensity;
        set => intensity = value;
    }

    public float Smooth
    {
        get => smooth;
        set => smooth = value;
    }

    public float Range
    {
        get => range;
        set => range = value;
    }

    public float SpotAngle
    {
        get => spotAngle;
        set => spotAngle = value;
    }

    public LightShadows Shadows
    {
        get => shadows;
        set => shadows = value;
    }

    public bool BShadow
    {
        get => bShadow;
        set => bShadow = value;
    }

    public bool BMis
    {
        get => bMis;
        set => bMis = value;
    }

    public float Size
    {
        get => size;
        set => size = value;
    }

    public int MaxBounces
    {
        get => maxBounces;
        set => maxBounces = value;
    }

    public bool BDiffuse
    {
        get => bDiffuse;
        set => bDiffuse = value;
    }

    public bool BGlossy
    {
        get => bGlossy;
        set => bGlossy = value;
    }

    public bool BTransmission
    {
        get => bTransmission;
        set => bTransmission = value;
    }

    public bool BScatter
    {
        get => bScatter;
        set => bScatter = value;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    void InitLight(BOCSSHOT.BocsCyclesLight cyclesLight)
    {
        
    }


    // Update is called once per frame
    void Update()
    {
    }
}

/*
 * Holds one material's render parameters as plain public fields. These cover diffuse, reflection
 * and refraction colours and values, texture references with their path strings, and a second
 * group of underscore-prefixed settings such as metal, gloss, specular, emission and normal
 * strength.
 */
using UnityEngine;
public class Property
{

    /// <summary>
    /// Colours set from Color.white convert to Color32 (255,255,255,255). Floats without an
    /// initializer, such as reflex_roughness and _metal, start at 0, and textures start at null.
    /// </summary>
    public Color32 diffuse_color = Color.white;
    public Color32 diffuse_color_ = Color.white;
    //贴图参数

    public Texture2D diffuse_map = null;
    public string diffuse_map_path;

    //内外表面粗糙度
    public float reflex_roughness ;
    public Color32 reflex_Color = Color.white;

    //黑白格
    public Texture2D reflex_map = null;
    public string reflex_map_path;


   


    public float reflex_bilie = 0.5f;
    public Color32 reflex_black = Color.black;
    public Color32 reflex_white = Color.white;



    public float reflex_intensity = 1f;

    //新变量，区分内外表面颜色，为兼容老版本方案
    public Color32 reflex_Color_ = Color.white;
    public Color32 refraction_Color = Color.white;
    public float refraction_value;
    public float refraction_roughness;
    //新加的默认参数
    public Color _color = Color.white;
    public float _normal = 1.0f;
    public float _metal;
    public float _gloss;
    public float _spec;
    public Color _specColor = (Color.black);
    public float _emissionPower;
    public Color _emissionColor = Color.black;

    public Texture _mainTex;
    public Texture _metalTex;
    public Texture _specTex;
    public Texture _normalTex;
    public Texture _emissionTex;
}

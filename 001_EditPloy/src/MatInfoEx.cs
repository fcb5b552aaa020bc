using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Material and UV description of one surface: textures, offset, rotation, scale, alignment and
/// paving pattern.
/// </summary>
public class MatInfoEx
{
    public List<Texture> textures;
    public GameObject obj;
    public EnumList.AlignmentType alignment;
    public float x;
    public float y;
    public float z;
    public float rotation;
    public float scaleX;
    public float scaleY;
    public int MatID;
    public MatUVInfo matUVInfo = new MatUVInfo();

    public MatInfoEx(List<Texture> textures, GameObject obj, EnumList.YZ_type type, EnumList.AlignmentType alignment,
        float x, float y, float z, float rotation, float scaleX, float scaleY)
    {
        this.textures = textures;
        this.obj = obj;
        this.alignment = alignment;
        this.x = x;
        this.y = y;
        this.z = z;
        this.rotation = rotation;
        this.scaleX = scaleX;
        this.scaleY = scaleY;
    }
}

/// <summary>
/// Paving pattern and the ids of the textures laid with it.
/// </summary>
public class MatUVInfo
{
    public EnumList.ProgramMapType programMapType;
    public List<string> mainTexIds = new List<string>();
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Material description of one surface: its textures, material id and paving pattern.
/// </summary>
public class MatInfoEx
{
    public List<Texture> textures;
    public GameObject obj;
    public int MatID;
    public MatUVInfo matUVInfo = new MatUVInfo();

    public MatInfoEx(List<Texture> textures, GameObject obj, EnumList.YZ_type type, EnumList.AlignmentType alignment,
        float x, float y, float z, float rotation, float scaleX, float scaleY)
    {
        this.textures = textures;
        this.obj = obj;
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

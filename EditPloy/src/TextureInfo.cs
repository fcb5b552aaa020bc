/*
 * Stored state of a texture on an object: tiling type, id, float array, material index, shader
 * type.
 */
using UnityEngine;
using LitJson;

public class TextureInfo : BaseStorageGood
{
    public GameObject obj;
    public EnumList.ProgramMapType tiledType;//贴图平铺类型
    public string id;
    public float[] propts;
    public int matID;
    public ShaderType shaderT;
}

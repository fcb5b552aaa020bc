using UnityEngine;

/// <summary>
/// Shader kind per material slot of the mesh.
/// </summary>
public class MeshShaderType : MonoBehaviour
{
    public ShaderType[] shaderType = new ShaderType[1];
}

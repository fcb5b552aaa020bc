using UnityEngine;

/// <summary>
/// Outline highlight of a selected model.
/// </summary>
public class OpenGLOutLine : MonoBehaviour
{
    public void SetCommbinary(bool isGroup, string groupId)
    {
    }
}

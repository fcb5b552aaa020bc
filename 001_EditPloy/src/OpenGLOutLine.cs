using UnityEngine;

/// <summary>
/// Outline highlight of a selected model; a model in a combination is highlighted with its group.
/// </summary>
public class OpenGLOutLine : MonoBehaviour
{
    public bool isCommbinary;
    public string commbinaryGuid;

    public void SetCommbinary(bool isGroup, string groupId)
    {
        isCommbinary = isGroup;
        commbinaryGuid = groupId;
    }
}

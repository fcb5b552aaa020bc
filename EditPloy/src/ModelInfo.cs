using UnityEngine;

/// <summary>
/// Marks a placed catalogue model and carries its catalogue info.
/// </summary>
public class ModelInfo : MonoBehaviour
{
    public MessageDef.CurrentGoodInfo info = new MessageDef.CurrentGoodInfo();
}

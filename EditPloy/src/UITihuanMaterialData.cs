using UnityEngine;

/// <summary>
/// Payload of the material-replacement panel.
/// </summary>
public class UITihuanMaterialData
{
    public UITihuanMaterialData(GameObject model)
    {
    }
}

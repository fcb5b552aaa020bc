using UnityEngine;

/// <summary>
/// Payload of the material-replacement panel: the model being edited.
/// </summary>
public class UITihuanMaterialData
{
    public GameObject model;

    public UITihuanMaterialData(GameObject model)
    {
        this.model = model;
    }
}

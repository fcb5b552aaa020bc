using LitJson;
using UnityEngine;

/// <summary>
/// Payload of the product-details panel.
/// </summary>
public class UIPropertyData
{
    public UIPropertyData(string id, string name, JsonData json, Texture image)
    {
    }
}

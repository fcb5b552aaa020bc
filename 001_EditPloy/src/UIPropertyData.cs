using LitJson;
using UnityEngine;

/// <summary>
/// Payload of the product-details panel: catalogue id, item name, item record and preview.
/// </summary>
public class UIPropertyData
{
    public string id;
    public string name;
    public JsonData json;
    public Texture image;

    public UIPropertyData(string id, string name, JsonData json, Texture image)
    {
        this.id = id;
        this.name = name;
        this.json = json;
        this.image = image;
    }
}

using System;

/// <summary>
/// One rule entry of a material property. Subclasses stay in the global namespace, because
/// RenderMatPropertyManager matches their type names.
/// </summary>
[Serializable]
public class ItemDataBase
{
    public string id;
    public string name;

    public ItemDataBase(string _id, string _name)
    {
        this.id = _id;
        this.name = _name;
    }
}

using System;

[Serializable]
public class ItemDataValue : ItemDataBase
{
    /// <summary>
    /// Raw value string from the JSON; it is not parsed here.
    /// </summary>
    public string _value;

    public ItemDataValue(string _id, string _name, string __value) : base(_id, _name)
    {
        this._value = __value;
    }
}

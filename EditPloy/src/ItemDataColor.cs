/*
 * Passes id and name to ItemDataBase and keeps the color string.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemDataColor : ItemDataBase
{
    public string _color;

    public ItemDataColor(string _id, string _name, string __color) : base(_id, _name)
    {
        this._color = __color;
    }
}

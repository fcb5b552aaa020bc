/*
 * Serializable containers: MatPropertys wraps a list of MatProperty, each holding an id, a name
 * and its ItemDataBase entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class MatPropertys
{
    public List<MatProperty> matProperties = new List<MatProperty>();
}

[Serializable]
public class MatProperty
{
    public string id;
    public string name;

    public List<ItemDataBase> itemDatas = new List<ItemDataBase>();

    public MatProperty(string _id, string _name, List<ItemDataBase> _itemDatas)
    {
        this.id = _id;
        this.name = _name;
        // The caller's list is kept, not copied.
        this.itemDatas = _itemDatas;
    }
}

/*
 * Passes id and name to ItemDataBase and keeps a texture URL string.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemDataTexture : ItemDataBase
{
    public string textureUrl;

    public ItemDataTexture(string _id, string _name, string _textureUrl) : base(_id, _name)
    {
        this.textureUrl = _textureUrl;
    }
}

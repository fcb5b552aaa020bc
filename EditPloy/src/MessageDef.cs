using LitJson;
using UnityEngine;

/// <summary>
/// Message and payload types sent through MessageInterface and kept on ModelInfo.
/// </summary>
public class MessageDef
{
    /// <summary>
    /// Catalogue info of one placed model: collider size (m), the item record, its position code and
    /// preview.
    /// </summary>
    public class CurrentGoodInfo
    {
        public Vector3 size;
        public JsonData json;
        public string type;
        public Texture m_texture;
    }

    /// <summary>
    /// Sent when a tile or texture item finished downloading.
    /// </summary>
    public class IsCommTexture
    {
        public string arg_id;
        public Texture2D arg_texture;
        public bool showMouseIcon;
        public JsonData arg_jsondata;
        public EnumList.ProgramMapType programType;
    }

    /// <summary>
    /// Sent by the room-name panel with the new name.
    /// </summary>
    public class OnRoomName
    {
        public string arg_name;
    }
}

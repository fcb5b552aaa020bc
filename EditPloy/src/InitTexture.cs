/*
 * Applies a downloaded texture in one of two ways. InitCreateSuccess handles a new texture: it
 * broadcasts it with this instance's id and showCurs as a message, then hands it to the caller.
 * RestoreModel rebuilds a saved material from a TextureInfo record: it reads the stored UV
 * settings, builds a MatInfoEx around the one texture, applies it through MatsUtil, and records
 * the shader type on the target object. id and showCurs must be set before InitCreateSuccess runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class InitTexture : BaseInitGood{
    /// <summary>
    /// Sent as arg_id in the message; RestoreModel does not read it.
    /// </summary>
    public string id;
    public bool showCurs;
    /// <summary>
    /// Sends the texture and its data as a message, then passes the texture to action.
    /// </summary>
    public override IEnumerator InitCreateSuccess(object _texture,JsonData json,EnumList.ProgramMapType programMapType = EnumList.ProgramMapType.WuFengZhiPu,Action<Texture2D> action=null,Action callback=null){
        var texture = _texture as Texture2D;
        MessageInterface<MessageDef.IsCommTexture>.Dispatch(new MessageDef.IsCommTexture
        {
            arg_id = id,
            arg_texture = texture,
            showMouseIcon = showCurs,
            arg_jsondata = json["data"],
            programType = programMapType

        });
        // action gets the same texture only after the message is dispatched, and callback runs
        // after that.
        action?.Invoke(texture);
        callback?.Invoke();
        yield return null;
    }

    public override IEnumerator RestoreModel(object _texture,JsonData json,BaseStorageGood storageModelData, Action callback){
        var texture=_texture as Texture2D;
        // Expects a TextureInfo; any other record makes data null, and the propts reads below then
        // throw.
        var data=storageModelData as TextureInfo;

        // propts layout: [0] alignment, [1] and [2] scale X and Y, [3] rotation, [4] to [6] x, y
        // and z offset. It needs at least 7 entries.
        EnumList.AlignmentType alignmentType = (EnumList.AlignmentType)(int)data.propts[0];
        float x = data.propts[4];
        float y = data.propts[5];
        float z = data.propts[6];
        float rotation =data.propts[3];
        float scaleX = data.propts[1];
        float scaleY = data.propts[2];
        List<Texture> textures = new List<Texture>();
        textures.Add(texture);
        // With propts [1, 2, 2, 45, 0, 0.5, 0], the alignment is (AlignmentType)1, the scale is 2
        // by 2, the rotation is 45 and the offset is (0, 0.5, 0).
        MatInfoEx info = new MatInfoEx (textures, data.obj, EnumList.YZ_type.ProgramTex ,alignmentType, x, y,z, rotation, scaleX, scaleY);
        info.matUVInfo.programMapType=data.tiledType;
        // Holds only the record's id, to match the single texture in the list.
        info.matUVInfo.mainTexIds=new List<string> { data.id };
        info.MatID = data.matID;
        Singleton<MatsUtil>.Instance.SetMat(info);
        // Shader types not listed here leave the MeshShaderType component untouched.
        switch (data.shaderT)
        {
            case ShaderType.Tile_30:
                SetShaderType(data.obj, ShaderType.Tile_30);
                break;
            case ShaderType.WoodFloor_301:
                SetShaderType(data.obj, ShaderType.WoodFloor_301);
                break;
            case ShaderType.Wallpaper_302:
                SetShaderType(data.obj, ShaderType.Wallpaper_302);
                break;
            case ShaderType.Coat_303:
                SetShaderType(data.obj, ShaderType.Coat_303);
                break;
            case ShaderType.Mud_304:
                SetShaderType(data.obj, ShaderType.Mud_304);
                break;
            case ShaderType.Marble_305:
                SetShaderType(data.obj, ShaderType.Marble_305);
                break;
            case ShaderType.Carpet_306:
                SetShaderType(data.obj, ShaderType.Carpet_306);
                break;
        }
        // Runs after SetMat and the shader step, with no yield before it, so both are done by the
        // time it runs.
        callback?.Invoke();
        yield return null;
    }

    void SetShaderType(GameObject obj, ShaderType type)
    {
        MeshShaderType meshShaderType = obj.GetComponent<MeshShaderType>();
        // A missing or destroyed component converts to false here, so the else branch adds a new
        // one.
        if (meshShaderType)
        {
            // Only the first entry is set; it assumes shaderType already has at least one element.
            meshShaderType.shaderType[0] = type;
        }
        else
        {
            meshShaderType = obj.AddComponent<MeshShaderType>();
            meshShaderType.shaderType[0] = type;
        }
    }
}

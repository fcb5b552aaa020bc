/*
 * Downloads images for the editor as coroutines. DownTex reads json["data"], fetches its "img" URL
 * with time and sign headers and names the texture after its guid. It then hands the texture to
 * InitTexture, which restores a stored model when a BaseStorageGood is given and creates a new one
 * otherwise. GetTextur fetches a plain URL, polling once per frame, and yields the decoded
 * Texture2D as its last value so that a caller driving the enumerator can read it from Current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class DownTextures : ReadAssetBase{
    /// <summary>
    /// 贴图下载
    /// </summary>
    /// <param name="json"></param>
    /// <param name="storageModelData"></param>
    /// <returns></returns>
    public IEnumerator DownTex(JsonData json,BaseStorageGood storageModelData, string id, bool showCurs, EnumList.ProgramMapType programMapType = EnumList.ProgramMapType.WuFengZhiPu,Action<Texture2D> action=null,Action callback=null)
    {
        var data = json["data"];
        // Without an img key nothing is downloaded and callback is not invoked.
        if (Singleton<ReadJsonTool>.Instance.ContainsKey(data, "img"))
        {
            var time = CommonUtils.GetTimeStamp(true).ToString();
            var headers = new Dictionary<string, string>();
            headers.Add("time", time);
            // The sign is the encrypted timestamp plus a fixed suffix, so both headers must come
            // from the same time value.
            headers.Add("sign", CommonUtils.EncryptString((time + "YOUR_SIGN_SALT")));
            WWW www= new WWW(data["img"].ToString(), null, headers);
            yield return www;
            // On error nothing is applied and only the callback runs.
            if (www.error == null)
            {
                var texture = www.texture;
                texture.name = data["guid"].ToString();

                InitTexture initTexture=new InitTexture();
                initTexture.id=id;
                initTexture.showCurs=showCurs;
                if(storageModelData!=null){
                    yield return initTexture.RestoreModel(texture,json,storageModelData,callback);
                }
                else{
                    yield return initTexture.InitCreateSuccess(texture,json,programMapType,action,callback);
                }
            }
            else{
                callback?.Invoke();
            }
            www.Dispose();
        }
        yield return null;
    }

    public IEnumerator GetTextur(string texUrl)
    {
        var www = new WWW(texUrl);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (www.isDone && www.error == null)
        {
            // The 2x2 size is only a starting size; LoadImage resizes the texture to the decoded
            // image.
            Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, true);
            texture.LoadImage(www.bytes);
            www.Dispose();
            yield return texture;
        }
        else
            www.Dispose();
    }
}

/*
 * Wraps UIManager window calls so callers pass PanelName values, which are turned into window
 * names with ToString(). It also loads a goods image asynchronously: it fetches goods info by id,
 * reads the image URL from the JSON reply, downloads that texture and assigns it to a RawImage.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
public class CommInter
{
    /// <summary>
    /// Opens a panel with the mFlag argument fixed to true, no data and no root transform.
    /// </summary>
    public static void OnOpenTopPanel(EnumList.PanelName m_nameStr, UIManager.UITrasType m_type = UIManager.UITrasType.TopUI)
    {
        Singleton<UIManager>.Instance.OpenWindow(m_nameStr.ToString(), null, true, null, m_type);
    }

    public static void OnOpenTopPanelData(EnumList.PanelName m_nameStr, object data = null, UIManager.UITrasType m_type = UIManager.UITrasType.TopUI)
    {
        Singleton<UIManager>.Instance.OpenWindow(m_nameStr.ToString(), data, true, null, m_type);
    }

    public static void OnOpenWindow(EnumList.PanelName m_nameStr, object data = null, bool mFlag = true, Transform rootTrans = null, UIManager.UITrasType m_type = UIManager.UITrasType.DefUI)
    {
        Singleton<UIManager>.Instance.OpenWindow(m_nameStr.ToString(), data, mFlag, rootTrans, m_type);
    }

    /// <summary>
    /// m_ison is passed straight to UIManager.CloseWindow.
    /// </summary>
    public static void OnCloseWindow(EnumList.PanelName m_nameStr, bool m_ison = true)
    {
        Singleton<UIManager>.Instance.CloseWindow(m_nameStr.ToString(), m_ison);
    }
    #region 图片
    /// <summary>
    /// Returns at once; the coroutine runs on SystemEvt and the texture appears only after both
    /// requests finish.
    /// </summary>
    public static void OnLoadImg(RawImage m_rawImg, string m_id)
    {
        SystemEvt.StartCoroutineAction(LoadImg(m_rawImg, m_id));
    }

    private static IEnumerator LoadImg(RawImage m_rawImg, string m_id)
    {
        using UnityWebRequest www = UnityWebRequest.Get(IUrl._instance.goods_info + "&id=" + m_id + "&token=" + script.loginRegister.LoginSucces.tokens);
        // Both requests get the same headers from CommonUtils.SendHead before they are sent.
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        if (www.isDone)
        {
            if (www.error == null)
            {
                Debug.Log(www.downloadHandler.text);
                JsonData goodsInfo = JsonMapper.ToObject(www.downloadHandler.text);
                // The code is compared as the string "200"; any other code or a request error ends
                // the coroutine and leaves the RawImage texture unchanged.
                if (goodsInfo["code"].ToString() == "200")
                {
                    // Only a data object that contains "img" leads to the second request; without
                    // it nothing is downloaded.
                    if (ReadJsonTool.Instance.ContainsKey(goodsInfo["data"], "img"))
                    {
                        Debug.Log(goodsInfo["data"]["img"].ToString());
                        string imgUrl = goodsInfo["data"]["img"].ToString();
                        // The using block disposes the texture request. The outer request is
                        // disposed when the coroutine ends.
                        using (UnityWebRequest imgRequest = UnityWebRequestTexture.GetTexture(imgUrl))
                        {
                            CommonUtils.SendHead(imgRequest);
                            yield return imgRequest.SendWebRequest();
                            if (imgRequest.isDone)
                            {
                                if (imgRequest.error == null)
                                {
                                    // The texture is replaced only when the texture request has no
                                    // error, so a failed download keeps the previous image.
                                    m_rawImg.texture = DownloadHandlerTexture.GetContent(imgRequest);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion
}

using System.Collections;
using LitJson;
using UnityEngine.Networking;

/// <summary>
/// Catalogue UI functions.
/// </summary>
public class FunctionInterFace
{
    public enum ModelTiHuan
    {
        close,
        open
    }

    public static ModelTiHuan modelTiHuan = ModelTiHuan.close;

    /// <summary>
    /// 获取二级目录: loads the current page of the category and shows its items in the slider panel.
    /// A failed request or a non-200 code leaves the panel as it is.
    /// </summary>
    public static IEnumerator RefreshSpeciesList(string categoryId)
    {
        UnityWebRequest www = UnityWebRequest.Get(IUrl._instance.goods_by_cate + categoryId + "&curpage=" + UICommSliderPanel.pageIndex);
        CommonUtils.SendHead(www);
        yield return www.SendWebRequest();
        if (www.error == null)
        {
            JsonData data = JsonMapper.ToObject(www.downloadHandler.text);
            if (data["code"].ToString() == "200")
                UICommSliderPanel.ShowItems(data["data"]);
        }
        www.Dispose();
    }
}

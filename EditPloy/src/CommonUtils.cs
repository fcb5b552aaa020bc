using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using script.loginRegister;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Shared helpers for requests, tips, UI and the save flow.
/// </summary>
public class CommonUtils
{
    /// <summary>
    /// 最近一次的户型截图
    /// </summary>
    public static Texture2D CADtex;

    /// <summary>
    /// Adds the session token header; call before SendWebRequest.
    /// </summary>
    public static void SendHead(UnityWebRequest www)
    {
        www.SetRequestHeader("token", LoginSucces.tokens ?? "");
    }

    /// <summary>
    /// Shows (or, with show false, closes) the tips panel with text; sure adds a confirm button.
    /// </summary>
    public static void SetTips(bool show, string text, bool sure = false)
    {
        if (!show)
        {
            CommInter.OnCloseWindow(EnumList.PanelName.UICommonTips);
            return;
        }
        CommInter.OnOpenWindow(EnumList.PanelName.UICommonTips,
            new UICommonTipData("提示", text, "", sure ? TipsType.sure : TipsType.tips, null, null, null, null));
    }

    public static void SetHouseTips()
    {
        SetTips(true, "请先绘制户型");
    }

    /// <summary>
    /// Download bar under the canvas, hidden until the caller shows it: child 0 is the fill
    /// (scaled on y by the progress), child 1 the item name.
    /// </summary>
    public static GameObject LoadProgressbar(int id, string name, string progress)
    {
        GameObject bar = new GameObject("pBar" + id);
        bar.transform.SetParent(SetCanvas());
        GameObject fill = new GameObject("fill");
        fill.transform.SetParent(bar.transform);
        fill.AddComponent<Image>();
        fill.transform.localScale = new Vector3(1, float.Parse(progress, System.Globalization.CultureInfo.InvariantCulture), 1);
        GameObject label = new GameObject("name");
        label.transform.SetParent(bar.transform);
        label.AddComponent<Text>().text = name;
        bar.SetActive(false);
        return bar;
    }

    /// <summary>
    /// Unix time now: seconds when sec is true, else milliseconds.
    /// </summary>
    public static long GetTimeStamp(bool sec)
    {
        long ms = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        return sec ? ms / 1000 : ms;
    }

    /// <summary>
    /// MD5 of the UTF-8 text, lower-case hex.
    /// </summary>
    public static string EncryptString(string str)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }

    // 收藏
    public static IEnumerator OnAddCollection(string url)
    {
        yield return Get(url);
    }

    // 使用记录
    public static IEnumerator OnAddJilu(string url)
    {
        yield return Get(url);
    }

    static IEnumerator Get(string url)
    {
        UnityWebRequest www = UnityWebRequest.Get(url);
        SendHead(www);
        yield return www.SendWebRequest();
        www.Dispose();
    }

    /// <summary>
    /// Closes the attribute panel of the given kind.
    /// </summary>
    public static void CloseAttr(EnumList.AttrNameType type)
    {
        switch (type)
        {
            case EnumList.AttrNameType.wallpaper:
                CommInter.OnCloseWindow(EnumList.PanelName.UIAttrWallpaper);
                break;
            case EnumList.AttrNameType.struct_zhuzi:
            case EnumList.AttrNameType.struct_hengliang:
            case EnumList.AttrNameType.struct_ditai:
                CommInter.OnCloseWindow(EnumList.PanelName.UIAttrParts);
                break;
        }
    }

    /// <summary>
    /// Hides the context menu of the model.
    /// </summary>
    public static void ClosePnl(GameObject obj)
    {
        foreach (menu m in UnityEngine.Object.FindObjectsOfType<menu>())
        {
            m.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Saves the plan (an edit once it has an id). On success the save itself creates the render
    /// plane when a render is waiting for it.
    /// </summary>
    public static void UISave()
    {
        SystemEvt.StartCoroutineAction(BriefSaveData.Instance.UpToService(!string.IsNullOrEmpty(LoginSucces.OrderID)));
    }

    public static Transform SetCanvas()
    {
        return GameObject.Find("Canvas").transform;
    }

    public static void SetLog(string str)
    {
        Debug.Log(str);
    }

    /// <summary>
    /// The camera named "UICamera", else the main camera.
    /// </summary>
    public static Camera GetUICamera()
    {
        GameObject ui = GameObject.Find("UICamera");
        return ui != null ? ui.GetComponent<Camera>() : Camera.main;
    }
}

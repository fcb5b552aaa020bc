/*
 * Holds the server endpoint URLs as public fields. The static constructor fills them once, with
 * LitJson mapping JSON keys onto fields of the same name. When StreamingAssets/IUrl.json is
 * missing, _instance is an empty IUrl whose fields are all null.
 */
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Server endpoints, read on first use from StreamingAssets/IUrl.json (field name -&gt; URL).
/// </summary>
public class IUrl
{
    public static IUrl _instance;

    static IUrl()
    {
        string path = Path.Combine(Application.streamingAssetsPath, "IUrl.json");
        _instance = File.Exists(path) ? JsonMapper.ToObject<IUrl>(File.ReadAllText(path)) : new IUrl();
    }

    public string logout;// 退出登录 (…&token=)
    public string goods_info;// 商品信息 (…&id=&token=)
    public string service;// 保存方案
    public string editService;// 修改方案
    public string addMyCollection;// 收藏 (…token=<t>&id=)
    public string addshiyongjilu;// 使用记录 (…token=<t>&id=)
    public string goods_by_cate;// 分类商品 (…<cate>&curpage=)
    public string renderUpload;// 上传渲染图
    public string renderList;// 渲染图列表 (…&token=)
}

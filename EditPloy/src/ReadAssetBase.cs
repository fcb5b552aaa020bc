using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TriLibCore;

/// <summary>
/// Base for asset loaders; subclasses override the hooks they need.
/// </summary>
public class ReadAssetBase
{
    /// <summary>
    /// 模型加载完毕，初始化
    /// </summary>
    /// <param name="data"></param>
    protected virtual void OnLoad(object data) { }
    protected virtual void OnTexturesLoad(object data) { }

    /// <summary>
    /// 模型下载进度
    /// </summary>
    /// <param name="value"></param>
    protected virtual void OnProgress(float value) { }

    /// <summary>
    /// 模型加载错误
    /// </summary>
    /// <param name="context"></param>
    protected virtual void OnError(object context)
    {
        Debug.LogError(context);
    }

    /// <summary>
    /// Defaults to true; nothing in this class reads it.
    /// </summary>
    protected bool _downloadWithGet = true;

    /// <summary>
    /// 从服务器下载模型
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    protected virtual IEnumerator LoadingObj(string url)
    {
        yield return null;
    }
}

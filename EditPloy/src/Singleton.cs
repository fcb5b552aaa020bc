/*
 * Creates a T through its parameterless constructor on first Instance access, then reuses it.
 */
using UnityEngine;


public class Singleton<T> where T : class, new()
{
    /// <summary>
    /// 单例关键词
    /// </summary>
    protected static T _instance;
    public static T Instance
    {
        get
        {
            return _instance ?? (_instance = new T());
        }
    }

}

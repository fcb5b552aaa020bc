/*
 * Helpers for LitJson data: key checks that return null instead of throwing, and ParseJson, which
 * turns a closet layout into OneSubModels entries cached in zeroSubModelsDataDic by url.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ReadJsonTool : Singleton<ReadJsonTool>
{
    //判断json里面是否索引了该变量名
    public bool ContainsKey(JsonData json, string key)
    {
        // True only when the key is present and its value is not a json null.
        return ((IDictionary)json).Contains(key) && json[key] != null;
    }

    public string Check_JsonList(JsonData json, int i, string key)
    {
        // Null when the key is missing or null, otherwise the value's text.
        return ContainsKey(json[i], key) && json[i][key] != null ? json[i][key].ToString() : null;
    }

    public string Check_Json(JsonData json, string key)
    {
        return ContainsKey(json, key) && json[key] != null ? json[key].ToString() : null;
    }

    /// <summary>
    /// Closet layouts parsed by ParseJson, by the url of their layout file.
    /// </summary>
    public Dictionary<string, OneSubModels> zeroSubModelsDataDic = new Dictionary<string, OneSubModels>();

    /// <summary>
    /// Stores a closet layout {modelName, boxSize, subModels:[{modelName, boxSize, position, file}]}
    /// (lengths in mm) under url.
    /// </summary>
    public void ParseJson(string url, JsonData layout)
    {
        OneSubModels closet = ParseModel(layout);
        foreach (JsonData part in layout["subModels"])
            closet.subModels.Add(ParseModel(part));
        // Parsing the same url again replaces the earlier layout. Nested subModels inside a part
        // are not read.
        zeroSubModelsDataDic[url] = closet;
    }

    OneSubModels ParseModel(JsonData json)
    {
        return new OneSubModels
        {
            modelName = Check_Json(json, "modelName"),
            boxSize = ToVector3(json["boxSize"]),
            position = ContainsKey(json, "position") ? ToVector3(json["position"]) : Vector3.zero,
            file = Check_Json(json, "file")
        };
    }

    static Vector3 ToVector3(JsonData json)
    {
        // Invariant culture, so "1.5" parses as 1.5 on any locale; {"x":600,"y":2000,"z":550}
        // gives (600, 2000, 550).
        return new Vector3(float.Parse(json["x"].ToString(), CultureInfo.InvariantCulture), float.Parse(json["y"].ToString(), CultureInfo.InvariantCulture), float.Parse(json["z"].ToString(), CultureInfo.InvariantCulture));
    }
}

using LitJson;
using System.Collections;

public class ReadJsonTool : Singleton<ReadJsonTool>
{
    //判断json里面是否索引了该变量名
    public bool ContainsKey(JsonData json, string str)
    {
        // True only when the key is present and its value is not JSON null.
        return ((IDictionary)json).Contains(str) && json[str] != null;
    }

    public string Check_JsonList(JsonData json, int i, string str)
    {
        // Returns null for a missing or null field, and the value's string otherwise.
        return ContainsKey(json[i], str) && json[i][str] != null ? json[i][str].ToString() : null;
    }

    public string Check_Json(JsonData json, string str)
    {
        return ContainsKey(json, str) && json[str] != null ? json[str].ToString() : null;
    }
}

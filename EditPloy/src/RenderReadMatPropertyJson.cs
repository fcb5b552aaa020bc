using LitJson;
using UnityEngine;
using System.Collections.Generic;

public class RenderReadMatPropertyJson : Singleton<RenderReadMatPropertyJson>
{
    /// <summary>
    /// Appends one MatProperty per JSON entry to matData without clearing it, so a list passed in
    /// already filled keeps its old entries.
    /// </summary>
    public void ReadProperty(JsonData jsonData, List<MatProperty> matData)
    {
        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData json = jsonData[i];

            JsonData ruleData = null;
            if (Singleton<ReadJsonTool>.Instance.ContainsKey(json, "ruledata"))
            {
                ruleData = json["ruledata"];
            }
            else
            {
                // An entry without "ruledata" is skipped; later entries are still read.
                continue;
            }


            string id = Singleton<ReadJsonTool>.Instance.Check_Json(json, "id");
            string _name = Singleton<ReadJsonTool>.Instance.Check_Json(json, "name");
            List<ItemDataBase> itemDatas = new List<ItemDataBase>();

            for (int j = 0; j < ruleData.Count; j++)
            {
                JsonData ruleJson = ruleData[j];
                string type = Singleton<ReadJsonTool>.Instance.Check_Json(ruleJson, "type");
                string ruleId = Singleton<ReadJsonTool>.Instance.Check_Json(ruleJson, "id");
                string ruleName = Singleton<ReadJsonTool>.Instance.Check_Json(ruleJson, "name");
                string ruleValue = Singleton<ReadJsonTool>.Instance.Check_Json(ruleJson, "value");

                // Type codes other than 1, 2 and 3 add nothing, so an entry can end up with an
                // empty item list.
                switch (type)
                {
                    case "1":
                        ItemDataColor itemDataColor = new ItemDataColor(ruleId, ruleName, ruleValue);
                        itemDatas.Add(itemDataColor);
                        break;
                    case "2":
                        ItemDataTexture itemDataTexture = new ItemDataTexture(ruleId, ruleName, ruleValue);
                        itemDatas.Add(itemDataTexture);
                        break;
                    case "3":
                        ItemDataValue itemDataValue = new ItemDataValue(ruleId, ruleName, ruleValue);
                        itemDatas.Add(itemDataValue);
                        break;
                }

            }
            MatProperty matProperty = new MatProperty(id, _name, itemDatas);
            matData.Add(matProperty);
        }
    }
}

/*
 * Turns a JSON array of material properties into MatProperty objects appended to a given list.
 * Each element must carry a "ruledata" list, whose entries are mapped by their "type" string to
 * color, texture or value item data. All items gathered from one element become a single
 * MatProperty with that element's id and name. Field reads go through the ReadJsonTool singleton.
 */
using LitJson;
using UnityEngine;
using System.Collections.Generic;

public class RenderReadMatPropertyJson : Singleton<RenderReadMatPropertyJson>
{
    public void ReadProperty(JsonData jsonData, List<MatProperty> matData)
    {
        // Elements are read in array order, so matData gains them in that same order.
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
            string name = Singleton<ReadJsonTool>.Instance.Check_Json(json, "name");
            List<ItemDataBase> itemDatas = new List<ItemDataBase>();

            for (int j = 0; j < ruleData.Count; j++)
            {
                JsonData ruleJson = ruleData[j];
                string type = Singleton<ReadJsonTool>.Instance.Check_Json(ruleJson, "type");
                string ruleId = Singleton<ReadJsonTool>.Instance.Check_Json(ruleJson, "id");
                string ruleName = Singleton<ReadJsonTool>.Instance.Check_Json(ruleJson, "name");
                string ruleValue = Singleton<ReadJsonTool>.Instance.Check_Json(ruleJson, "value");

                // Types other than "1", "2" or "3" add nothing, so a MatProperty can end up with
                // an empty item list.
                switch (type)
                {
                    case "1":
                        itemDatas.Add(new ItemDataColor(ruleId, ruleName, ruleValue));
                        break;
                    case "2":
                        itemDatas.Add(new ItemDataTexture(ruleId, ruleName, ruleValue));
                        break;
                    case "3":
                        itemDatas.Add(new ItemDataValue(ruleId, ruleName, ruleValue));
                        break;
                }

            }
            // Results are appended, and entries already in matData are left in place.
            matData.Add(new MatProperty(id, name, itemDatas));
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Order data of the plan sent with a save.
/// </summary>
public class OrderMgr
{
    /// <summary>
    /// 方案图: the last plan capture (CommonUtils.CADtex) as base64 PNG, "" before any capture.
    /// </summary>
    public static string CadData
    {
        get { return CommonUtils.CADtex != null ? Convert.ToBase64String(CommonUtils.CADtex.EncodeToPNG()) : ""; }
    }

    /// <summary>
    /// Catalogue guid of every placed model, one entry per model; deleted (inactive) models are
    /// left out.
    /// </summary>
    public static List<string> GetAllModelGuidOnRoom()
    {
        List<string> guids = new List<string>();
        foreach (GameObject obj in GameObject.FindGameObjectsWithTag("model"))
        {
            ModelInfo info = obj.GetComponent<ModelInfo>();
            if (info != null && info.info != null && info.info.json != null && info.info.json.ContainsKey("guid"))
            {
                guids.Add(info.info.json["guid"].ToString());
            }
        }
        return guids;
    }
}

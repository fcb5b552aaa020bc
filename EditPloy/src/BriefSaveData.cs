/*
 * Posts the current design to the save service as a form and reports the outcome in a tip.
 * UpToService is a coroutine that fills fields from LoginSucces, PlaneUIMgr.BaseInfo, OrderMgr and
 * the CreateHouse room data, then waits for the request. On a code 200 reply it marks the design
 * saved and, for new saves, records the returned order id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.Networking;
using UnityEngine.UI;
using script.loginRegister;
using static script.loginRegister.LoginRegisters;
using static CommonUtils;
public class BriefSaveData : Singleton<BriefSaveData>
{
    /// <summary>
    /// 保存
    /// </summary>
    /// <returns></returns>
    public IEnumerator UpToService(bool edit = false, string saveType = "0")
    {
        WWWForm form = new WWWForm();
        string fileUrl = "";
        fileUrl = AliyunOss.Instance.OssAb(Application.dataPath, "save_forNow.json");

        form.AddField("id",  LoginSucces.OrderID);
        form.AddField("token", LoginSucces.tokens);
        form.AddField("content", fileUrl);
        form.AddField("address", "");

        // An empty user or phone is sent as an empty string and an empty plan name as 未命名方案, so
        // each field is present in every request.
        if (!string.IsNullOrEmpty(PlaneUIMgr.BaseInfo.UserName))
            form.AddField("user", PlaneUIMgr.BaseInfo.UserName);
        else
            form.AddField("user","");
        if (!string.IsNullOrEmpty(PlaneUIMgr.BaseInfo.telphone))
            form.AddField("phone", PlaneUIMgr.BaseInfo.telphone);
        else
            form.AddField("phone", "");
        form.AddField("comment", "");
        form.AddField("img", OrderMgr.CadData);
        if (!string.IsNullOrEmpty(PlaneUIMgr.BaseInfo.planeName))
            form.AddField("name", PlaneUIMgr.BaseInfo.planeName);
        else
            form.AddField("name", "未命名方案");
        form.AddField("type", saveType);//0保存 1自动保存
        form.AddField("style", PlaneUIMgr.BaseInfo.fengge ?? "");
        form.AddField("zone", PlaneUIMgr.BaseInfo.houseType ?? "");
        // Model guids and room data are sent as JSON strings.
        form.AddField("model_ids", JsonMapper.ToJson(OrderMgr.GetAllModelGuidOnRoom()));
        form.AddField("room", JsonMapper.ToJson(Singleton<CreateHouse>.Instance.SaveData()));

        // edit switches the URL to editService and, on success, keeps the current OrderID instead
        // of taking the id in the reply.
        string saveUrl = IUrl._instance.service;
        if (edit)
            saveUrl = IUrl._instance.editService;
        UnityWebRequest www = UnityWebRequest.Post(saveUrl, form);
        CommonUtils.SendHead(www);
        // The coroutine waits for the answer over the following frames.
        yield return www.SendWebRequest();

        if (www.isDone && www.error == null)
        {
            JsonData data = JsonMapper.ToObject(www.downloadHandler.text);
            // Only code "200" counts as success; other responses and transport errors show 保存失败.
            if (data["code"].ToString() == "200")
            {
                LoginSucces.Saved = true;
                if (!edit)
                {
                    LoginSucces.OrderID = data["id"].ToString();
                }
                CommonUtils.SetTips(true, data["show"].ToString(), false);
               
                // A save started for rendering opens the render plane only when InitialRender
                // returns true. The flag is cleared either way, so later saves do not reopen it.
                if(XuanRanPanel.isCreateRenderingPanel)
                {
                    if (XuanRanPanel.InitialRender())
                        RenderSet.CreateRenderPlane();
                    XuanRanPanel.isCreateRenderingPanel = false;
                }
            }
            else
                CommonUtils.SetTips(true, "保存失败", false);
        }
        else
            CommonUtils.SetTips(true, "保存失败", false);
        // The request is disposed after both the success and failure branches.
        www.Dispose();
        yield return null;
    }
}

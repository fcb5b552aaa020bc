using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tip dialog: its "sure", "cancel" and "close" buttons (shown as its TipsType lays them out) close
/// it and then run the matching action of its UICommonTipData.
/// </summary>
public class UICommonTips : UIBase
{
    public UICommonTipData tipData;

    public override bool Init(object data)
    {
        base.Init(data);
        tipData = data as UICommonTipData;
        if (transform.Find("close") == null)
        {
            AddButton("sure", () => OnButton(tipData?.onSure));
            AddButton("cancel", () => OnButton(tipData?.onCancel));
            AddButton("close", () => OnButton(tipData?.onClose));
        }
        TipsType type = tipData != null ? tipData.type : TipsType.tips;
        transform.Find("sure").gameObject.SetActive(type != TipsType.tips);
        transform.Find("cancel").gameObject.SetActive(type == TipsType.sureAndCancel);
        return tipData != null;
    }

    void AddButton(string buttonName, UnityEngine.Events.UnityAction action)
    {
        GameObject button = new GameObject(buttonName);
        button.transform.SetParent(transform, false);
        button.AddComponent<Button>().onClick.AddListener(action);
    }

    void OnButton(Action action)
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UICommonTips, true);
        action?.Invoke();
    }
}

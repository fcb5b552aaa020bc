using System;

/// <summary>
/// Payload of the UICommonTips dialog: texts, button layout and the action of each button.
/// </summary>
public class UICommonTipData
{
    public string title;
    public string text1;
    public string text2;
    public TipsType type;
    public Action onCancel;
    public Action onSure;
    public Action onThird;
    public Action onClose;

    public UICommonTipData(string title, string text1, string text2, TipsType type, Action onCancel, Action onSure, Action onThird, Action onClose)
    {
        this.title = title;
        this.text1 = text1;
        this.text2 = text2;
        this.type = type;
        this.onCancel = onCancel;
        this.onSure = onSure;
        this.onThird = onThird;
        this.onClose = onClose;
    }
}

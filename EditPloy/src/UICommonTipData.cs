using System;

/// <summary>
/// Payload of the UICommonTips dialog: its text, button layout and the action of each button.
/// </summary>
public class UICommonTipData
{
    public string text1;
    public TipsType type;
    public Action onCancel;
    public Action onSure;
    public Action onClose;

    public UICommonTipData(string title, string text1, string text2, TipsType type, Action onCancel, Action onSure, Action onThird, Action onClose)
    {
        this.text1 = text1;
        this.type = type;
        this.onCancel = onCancel;
        this.onSure = onSure;
        this.onClose = onClose;
    }
}

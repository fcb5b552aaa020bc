/// <summary>
/// Button layout of the UICommonTips dialog: tips has only the close button, sure adds a confirm
/// button, sureAndCancel a confirm and a cancel button.
/// </summary>
public enum TipsType
{
    tips,
    sure,
    sureAndCancel
}

/// <summary>
/// Global UI state.
/// </summary>
public class Message_Deal
{
    /// <summary>
    /// True when the product-details panel may close.
    /// </summary>
    public static bool IsCloseDetails;

    /// <summary>
    /// Enters the given main state, or goes back to General when isTag is false.
    /// </summary>
    public static void IsTagType(bool isTag, EnumList.MainState state)
    {
        EnumList.m_mainState = isTag ? state : EnumList.MainState.General;
    }
}

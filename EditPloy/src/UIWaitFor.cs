/// <summary>
/// Plan-restore wait panel; m_currNum counts the items finished (or failed) so far.
/// </summary>
public class UIWaitFor : UIBase
{
    public static int m_currNum;
}

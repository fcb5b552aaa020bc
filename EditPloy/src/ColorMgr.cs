using UnityEngine;

public class ColorMgr
{
    /// <summary>
    /// Background colour of plan captures.
    /// </summary>
    public static Color capColor = Color.white;
}

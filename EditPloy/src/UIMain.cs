using UnityEngine;

/// <summary>
/// Main panel; the shared catalogue and slider panels open under share_panelTrans.
/// </summary>
public class UIMain : UIBase
{
    public static Transform share_panelTrans;

    public override bool Init(object data)
    {
        share_panelTrans = transform;
        return base.Init(data);
    }
}

/// <summary>
/// Wall points split into outer and inner sets. The summaries tag these as false and true.
/// </summary>
public class DevOutVsInPoint
{
    /// <summary>
    /// 外部点  false
    /// </summary>
    public System.Collections.Generic.List<DHPoint> outWalls = new System.Collections.Generic.List<DHPoint>();
    /// <summary>
    /// 内部点  true
    /// </summary>
    public System.Collections.Generic.List<DHPoint> inWalls = new System.Collections.Generic.List<DHPoint>();
}

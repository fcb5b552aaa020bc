/// <summary>
/// 命令基类
/// </summary>
public abstract class BaseCommand
{
    /// <summary>
    /// 撤销
    /// </summary>
    public abstract void Revoke();
    /// <summary>
    /// 恢复
    /// </summary>
    public abstract void Recovery();

    /// <summary>
    /// 当发生位置更新时
    /// </summary>
    public virtual void OnTransformUpdate() { }
    /// <summary>
    /// 当发生墙体更新时
    /// </summary>
    public virtual void OnWallUpdate() { }
}
//命令的枚举
public enum CommandType
{
    /// <summary>
    /// Values follow declaration order from zero, so inserting a member shifts every later value.
    /// </summary>
    DeskCell,
    WallCell,
    RoofCell,
    FloorCell,
    Furniture,
    Default,
}

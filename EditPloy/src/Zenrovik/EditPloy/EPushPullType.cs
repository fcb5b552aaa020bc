namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Push moves a face against its normal, Pull along it.
    /// </summary>
    public enum EPushPullType
    {
        Push,
        Pull
    }
}

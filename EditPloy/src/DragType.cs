/// <summary>
/// Codes of ShareFunction.SetTarget: Start stores the dragged handle, Draging returns it, End
/// clears it.
/// </summary>
public class DragType
{
    public const int Start = 0;
    public const int Draging = 1;
    public const int End = 2;
}

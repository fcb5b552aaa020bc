/// <summary>
/// Kind of a CAD data block.
/// </summary>
public enum CADDataType
{
    Floor,
    Roof,
    Wall
}

/// <summary>
/// Room lights while rendering: one directional light for the house, or one spot per room.
/// </summary>
public enum MainSunType
{
    Directional,
    Spot
}

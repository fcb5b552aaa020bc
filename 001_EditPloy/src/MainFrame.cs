/// <summary>
/// Main frame state: HasCleaned is true once the scene was wiped (a render then asks for a save first).
/// </summary>
public class MainFrame
{
    public static bool HasCleaned;
}

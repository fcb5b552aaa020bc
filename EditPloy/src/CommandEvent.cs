/// <summary>
/// Told when a command leaves the undo history (a dropped redo step or the evicted oldest step).
/// </summary>
public class CommandEvent
{
    public static void InvokeRemoveLinkEvent(BaseCommand command)
    {
        // The furniture-command store keeps only commands that are still in the history.
        Clean.FunitureCommandList.Remove(command);
    }
}

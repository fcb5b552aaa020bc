/*
 * Lists the push-pull tool's stages, from selection through property assignment to done.
 */
namespace Zenrovik.EditPloy
{
    public enum EPushPullStage
    {
        Select,
        ToolStarted,
        ReadyForPushPull,
        PushPull,
        AssignProperties,
        Done
    }
}

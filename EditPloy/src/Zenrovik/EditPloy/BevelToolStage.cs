/*
 * Lists the stages of the bevel tool, from ready to finished.
 */
namespace Zenrovik.EditPloy
{
    public enum BevelToolStage
    {
        Ready,
        Started,
        Bevel,
        Finished
    }
}

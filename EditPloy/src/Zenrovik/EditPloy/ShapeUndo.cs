namespace Zenrovik.EditPloy
{
    public enum ShapeType
    {
        PushPull
    }

    /// <summary>
    /// One undo step of a mesh tool: Revoke puts the context's mesh back as it was before the
    /// edit, Recovery as it was after it. Made right after the edit was committed.
    /// </summary>
    public class ShapeUndo<T> : BaseCommand where T : BaseTool
    {
        public T tool;
        EditableMesh before_;
        EditableMesh after_;

        /// <summary>
        /// A null before takes the copy EditorUndo recorded when the edit began.
        /// </summary>
        public ShapeUndo(ShapeType type, T tool, EditableMesh before)
        {
            this.tool = tool;
            before_ = before ?? EditorUndo.TakeRecord();
            after_ = EditPolyEx.Context.EditableMesh.Clone();
        }

        public override void Revoke()
        {
            Put(before_);
        }

        public override void Recovery()
        {
            Put(after_);
        }

        void Put(EditableMesh mesh)
        {
            if (mesh == null)
            {
                return;
            }
            EditPolyEx.Context.EditableMesh.ReplaceWith(mesh);
            EditPolyEx.SelectedElements.Clear();
            EditPolyEx.Context.CompileAll();
            if (tool != null)
            {
                tool.JobsAfterUndo();
            }
        }
    }
}

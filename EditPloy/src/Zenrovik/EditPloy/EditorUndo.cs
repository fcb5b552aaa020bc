namespace Zenrovik.EditPloy
{
    public enum UndoFlag
    {
        Scene,
        CompactScene
    }

    /// <summary>
    /// Keeps a copy of the mesh as it was before an edit until an undo step (ShapeUndo) takes it.
    /// CompactScene always takes a fresh copy; Scene only when none is waiting, so the state
    /// before the whole edit survives the later steps of that edit.
    /// </summary>
    public static class EditorUndo
    {
        static EditableMesh recorded_ = null;

        /// <summary>
        /// A null mesh means the context's mesh. name labels the step and is not kept.
        /// </summary>
        public static void RecordScene(UndoFlag flag, EditableMesh mesh, string name)
        {
            mesh = mesh ?? EditPolyEx.Context.EditableMesh;
            if (mesh != null && (flag == UndoFlag.CompactScene || recorded_ == null))
            {
                recorded_ = mesh.Clone();
            }
        }

        public static EditableMesh TakeRecord()
        {
            EditableMesh recorded = recorded_;
            recorded_ = null;
            return recorded;
        }
    }
}

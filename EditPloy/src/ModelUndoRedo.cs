using UnityEngine;

/// <summary>
/// Snapshot of one model for undo/redo: its pose, name, transform and parent. prePosition,
/// preScale and preAnagle hold the pose before a move or rotate; pretran is the model a
/// replacement took the place of.
/// </summary>
public class ModelUndoRedo
{
    public MessageDef.CurrentGoodInfo info;
    public EnumList.ViewType viewtype;
    public Vector3 position;
    public Vector3 scale;
    public Vector3 anagle;
    public Vector3 prePosition;
    public Vector3 preScale;
    public Vector3 preAnagle;
    public string guidname;
    public Transform parent;
    public Transform pretran;
    public Transform tran;
    public bool iscommbinary;
}

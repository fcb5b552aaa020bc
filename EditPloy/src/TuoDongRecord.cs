using UnityEngine;

/// <summary>
/// Undo recorder of one model. The origin pose is the "before" state of the next step: SetOrigin*
/// take it explicitly, and while the model is not being dragged it follows the model each frame.
/// </summary>
public class TuoDongRecord : MonoBehaviour
{
    public Vector3 originPosition;
    public Vector3 originAngle;
    public Vector3 originScale;

    /// <summary>
    /// True while the model belongs to a combination, which records its own undo.
    /// </summary>
    public bool IsCommbinary
    {
        get
        {
            CombinaryCompent combinary = GetComponent<CombinaryCompent>();
            return combinary != null && !string.IsNullOrEmpty(combinary.CommbinaryGuid);
        }
    }

    private void Awake()
    {
        SetOrigin();
    }

    private void Update()
    {
        if (!Input.GetMouseButton(0))
            SetOrigin();
    }

    public void SetOriginPositon()
    {
        originPosition = transform.position;
    }

    public void SetOriginAngle()
    {
        originAngle = transform.eulerAngles;
    }

    public void SetOriginScale()
    {
        originScale = transform.localScale;
    }

    void SetOrigin()
    {
        SetOriginPositon();
        SetOriginAngle();
        SetOriginScale();
    }

    /// <summary>
    /// Current state of the model, with the origin pose as its "before" pose.
    /// </summary>
    public ModelUndoRedo AddModelUndoRedo()
    {
        return new ModelUndoRedo
        {
            position = transform.position,
            anagle = transform.eulerAngles,
            scale = transform.localScale,
            prePosition = originPosition,
            preAnagle = originAngle,
            preScale = originScale,
            parent = transform.parent,
            tran = transform
        };
    }

    /// <summary>
    /// Records the change from the origin pose to the current pose as one undo step.
    /// </summary>
    public void AddUndoRedo(EnumList.FunitureRedoUndo type)
    {
        FunitureUndoRedo undoRedo = new FunitureUndoRedo(AddModelUndoRedo(), type);
        undoRedo.SetNumIndex(CollectCommandManager.curnodenum + 1);
        CollectCommandManager.ForwardCommand(undoRedo);
        DataMgr.AddFunitureCommand(undoRedo);
        SetOrigin();
    }
}

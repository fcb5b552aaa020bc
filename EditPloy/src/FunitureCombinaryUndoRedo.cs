/*
 * Records one undoable action on a whole combination of models and replays it in both directions.
 * Revoke and Recovery pick between Restore and Delete by the action type. For a combination
 * delete, undo restores and redo deletes; for any other type the two are swapped. Restore shows
 * each model through FunitureUndoRedo.Show and registers its game object under the combination's
 * guid in DataMgr.GroupGos. Delete hides every model and drops that guid entry.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Undo step of a whole combination: undo brings every member back with its pose and parent and
/// puts the combination back into DataMgr.GroupGos; redo deletes them again.
/// </summary>
public class FunitureCombinaryUndoRedo : BaseCommand
{
    public List<ModelUndoRedo> models;
    public EnumList.FunitureRedoUndo type;
    //组合的GUID
    public string guid;

    public FunitureCombinaryUndoRedo(List<ModelUndoRedo> models, EnumList.FunitureRedoUndo type)
    {
        this.models = models;
        this.type = type;
        // The guid comes from the first model whose transform carries a CombinaryCompent. If no
        // model has one, guid stays null, and then neither Restore nor Delete touches
        // DataMgr.GroupGos.
        foreach (ModelUndoRedo model in models)
        {
            CombinaryCompent combinary = model.tran != null ? model.tran.GetComponent<CombinaryCompent>() : null;
            if (combinary != null)
            {
                guid = combinary.CommbinaryGuid;
                break;
            }
        }
    }

    public override void Revoke()
    {
        if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryDelete)
            Restore();
        else
            Delete();
    }

    public override void Recovery()
    {
        if (type == EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryDelete)
            Delete();
        else
            Restore();
    }

    void Restore()
    {
        List<GameObject> members = null;
        // An existing list for the guid is reused. The Contains check below keeps repeated Restore
        // calls from listing a member twice.
        if (guid != null && !DataMgr.GroupGos.TryGetValue(guid, out members))
        {
            members = new List<GameObject>();
            DataMgr.GroupGos[guid] = members;
        }
        foreach (ModelUndoRedo model in models)
        {
            FunitureUndoRedo.Show(model);
            if (members != null && model.tran != null && !members.Contains(model.tran.gameObject))
                members.Add(model.tran.gameObject);
        }
    }

    void Delete()
    {
        foreach (ModelUndoRedo model in models)
        {
            FunitureUndoRedo.Hide(model.tran);
        }
        // A deleted combination no longer exists.
        if (guid != null)
            DataMgr.GroupGos.Remove(guid);
    }
}

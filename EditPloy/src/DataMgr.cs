using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-model registry: every placed model, the current multi-selection, combinations by GUID and
/// the furniture undo commands.
/// </summary>
public class DataMgr
{
    public static List<GameObject> AllModelInfoList = new List<GameObject>();
    public static List<GameObject> MultipleSelecteMgr = new List<GameObject>();
    public static Dictionary<string, List<GameObject>> GroupGos = new Dictionary<string, List<GameObject>>();

    /// <summary>
    /// Furniture commands are kept in Clean.FunitureCommandList.
    /// </summary>
    public static void AddFunitureCommand(BaseCommand command)
    {
        Clean.FunitureCommandList.Add(command);
    }
}

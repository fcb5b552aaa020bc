using System.Collections.Generic;
using UnityEngine;

public class ClosetTools
{
    /// <summary>
    /// Closet root → its layout data (boxSize in mm: x width, y depth, z height).
    /// </summary>
    public static Dictionary<GameObject, OneSubModels> ClosetDic = new Dictionary<GameObject, OneSubModels>();
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the shared list of resize-handle UI objects.
/// </summary>
public class MBaseEvent
{
    public static MBaseEvent Instane = new MBaseEvent();
    public List<GameObject> BoundList = new List<GameObject>();
}

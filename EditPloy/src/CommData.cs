using UnityEngine;

/// <summary>
/// Shared UI state: the catalogue category shown and the scene object selected for replacement.
/// </summary>
public class CommData
{
    public static string curSpecies;
    public static GameObject m_seleObject;
}

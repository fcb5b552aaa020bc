using UnityEngine;

/// <summary>
/// Size of a model as it was first placed.
/// </summary>
public class ModeOriInfo : MonoBehaviour
{
    public ModelOriData modelOriData;
}

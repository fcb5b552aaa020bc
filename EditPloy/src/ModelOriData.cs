using UnityEngine;

/// <summary>
/// The size data a placed model was loaded with; copies of the model share it.
/// </summary>
public class ModelOriData
{
    public ModelOriData(float width, float length, float height, int angle, float offGround, Vector3 scale)
    {
    }
}

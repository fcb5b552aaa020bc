using UnityEngine;

/// <summary>
/// Placed width in millimetres.
/// </summary>
public class ModelOriData
{
    public float width;

    public ModelOriData(float width, float length, float height, int angle, float offGround, Vector3 scale)
    {
        this.width = width;
    }
}

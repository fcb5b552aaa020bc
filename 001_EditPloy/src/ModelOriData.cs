using UnityEngine;

/// <summary>
/// Placed dimensions in millimetres, yaw, height above the floor (mm) and scale.
/// </summary>
public class ModelOriData
{
    public float width;
    public float length;
    public float height;
    public int angle;
    public float offGround;
    public Vector3 scale;

    public ModelOriData(float width, float length, float height, int angle, float offGround, Vector3 scale)
    {
        this.width = width;
        this.length = length;
        this.height = height;
        this.angle = angle;
        this.offGround = offGround;
        this.scale = scale;
    }
}

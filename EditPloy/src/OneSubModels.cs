using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One model of a closet layout, lengths in mm on the closet's axes (x width, y depth, z height):
/// the closet itself with its parts, or one part with its centre relative to the closet's centre and
/// its model file.
/// </summary>
public class OneSubModels
{
    public string modelName;
    public Vector3 boxSize;
    public Vector3 position;
    public string file;
    public List<OneSubModels> subModels = new List<OneSubModels>();
}

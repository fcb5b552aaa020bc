using UnityEngine;

/// <summary>
/// Holder of the model the tool bar acts on.
/// </summary>
public class ProductTool
{
    public GameObject current;
}

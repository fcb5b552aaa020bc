using UnityEngine;

/// <summary>
/// Base of the panels UIManager opens by name. Init receives the data given to OpenWindow.
/// </summary>
public class UIBase : MonoBehaviour
{
    public object data;

    public virtual bool Init(object data)
    {
        this.data = data;
        return true;
    }

    protected virtual void Start()
    {
    }
}

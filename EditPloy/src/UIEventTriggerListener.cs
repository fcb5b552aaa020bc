using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Passes the pointer events of a UI object to delegates. After a press, onDrag fires every frame
/// the left button stays down and onUp once it is released.
/// </summary>
public class UIEventTriggerListener : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public Action<GameObject> onEnter;
    public Action<GameObject> onExit;
    public Action<GameObject> onDown;
    public Action<GameObject> onUp;
    public Action<GameObject> onDrag;
    bool pressed;

    /// <summary>
    /// The listener on the object, added when it has none.
    /// </summary>
    public static UIEventTriggerListener Get(GameObject go)
    {
        UIEventTriggerListener listener = go.GetComponent<UIEventTriggerListener>();
        return listener != null ? listener : go.AddComponent<UIEventTriggerListener>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        onEnter?.Invoke(gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        onExit?.Invoke(gameObject);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pressed = true;
        onDown?.Invoke(gameObject);
    }

    void Update()
    {
        if (!pressed)
            return;
        if (Input.GetMouseButton(0))
        {
            onDrag?.Invoke(gameObject);
        }
        else
        {
            pressed = false;
            onUp?.Invoke(gameObject);
        }
    }
}

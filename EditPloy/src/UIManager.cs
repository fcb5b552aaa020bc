using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens panels by name: a GameObject named after the panel carries the UIBase subclass of that
/// name (UIBase itself when the project has none) and is kept until CloseWindow.
/// </summary>
public class UIManager : Singleton<UIManager>
{
    public enum UITrasType
    {
        DefUI,
        TopUI
    }

    public Dictionary<string, UIBase> panels = new Dictionary<string, UIBase>();
    // One root per UITrasType under the "Canvas" object; TopUI is made after DefUI so it draws above it.
    Transform defUI;
    Transform topUI;

    public void OpenWindow(string panelName, object data = null, bool isShow = true, Transform root = null, UITrasType type = UITrasType.DefUI)
    {
        UIBase panel;
        if (!panels.TryGetValue(panelName, out panel) || panel == null)
        {
            Type panelType = typeof(UIBase).Assembly.GetType(panelName);
            if (panelType == null || !typeof(UIBase).IsAssignableFrom(panelType))
                panelType = typeof(UIBase);
            panel = new GameObject(panelName, panelType).GetComponent<UIBase>();
            // The panel's view in its plainest form: a child named after each empty Button or Transform field.
            foreach (FieldInfo field in panelType.GetFields(BindingFlags.Public | BindingFlags.Instance))
                if ((field.FieldType == typeof(Button) || field.FieldType == typeof(Transform)) && field.GetValue(panel) == null)
                {
                    GameObject child = new GameObject(field.Name);
                    child.transform.SetParent(panel.transform, false);
                    field.SetValue(panel, field.FieldType == typeof(Button) ? (object)child.AddComponent<Button>() : child.transform);
                }
            panels[panelName] = panel;
        }
        panel.transform.SetParent(root != null ? root : LayerRoot(type), false);
        panel.gameObject.SetActive(isShow);
        panel.Init(data);
    }

    /// <summary>
    /// Destroys the panel, or only hides it when isDestroy is false.
    /// </summary>
    public void CloseWindow(string panelName, bool isDestroy = true)
    {
        UIBase panel;
        if (!panels.TryGetValue(panelName, out panel))
            return;
        if (!isDestroy && panel != null)
        {
            panel.gameObject.SetActive(false);
            return;
        }
        panels.Remove(panelName);
        if (panel != null)
            GameObject.Destroy(panel.gameObject);
    }

    /// <summary>
    /// Hides or shows every panel opened on the UI layers, e.g. around screenshots.
    /// </summary>
    public void UIState(bool visible)
    {
        LayerRoot(UITrasType.DefUI).gameObject.SetActive(visible);
        LayerRoot(UITrasType.TopUI).gameObject.SetActive(visible);
    }

    Transform LayerRoot(UITrasType type)
    {
        if (defUI == null || topUI == null)
        {
            GameObject canvas = GameObject.Find("Canvas");
            defUI = new GameObject(UITrasType.DefUI.ToString()).transform;
            topUI = new GameObject(UITrasType.TopUI.ToString()).transform;
            if (canvas != null)
            {
                defUI.SetParent(canvas.transform, false);
                topUI.SetParent(canvas.transform, false);
            }
        }
        return type == UITrasType.TopUI ? topUI : defUI;
    }
}

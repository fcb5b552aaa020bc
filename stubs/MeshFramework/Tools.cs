// Stand-in for the mesh-editing framework the Zenrovik/EditPloy tools were ported from: selection, tool base classes and the Tool attribute.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    // Selected polygons and edges. Compile takes the edges of the selection (the selected edges
    // and the outlines of selected polygons); GetAllEdges hands those back until the next Compile,
    // even after the selection itself was cleared.
    public class ElementSet
    {
        // The selection of the host's edit session.
        public static ElementSet Active = new ElementSet();

        readonly List<SimplePolygon> polygons_ = new List<SimplePolygon>();
        readonly List<Edge> edges_ = new List<Edge>();
        List<Edge> compiled_ = null;

        public int Count { get { return polygons_.Count + edges_.Count; } }

        public void Clear()
        {
            polygons_.Clear();
            edges_.Clear();
        }

        public List<SimplePolygon> GetPolygonList()
        {
            return polygons_.Count > 0 ? new List<SimplePolygon>(polygons_) : null;
        }

        public void SetPolygon(SimplePolygon polygon)
        {
            Clear();
            if (polygon != null)
                polygons_.Add(polygon);
        }

        public void SetPolygons(List<SimplePolygon> polygons)
        {
            Clear();
            foreach (var p in polygons)
                if (p != null) polygons_.Add(p);
        }

        public void SetEdges(List<Edge> edges)
        {
            Clear();
            foreach (var e in edges)
                edges_.Add(e.Clone());
        }

        public void Compile()
        {
            compiled_ = new List<Edge>();
            var all = new List<Edge>(edges_);
            foreach (var p in polygons_)
                for (int i = 0; i < p.GetEdgeCount(); i++)
                    all.Add(p.GetPureEdge(i));
            foreach (var e in all)
                if (!EditorUtil.ContainsEdge(e, compiled_) && !EditorUtil.ContainsEdge(e.Clone().Invert(), compiled_))
                    compiled_.Add(e.Clone());
        }

        public List<Edge> GetAllEdges()
        {
            return compiled_ != null && compiled_.Count > 0 ? new List<Edge>(compiled_) : null;
        }
    }

    public static class SelectExtended
    {
        // Null means the host's selection.
        public static void UnselectAll(ElementSet elements)
        {
            (elements ?? ElementSet.Active).Clear();
        }
    }

    public class BaseToolProperties : ScriptableObject
    {
        public BaseToolProperties() { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ToolAttribute : Attribute
    {
        public EventModifiers shortcutModifiers;
        public KeyCode shortcutKeycode;
        public string desc;
        public string docwebsite;
        public int priority;

        public ToolAttribute(EToolGroup group, bool visible, string icon) { }
    }

    public class RulerEdge
    {
        public RulerEdge(Edge edge, Color color) { }
    }

    public static class ColorSet
    {
        public static Color orange = new Color(1f, 0.5f, 0f);
    }

    // A tool gets its calls from the host: Start/End around its use, the mouse handlers, typed
    // values (SetPropertie) and property edits (OnPropertiesChanged), and keys through OnKeyDown
    // (Return confirms, Escape cancels).
    public class BaseTool : ScriptableObject
    {
        protected BaseToolProperties properties_;
        protected BaseToolProperties propertiesNoValidate_;

        public void SetProperties(Type properties, Type propertiesNoValidate)
        {
            properties_ = (BaseToolProperties)Activator.CreateInstance(properties);
            propertiesNoValidate_ = (BaseToolProperties)Activator.CreateInstance(propertiesNoValidate);
        }

        public T Properties<T>() where T : BaseToolProperties { return properties_ as T; }
        public T PropertiesNoValidate<T>() where T : BaseToolProperties { return propertiesNoValidate_ as T; }

        public virtual void SetPropertie(string text) { }
        public virtual void Start() { }
        public virtual void End() { }
        public virtual void JobsAfterUndo() { }
        public virtual void OnLMBDown() { }
        public virtual void OnLMBUp() { }
        public virtual void OnMouseMove() { }
        public virtual void OnMouseDrag() { }
        public virtual void OnPropertiesChanged() { }
        public virtual List<RulerEdge> GetRulerEdges() { return new List<RulerEdge>(); }
        protected virtual void Done() { }
        protected virtual void Cancel() { }

        public void OnKeyDown(KeyCode key)
        {
            if (key == KeyCode.Escape)
                Cancel();
            else if (key == KeyCode.Return || key == KeyCode.KeypadEnter)
                Done();
        }
    }

    public class SelectTool : BaseTool
    {
        public SelectTool(EElementType elementType) { }

        // The host draws no vertex handles, so there are none to reset.
        public void ResetVertexBoxes() { }
    }
}

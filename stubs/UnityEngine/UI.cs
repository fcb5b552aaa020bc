// Stand-in for the Unity engine API: UnityEngine.UI, UnityEngine.EventSystems and UnityEngine.Events.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityStandIn;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { if (call != null) m_Calls.Add(call); }
        public void Invoke() { foreach (var c in m_Calls.ToArray()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { if (call != null) m_Calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var c in m_Calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        void OnEnable() { current = this; }
        public bool IsPointerOverGameObject() => Player.PointerOverUI;
    }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        List<Entry> m_Delegates = new List<Entry>();
        public List<Entry> triggers => m_Delegates;

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var e in m_Delegates.ToArray())
                if (e.eventID == id) e.callback?.Invoke(eventData);
        }
        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);

        internal override void ResetCloneState() { base.ResetCloneState(); m_Delegates = new List<Entry>(); }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        /// <summary>
        /// Always true here; Unity's Selectable lets scripts set it.
        /// </summary>
        public bool interactable { get; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick => m_OnClick;
        /// <summary>
        /// A click with any pointer button counts here, whereas Unity's Button and Toggle ignore
        /// clicks that are not made with the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) m_OnClick.Invoke();
        }
        internal override void ResetCloneState() { base.ResetCloneState(); m_OnClick = new ButtonClickedEvent(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool m_IsOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
        public virtual void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) isOn = !isOn; }
        internal override void ResetCloneState() { base.ResetCloneState(); onValueChanged = new ToggleEvent(); }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float m_Value;
        /// <summary>
        /// minValue and maxValue are fixed at 0 and 1 here. Unity's Slider lets both be set and can
        /// restrict the value to whole numbers.
        /// </summary>
        public float minValue { get; }
        public float maxValue { get; } = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
        internal override void ResetCloneState() { base.ResetCloneState(); onValueChanged = new SliderEvent(); }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; } = new RectOffset();
    }

    /// <summary>
    /// Holds only fixed defaults and never arranges children. Unity's grid sizes and places each
    /// child from cell size, spacing and constraint, and there these properties and padding can all
    /// be set.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Axis { Horizontal }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Axis startAxis { get; }
        public Vector2 cellSize { get; } = new Vector2(100, 100);
        public Vector2 spacing { get; }
        public Constraint constraint { get; }
        public int constraintCount { get; } = 2;
    }
}

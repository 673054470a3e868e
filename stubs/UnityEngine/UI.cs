// Stand-ins for UnityEngine.UI (Graphic, Image, Text, RawImage, Button), UnityEngine.Events
// (UnityEvent, UnityAction), UnityEngine.EventSystems (BaseEventData, EventTrigger) and the
// UnityEngine.SceneManagement namespace the game names.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract partial class UnityEventBase { }

    /// <summary>Runtime listeners only; Instantiate leaves them behind, as in Unity.</summary>
    public partial class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> Listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { Listeners.Add(call); }
        public void Invoke()
        {
            foreach (UnityAction a in Listeners.ToArray())
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public partial class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> Listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { Listeners.Add(call); }
        public void Invoke(T0 arg)
        {
            foreach (UnityAction<T0> a in Listeners.ToArray())
            {
                try { a(arg); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public partial class BaseEventData { }
    public partial class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }

    public partial class EventTrigger : MonoBehaviour
    {
        public partial class TriggerEvent : UnityEvent<BaseEventData> { }
        public partial class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();

        /// <summary>What the event system does for a pointer event on this object.</summary>
        public void Send(EventTriggerType type, BaseEventData data)
        {
            foreach (Entry e in triggers.ToArray()) if (e.eventID == type) e.callback.Invoke(data);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The game only names this namespace.</summary>
    public static partial class SceneManager { }
}

namespace UnityEngine.UI
{
    public partial class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public partial class Image : Graphic
    {
        public Sprite sprite { get; set; }
        float Fill = 1;
        public float fillAmount { get { return Fill; } set { Fill = Mathf.Clamp01(value); } }
    }

    public partial class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public partial class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public partial class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
    }

    public partial class Button : Selectable
    {
        public partial class ButtonClickedEvent : UnityEvent { }
        [NonSerialized] ButtonClickedEvent OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return OnClick; } set { OnClick = value; } }
    }
}

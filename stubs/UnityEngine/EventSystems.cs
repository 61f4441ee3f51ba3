// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, EventSystem, event data, the pointer handler interfaces
// and EventTrigger. No raycasting: PointerInput (the stand-in's own helper, not a Unity class) lets the host send a
// pointer down/up/click/enter/exit to a named GameObject, reaching handlers as Unity's ExecuteEvents.ExecuteHierarchy does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        void OnEnable() { if (current == null) current = this; }
        void OnDisable() { if (current == this) current = null; }
    }

    public class BaseEventData
    {
        bool isUsed;
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        public EventSystem eventSystem { get; private set; }
        public GameObject selectedObject { get; set; }
        public bool used { get { return isUsed; } }
        public void Use() { isUsed = true; }
        public void Reset() { isUsed = false; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
        Submit = 15, Cancel = 16
    }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> delegates;
        public List<Entry> triggers { get { return delegates ?? (delegates = new List<Entry>()); } set { delegates = value; } }
        protected EventTrigger() { }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            if (delegates == null) return;
            foreach (Entry e in delegates.ToList())
                if (e != null && e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
        }
        public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
    }

    public static class PointerInput
    {
        public static bool Down(GameObject go) { return Send<IPointerDownHandler>(go, (h, e) => h.OnPointerDown(e)); }
        public static bool Up(GameObject go) { return Send<IPointerUpHandler>(go, (h, e) => h.OnPointerUp(e)); }

        // The first object from go upwards with an active handler of that kind receives the event on all such handlers.
        static bool Send<T>(GameObject go, Action<T, PointerEventData> call) where T : class, IEventSystemHandler
        {
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var handlers = t.gameObject.GetComponents<Component>()
                    .Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();
                if (handlers.Count == 0) continue;
                var data = new PointerEventData(EventSystem.current) { pointerId = -1, pointerPress = t.gameObject };
                foreach (T h in handlers) call(h, data);
                return true;
            }
            return false;
        }
    }
}

// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, EventSystem, event data, the pointer down/up handler
// interfaces and EventTrigger. No raycasting: PointerInput (the stand-in's own helper, not a Unity class) lets the host
// send a pointer down/up to a named GameObject, reaching handlers as Unity's ExecuteEvents.ExecuteHierarchy does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// UIBehaviour, EventSystem, BaseEventData and PointerEventData are empty shells here: the
    /// event data ignores its EventSystem argument and carries nothing, whereas Unity's keeps the
    /// system and pointer details such as position.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour() { }
    }

    public class EventSystem : UIBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public enum EventTriggerType
    {
        PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4
    }

    /// <summary>
    /// Only pointer down and up reach these entries, while Unity's EventTrigger also runs click,
    /// exit and other event types.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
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
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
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
                var data = new PointerEventData(null);
                foreach (T h in handlers) call(h, data);
                return true;
            }
            return false;
        }
    }
}

// Stand-in for UnityEngine.EventSystems: event data, handler interfaces, EventSystem, ExecuteEvents, UIBehaviour.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Sends click events straight to the active handler components of an object or of its nearest
    /// ancestor, with a lazily made EventSystem standing in for the scene's.
    /// </summary>
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only the left button exists here, while Unity's InputButton also has Right and Middle.
        /// </summary>
        public enum InputButton { Left }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public GameObject pointerPress { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem cur;
        // One is always there, as the scene's EventSystem object would be.
        public static EventSystem current { get => cur ??= new EventSystem(); set => cur = value; }
        protected override void OnEnable() => cur = this;
        protected override void OnDisable() { if (cur == this) cur = null; }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static T ValidateEventData<T>(BaseEventData data) where T : class => data as T;
        static PointerEventData P(BaseEventData d) => ValidateEventData<PointerEventData>(d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(P(d));

        static T[] Handlers<T>(GameObject go) where T : IEventSystemHandler =>
            go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
        // Every active handler on target, in component order; a handler's exception is logged, not thrown.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            var hs = Handlers<T>(target);
            foreach (var h in hs)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return hs.Length > 0;
        }
        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => go != null && Handlers<T>(go).Length > 0;
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root?.transform; t != null; t = t.parent) if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }
}

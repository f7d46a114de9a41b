// Stand-in for UnityEngine's event types: UnityEngine.Events (UnityAction, UnityEvent,
// UnityEvent<T0>) and UnityEngine.EventSystems (EventSystem, PointerEventData, the pointer handler
// interfaces, UIBehaviour). Events hold runtime listeners and call them on Invoke; the event system
// reports no pointer over any UI, since nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized, as in Unity: a copied event starts without them.
        [NonSerialized] List<Delegate> m_Calls;

        internal void AddCall(Delegate call)
        {
            if (call == null) return;
            if (m_Calls == null) m_Calls = new List<Delegate>();
            m_Calls.Add(call);
        }

        // A snapshot, so a listener may add or remove listeners while the event is invoked; the
        // change applies from the next Invoke on.
        internal Delegate[] PrepareInvoke()
        {
            return m_Calls == null || m_Calls.Count == 0 ? Array.Empty<Delegate>() : m_Calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            if (m_Calls != null) m_Calls.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }

        public void Invoke()
        {
            foreach (Delegate call in PrepareInvoke()) ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in PrepareInvoke()) ((UnityAction<T0>)call)(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();
        static EventSystem s_Default;

        // Never null: the first enabled event system of the scene, or else a default one kept
        // across scene loads (created on first use), as a Unity scene always has one.
        public static EventSystem current
        {
            get
            {
                s_EventSystems.RemoveAll(es => es == null);
                if (s_EventSystems.Count > 0) return s_EventSystems[0];
                if (s_Default == null)
                {
                    GameObject go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    s_Default = go.AddComponent<EventSystem>();
                }
                return s_Default;
            }
        }

        void OnEnable()
        {
            if (!s_EventSystems.Contains(this)) s_EventSystems.Add(this);
        }

        void OnDisable()
        {
            s_EventSystems.Remove(this);
        }

        // Nothing is drawn, so no UI element is ever under the pointer.
        public bool IsPointerOverGameObject() { return false; }

        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }
}

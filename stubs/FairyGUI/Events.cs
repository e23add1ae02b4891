// Stand-in for FairyGUI's event types (EventListener, EventContext, InputEvent, callbacks); own code written from the game's calls.
using UnityEngine;

namespace FairyGUI
{
    public delegate void EventCallback0();
    public delegate void EventCallback1(EventContext context);

    public class InputEvent
    {
        public Vector2 position;
        public float x { get { return position.x; } }
        public float y { get { return position.y; } }
        public int touchId;
        public int button;
        public bool isDoubleClick;
    }

    public class EventContext
    {
        public EventDispatcher sender { get; internal set; }
        public object initiator { get; internal set; }
        public string type { get; internal set; }
        public object data;
        public InputEvent inputEvent { get; internal set; }
        internal bool stopped;
        internal bool defaultPrevented;
        internal bool touchCaptured;

        public bool isDefaultPrevented { get { return defaultPrevented; } }
        /// <summary>
        /// In FairyGUI this halts a bubbling event at the current object; here it only sets
        /// stopped, and the Call and Invoke below deliver to one owner without bubbling.
        /// </summary>
        public void StopPropagation() { stopped = true; }
        public void PreventDefault() { defaultPrevented = true; }
        /// <summary>
        /// In FairyGUI this sends later touch-move and touch-end events of the touch to this
        /// object; this stub only sets touchCaptured.
        /// </summary>
        public void CaptureTouch() { touchCaptured = true; }
    }

    /// <summary>Base of objects that own EventListeners (GObject, Controller, ScrollPane, ...).</summary>
    public class EventDispatcher
    {
    }

    /// <summary>
    /// One event of one owner. Add(EventCallback1) is the instance method and Add(EventCallback0) an extension
    /// (EventListenerExtensions), so that `Add(delegate { ... })` binds without ambiguity.
    /// </summary>
    public class EventListener
    {
        private readonly EventDispatcher m_owner;
        private readonly string m_type;
        internal EventCallback0 callback0;
        internal EventCallback1 callback1;

        public EventListener(EventDispatcher owner, string type)
        {
            m_owner = owner;
            m_type = type;
        }

        public string type { get { return m_type; } }
        public EventDispatcher owner { get { return m_owner; } }
        public bool isEmpty { get { return callback0 == null && callback1 == null; } }

        public void Add(EventCallback1 callback)
        {
            callback1 -= callback;
            callback1 += callback;
        }

        public void Remove(EventCallback1 callback) { callback1 -= callback; }
        public void Remove(EventCallback0 callback) { callback0 -= callback; }

        public void Set(EventCallback1 callback)
        {
            Clear();
            if (callback != null)
            {
                callback1 = callback;
            }
        }

        public void Set(EventCallback0 callback)
        {
            Clear();
            if (callback != null)
            {
                callback0 = callback;
            }
        }

        public void Clear()
        {
            callback0 = null;
            callback1 = null;
        }

        public bool Call() { return Call(null); }

        public bool Call(object data)
        {
            var context = new EventContext { data = data, inputEvent = new InputEvent() };
            Invoke(context);
            return context.defaultPrevented;
        }

        /// <summary>Runs the callbacks with the given context, whose sender becomes this listener's owner.</summary>
        internal void Invoke(EventContext context)
        {
            var obj = m_owner as GObject;
            context.sender = obj != null ? obj.core.current : m_owner;
            context.type = m_type;
            if (context.initiator == null)
            {
                context.initiator = m_owner;
            }
            if (context.inputEvent == null)
            {
                context.inputEvent = new InputEvent();
            }
            if (callback1 != null)
            {
                callback1(context);
            }
            if (callback0 != null)
            {
                callback0();
            }
        }
    }

    public static class EventListenerExtensions
    {
        public static void Add(this EventListener listener, EventCallback0 callback)
        {
            listener.callback0 -= callback;
            listener.callback0 += callback;
        }
    }
}

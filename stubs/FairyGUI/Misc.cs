// Stand-in for FairyGUI's smaller types (DisplayObject, GoWrapper, UIPanel, ScrollPane, GTweener, DragDropManager, TypingEffect); own code written from the game's calls.
using UnityEngine;

namespace FairyGUI
{
    /// <summary>The native side of a UI object: a GameObject (made on first use, kept across scene loads) that draws nothing.</summary>
    public class DisplayObject : EventDispatcher
    {
        private static GameObject s_stage;
        private readonly ObjCore m_core;
        private GameObject m_gameObject;
        private Vector3 m_position;
        private bool m_visible = true;

        public DisplayObject()
        {
        }

        internal DisplayObject(ObjCore core)
        {
            m_core = core;
        }

        internal bool hasGameObject { get { return m_gameObject != null; } }

        internal static void Drop() { s_stage = null; }

        public GameObject gameObject
        {
            get
            {
                if (m_gameObject == null)
                {
                    if (s_stage == null)
                    {
                        s_stage = new GameObject("Stage");
                        Object.DontDestroyOnLoad(s_stage);
                    }
                    string goName = m_core == null ? GetType().Name : (m_core.gameObjectName ?? m_core.name);
                    m_gameObject = new GameObject(string.IsNullOrEmpty(goName) ? "GObject" : goName);
                    m_gameObject.transform.SetParent(s_stage.transform, false);
                }
                return m_gameObject;
            }
        }

        public Transform cachedTransform { get { return gameObject.transform; } }
        /// <summary>
        /// In this stub the value is only stored and never reaches the GameObject's transform,
        /// unlike FairyGUI, which moves the transform.
        /// </summary>
        public Vector3 position { get { return m_position; } set { m_position = value; } }
        public bool visible { get { return m_visible; } set { m_visible = value; } }

        public virtual void Dispose()
        {
            if (m_gameObject != null)
            {
                Object.Destroy(m_gameObject);
                m_gameObject = null;
            }
        }
    }

    /// <summary>Holds a GameObject (particles, Spine) shown inside the UI; nothing is drawn.</summary>
    public class GoWrapper : DisplayObject
    {
        private GameObject m_wrapTarget;

        public GoWrapper()
        {
        }

        public GoWrapper(GameObject go)
        {
            m_wrapTarget = go;
        }

        public GameObject wrapTarget { get { return m_wrapTarget; } set { m_wrapTarget = value; } }

        /// <summary>
        /// cloneMaterial is ignored in this stub, whereas FairyGUI uses it to decide whether the
        /// target's materials are copied.
        /// </summary>
        public void SetWrapTarget(GameObject target, bool cloneMaterial) { m_wrapTarget = target; }

        public override void Dispose()
        {
            if (m_wrapTarget != null)
            {
                Object.Destroy(m_wrapTarget);
                m_wrapTarget = null;
            }
            base.Dispose();
        }
    }

    /// <summary>A component that shows a package component in the world; ui is made (blank) on first use.</summary>
    public class UIPanel : MonoBehaviour
    {
        public string packageName;
        public string componentName;
        private GComponent m_ui;

        public GComponent ui
        {
            get
            {
                if (m_ui == null)
                {
                    m_ui = UIPackage.CreateObject(packageName ?? string.Empty, componentName ?? string.Empty).asCom;
                }
                return m_ui;
            }
        }
    }

    public class ScrollPane : EventDispatcher
    {
        private float m_percX;
        private float m_percY;
        private EventListener m_onScroll;

        public EventListener onScroll { get { return m_onScroll ?? (m_onScroll = new EventListener(this, "onScroll")); } }
        public float percX { get { return m_percX; } set { SetPercX(value, false); } }
        public float percY { get { return m_percY; } set { SetPercY(value, false); } }

        /// <summary>
        /// ani is ignored in this stub and the value changes at once, whereas FairyGUI scrolls
        /// there with animation when ani is true.
        /// </summary>
        public void SetPercX(float value, bool ani)
        {
            value = Mathf.Clamp01(value);
            if (value != m_percX)
            {
                m_percX = value;
                onScroll.Call();
            }
        }

        public void SetPercY(float value, bool ani)
        {
            value = Mathf.Clamp01(value);
            if (value != m_percY)
            {
                m_percY = value;
                onScroll.Call();
            }
        }
    }

    public delegate void GTweenCallback();

    /// <summary>A tween: its end state is applied and its OnComplete callback runs after the duration (unscaled time).</summary>
    public class GTweener
    {
        private GTweenCallback m_onComplete;

        internal GTweener(float duration, System.Action apply)
        {
            float left = duration;
            FguiLoop.Add(dt =>
            {
                left -= dt;
                if (left > 0)
                {
                    return false;
                }
                if (apply != null)
                {
                    apply();
                }
                if (m_onComplete != null)
                {
                    m_onComplete();
                }
                return true;
            });
        }

        public GTweener OnComplete(GTweenCallback callback)
        {
            m_onComplete = callback;
            return this;
        }
    }

    /// <summary>Holds what is being dragged; the drop on a target is the target's onDrop with the drag data.</summary>
    public class DragDropManager
    {
        private static DragDropManager s_inst;
        private readonly GLoader m_agent = new GLoader();
        private GObject m_source;

        public static DragDropManager inst { get { return s_inst ?? (s_inst = new DragDropManager()); } }

        internal static void Drop() { s_inst = null; }

        public GLoader dragAgent { get { return m_agent; } }
        public bool dragging { get { return m_source != null; } }

        /// <summary>
        /// In this stub the drag is only recorded and touchPointID is ignored, unlike FairyGUI,
        /// which puts the agent on the stage and moves it with the touch.
        /// </summary>
        public void StartDrag(GObject source, string icon, object sourceData, int touchPointID = -1)
        {
            m_source = source;
            m_agent.url = icon;
            m_agent.data = sourceData;
        }

        public void Cancel()
        {
            m_source = null;
            m_agent.data = null;
        }
    }

    /// <summary>Types a text field's text one character per Print.</summary>
    public class TypingEffect
    {
        private GTextField m_field;
        private string m_full;
        private int m_printed;
        private bool m_started;

        public TypingEffect(GTextField textField)
        {
            Init(textField);
        }

        public void Init(GTextField textField)
        {
            m_field = textField;
            m_started = false;
        }

        /// <summary>Takes the field's current text and empties the field.</summary>
        public void Start()
        {
            m_full = m_field.text ?? string.Empty;
            m_printed = 0;
            m_started = true;
            m_field.text = string.Empty;
        }

        /// <summary>Shows one more character; false once everything is shown.</summary>
        public bool Print()
        {
            if (!m_started || m_printed >= m_full.Length)
            {
                m_started = false;
                return false;
            }
            m_printed++;
            m_field.text = m_full.Substring(0, m_printed);
            return true;
        }

        public void Cancel()
        {
            if (m_started)
            {
                m_field.text = m_full;
                m_started = false;
            }
        }
    }
}

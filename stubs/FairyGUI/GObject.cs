// Stand-in for FairyGUI's GObject (base of every UI object: state, events, as* conversions); own code written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public enum RelationType
    {
        Left_Left, Left_Center, Left_Right, Center_Center, Right_Left, Right_Center, Right_Right,
        Top_Top, Top_Middle, Top_Bottom, Middle_Middle, Bottom_Top, Bottom_Middle, Bottom_Bottom,
        Width, Height, LeftExt_Left, LeftExt_Right, RightExt_Left, RightExt_Right,
        TopExt_Top, TopExt_Bottom, BottomExt_Top, BottomExt_Bottom, Size
    }

    /// <summary>
    /// The state of one UI object. A blank object (made for editor art that is absent) may later be
    /// converted to a more specific kind by an as* call; the new instance shares this core, so a reference
    /// kept to the old instance keeps seeing the same state and listeners.
    /// </summary>
    internal class ObjCore
    {
        public GObject current;
        public GComponent parent;
        public string name = string.Empty;
        public string gameObjectName;
        public string text = string.Empty;
        public string icon;
        public bool visible = true;
        public bool onStage;
        public bool attached;
        public bool disposed;
        public float alpha = 1f;
        public bool grayed;
        public bool touchable = true;
        public bool draggable;
        public float x, y, z, width, height, rotation, pivotX, pivotY;
        public float scaleX = 1f, scaleY = 1f;
        public int sortingOrder;
        public object data;
        public GGroup group;
        public bool selected;
        public double value, min;
        public double max = 100;
        public float fillAmount = 1f;
        public Color color = Color.white;
        /// <summary>Made from package art that is absent: GetChild/GetController/GetTransition invent what is asked.</summary>
        public bool blank;
        public string pkgName;
        public string resName;
        /// <summary>What the art binds to this child in its component's view (see UIPackage), or null.</summary>
        public ChildView view;
        public readonly Dictionary<string, EventListener> listeners = new Dictionary<string, EventListener>();
        public readonly List<GObject> children = new List<GObject>();
        public readonly List<Controller> controllers = new List<Controller>();
        public readonly List<Transition> transitions = new List<Transition>();
        public DisplayObject displayObject;
        public ScrollPane scrollPane;
    }

    public class GObject : EventDispatcher
    {
        internal ObjCore core;

        public GObject()
        {
            core = new ObjCore();
            core.current = this;
            FguiLoop.Ensure();
        }

        internal EventListener Listener(string type)
        {
            EventListener listener;
            if (!core.listeners.TryGetValue(type, out listener))
            {
                listener = new EventListener(this, type);
                core.listeners[type] = listener;
            }
            return listener;
        }

        // ---- as* conversions: a blank object turns into the asked kind and stays that kind ----

        internal static GObject Make(Type type)
        {
            return (GObject)Activator.CreateInstance(type);
        }

        internal T Become<T>() where T : GObject
        {
            GObject cur = core.current;
            if (cur is T)
            {
                return (T)cur;
            }
            // FairyGUI's as* properties are plain casts that give null for another kind. In this
            // stub, a blank object whose current kind is a base of T is replaced by a new T. The
            // new T takes over this core and this object's slot among the parent's children. Later
            // as* calls still give null for a kind unrelated to the current one.
            if (!core.blank || !cur.GetType().IsAssignableFrom(typeof(T)) || typeof(T).IsAbstract)
            {
                return null;
            }
            T made = (T)Activator.CreateInstance(typeof(T));
            made.core = core;
            core.current = made;
            if (core.parent != null)
            {
                var siblings = core.parent.core.children;
                int index = siblings.IndexOf(cur);
                if (index >= 0)
                {
                    siblings[index] = made;
                }
            }
            return made;
        }

        public GComponent asCom { get { return Become<GComponent>(); } }
        public GButton asButton { get { return Become<GButton>(); } }
        public GLabel asLabel { get { return Become<GLabel>(); } }
        public GList asList { get { return Become<GList>(); } }
        public GLoader asLoader { get { return Become<GLoader>(); } }
        public GTextField asTextField { get { return Become<GTextField>(); } }
        public GTextInput asTextInput { get { return Become<GTextInput>(); } }
        public GProgressBar asProgress { get { return Become<GProgressBar>(); } }
        public GImage asImage { get { return Become<GImage>(); } }
        public GGraph asGraph { get { return Become<GGraph>(); } }
        public GGroup asGroup { get { return Become<GGroup>(); } }
        public GMovieClip asMovieClip { get { return Become<GMovieClip>(); } }

        // ---- state ----

        public string name { get { return core.name; } set { core.name = value ?? string.Empty; } }
        public object data { get { return core.data; } set { core.data = value; } }
        public GComponent parent { get { return core.parent == null ? null : (GComponent)core.parent.core.current; } }
        public string resourceURL { get { return core.pkgName != null && core.resName != null ? UIPackage.GetItemURL(core.pkgName, core.resName) : null; } }
        public virtual string text { get { return core.text; } set { core.text = value ?? string.Empty; } }
        public virtual string icon { get { return core.icon; } set { core.icon = value; } }
        public bool onStage { get { return core.onStage; } }
        public bool isDisposed { get { return core.disposed; } }

        public bool visible
        {
            get { return core.visible; }
            set
            {
                if (core.visible != value)
                {
                    core.visible = value;
                    GComponent p = parent;
                    UpdateStage(p != null && p.core.onStage);
                }
            }
        }

        public float alpha { get { return core.alpha; } set { core.alpha = value; } }
        public bool grayed { get { return core.grayed; } set { core.grayed = value; } }
        public bool touchable { get { return core.touchable; } set { core.touchable = value; } }
        public bool enabled
        {
            get { return !core.grayed && core.touchable; }
            set { core.grayed = !value; core.touchable = value; }
        }
        public bool draggable { get { return core.draggable; } set { core.draggable = value; } }
        /// <summary>
        /// In this stub the value is only stored, unlike FairyGUI, where a new sorting order also
        /// moves the object among its parent's children.
        /// </summary>
        public int sortingOrder { get { return core.sortingOrder; } set { core.sortingOrder = value; } }
        public GGroup group { get { return core.group; } set { core.group = value; } }
        public string gameObjectName
        {
            get { return core.gameObjectName; }
            set
            {
                core.gameObjectName = value;
                if (core.displayObject != null && core.displayObject.hasGameObject)
                {
                    core.displayObject.gameObject.name = value;
                }
            }
        }

        public float x { get { return core.x; } set { SetPosition(value, core.y, core.z); } }
        public float y { get { return core.y; } set { SetPosition(core.x, value, core.z); } }
        public float z { get { return core.z; } set { SetPosition(core.x, core.y, value); } }
        public Vector2 xy { get { return new Vector2(core.x, core.y); } set { SetPosition(value.x, value.y, core.z); } }
        public Vector3 position { get { return new Vector3(core.x, core.y, core.z); } set { SetPosition(value.x, value.y, value.z); } }
        public float width { get { return core.width; } set { SetSize(value, core.height); } }
        public float height { get { return core.height; } set { SetSize(core.width, value); } }
        public Vector2 size { get { return new Vector2(core.width, core.height); } set { SetSize(value.x, value.y); } }
        public Vector2 scale { get { return new Vector2(core.scaleX, core.scaleY); } set { SetScale(value.x, value.y); } }
        public float scaleX { get { return core.scaleX; } set { core.scaleX = value; } }
        public float scaleY { get { return core.scaleY; } set { core.scaleY = value; } }
        public float rotation { get { return core.rotation; } set { core.rotation = value; } }
        public Vector2 pivot { get { return new Vector2(core.pivotX, core.pivotY); } set { SetPivot(value.x, value.y); } }

        public void SetXY(float xv, float yv) { SetPosition(xv, yv, core.z); }
        /// <summary>
        /// In this stub only the stored values change, unlike FairyGUI, where the display object
        /// moves and onPositionChanged is raised.
        /// </summary>
        public void SetPosition(float xv, float yv, float zv)
        {
            core.x = xv;
            core.y = yv;
            core.z = zv;
        }
        /// <summary>
        /// In this stub the size is stored exactly as given, unlike FairyGUI, which also applies
        /// minimum and maximum sizes, updates relations and raises onSizeChanged.
        /// </summary>
        public void SetSize(float wv, float hv) { core.width = wv; core.height = hv; }
        public void SetScale(float sx, float sy) { core.scaleX = sx; core.scaleY = sy; }
        public void SetPivot(float px, float py) { core.pivotX = px; core.pivotY = py; }
        /// <summary>
        /// Does nothing in this stub, unlike FairyGUI, where the relation keeps this object's
        /// position or size in step with the target's.
        /// </summary>
        public void AddRelation(GObject target, RelationType relationType) { }

        public void Center()
        {
            GComponent p = parent ?? (GComponent)GRoot.inst;
            SetXY((int)((p.width - core.width) / 2), (int)((p.height - core.height) / 2));
        }

        /// <summary>The stand-in draws nothing: screen, root and local coordinates are the same.</summary>
        public Vector2 GlobalToLocal(Vector2 pt) { return pt; }
        public Vector2 LocalToRoot(Vector2 pt, GRoot r) { return pt; }

        public DisplayObject displayObject
        {
            get
            {
                if (core.displayObject == null)
                {
                    core.displayObject = new DisplayObject(core);
                }
                return core.displayObject;
            }
        }

        /// <summary>
        /// The object jumps to end once the duration has passed, rather than moving there gradually
        /// as FairyGUI's tween does.
        /// </summary>
        public GTweener TweenMove(Vector2 end, float duration)
        {
            return new GTweener(duration, () => SetXY(end.x, end.y));
        }

        public GTweener TweenScale(Vector2 end, float duration)
        {
            return new GTweener(duration, () => SetScale(end.x, end.y));
        }

        // ---- events ----

        public EventListener onClick { get { return Listener("onClick"); } }
        public EventListener onTouchBegin { get { return Listener("onTouchBegin"); } }
        public EventListener onTouchMove { get { return Listener("onTouchMove"); } }
        public EventListener onTouchEnd { get { return Listener("onTouchEnd"); } }
        public EventListener onDragStart { get { return Listener("onDragStart"); } }
        public EventListener onAddedToStage { get { return Listener("onAddedToStage"); } }
        public EventListener onRemovedFromStage { get { return Listener("onRemovedFromStage"); } }

        /// <summary>Raises an event on this object, then on its ancestors unless a handler stops propagation.</summary>
        internal void Bubble(string type, EventContext context)
        {
            GObject target = core.current;
            while (target != null && !context.stopped)
            {
                EventListener listener;
                if (target.core.listeners.TryGetValue(type, out listener))
                {
                    listener.Invoke(context);
                }
                target = target.parent;
            }
        }

        /// <summary>
        /// Keeps onStage in step (in the tree under GRoot and visible up the chain) and raises the stage events, which
        /// as in FairyGUI follow being in the tree under GRoot, not visibility (a hidden object stays on the stage).
        /// </summary>
        internal void UpdateStage(bool parentOnStage)
        {
            GComponent p = parent;
            UpdateStage(parentOnStage, parentOnStage || (p != null && p.core.attached));
        }

        void UpdateStage(bool parentOnStage, bool parentAttached)
        {
            bool now = parentOnStage && core.visible && !core.disposed;
            bool attached = parentAttached && !core.disposed;
            if (now == core.onStage && attached == core.attached)
            {
                return;
            }
            core.onStage = now;
            if (attached != core.attached)
            {
                core.attached = attached;
                Listener(attached ? "onAddedToStage" : "onRemovedFromStage").Call();
            }
            foreach (var child in core.children.ToArray())
            {
                child.UpdateStage(now, attached);
            }
        }

        public virtual void Dispose()
        {
            if (core.disposed)
            {
                return;
            }
            GComponent p = parent;
            if (p != null)
            {
                p.RemoveChild(this);
            }
            else
            {
                UpdateStage(false);
            }
            core.disposed = true;
            if (core.displayObject != null)
            {
                core.displayObject.Dispose();
            }
        }
    }
}

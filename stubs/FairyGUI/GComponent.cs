// Stand-in for FairyGUI's GComponent (children, controllers, transitions; blank art hands out what is asked); own code written from the game's calls.
using System;
using System.Collections.Generic;
using FairyGUI.Utils;

namespace FairyGUI
{
    public class GComponent : GObject
    {
        public bool fairyBatching { get; set; }
        public int apexIndex { get; set; }
        public EventListener onDrop { get { return Listener("onDrop"); } }

        /// <summary>Called once after the object is made from a package (the game's subclasses override it).</summary>
        public virtual void ConstructFromXML(XML xml)
        {
        }

        public int numChildren { get { return core.children.Count; } }

        public ScrollPane scrollPane
        {
            get
            {
                // FairyGUI gives null for a component that does not scroll. This stub makes an
                // empty ScrollPane on the first read and keeps it, so the property is never null
                // here.
                if (core.scrollPane == null)
                {
                    core.scrollPane = new ScrollPane();
                }
                return core.scrollPane;
            }
        }

        public GObject AddChild(GObject child)
        {
            return AddChildAt(child, core.children.Count);
        }

        public virtual GObject AddChildAt(GObject child, int index)
        {
            child = child.core.current;
            if (child.core.parent != null && child.core.parent.core == core)
            {
                core.children.Remove(child);
                // An index past the end is clamped so the child goes last (index 10 with 3
                // children inserts at 3). FairyGUI throws for an invalid child index instead; the
                // same clamping is used for a new child below.
                core.children.Insert(Math.Min(index, core.children.Count), child);
                return child;
            }
            if (child.core.parent != null)
            {
                child.core.parent.RemoveChild(child);
            }
            core.children.Insert(Math.Min(index, core.children.Count), child);
            child.core.parent = this;
            child.UpdateStage(core.onStage);
            return child;
        }

        public GObject RemoveChild(GObject child) { return RemoveChild(child, false); }

        public GObject RemoveChild(GObject child, bool dispose)
        {
            int index = GetChildIndex(child);
            return index < 0 ? child : RemoveChildAt(index, dispose);
        }

        public GObject RemoveChildAt(int index) { return RemoveChildAt(index, false); }

        public virtual GObject RemoveChildAt(int index, bool dispose)
        {
            GObject child = core.children[index];
            core.children.RemoveAt(index);
            child.core.parent = null;
            child.UpdateStage(false);
            if (dispose)
            {
                child.Dispose();
            }
            return child;
        }

        public void RemoveChildren() { RemoveChildren(0, -1, false); }

        public void RemoveChildren(int beginIndex, int endIndex, bool dispose)
        {
            if (endIndex < 0 || endIndex >= core.children.Count)
            {
                endIndex = core.children.Count - 1;
            }
            for (int i = beginIndex; i <= endIndex; i++)
            {
                RemoveChildAt(beginIndex, dispose);
            }
        }

        public int GetChildIndex(GObject child)
        {
            return child == null ? -1 : core.children.IndexOf(child.core.current);
        }

        public GObject[] GetChildren() { return core.children.ToArray(); }

        public GObject GetChildAt(int index)
        {
            if (core.blank && !(this is GList) && index >= core.children.Count && index < 64)
            {
                // blank art: the code knows children by index; invent unnamed ones up to it (a list's items are
                // made by numItems or placed, see UIPackage: past the last one it throws, as FairyGUI does)
                while (core.children.Count <= index)
                {
                    AddChild(UIPackage.MakeChild(this, string.Empty));
                }
            }
            return core.children[index];
        }

        /// <summary>The named child; on a blank component a missing name gets a blank child of that name, kept from then on.</summary>
        public GObject GetChild(string name)
        {
            foreach (var child in core.children)
            {
                if (child.name == name)
                {
                    return child;
                }
            }
            if (!core.blank || string.IsNullOrEmpty(name))
            {
                return null;
            }
            return AddChild(UIPackage.MakeChild(this, name));
        }

        public Controller GetController(string name)
        {
            foreach (var c in core.controllers)
            {
                if (c.name == name)
                {
                    return c;
                }
            }
            // Where FairyGUI returns null for an unknown controller name, a blank component makes
            // a controller with pages "0" and "1" and keeps it for later lookups. GetTransition
            // below does the same for transitions.
            if (!core.blank)
            {
                return null;
            }
            var made = new Controller(name, this);
            core.controllers.Add(made);
            return made;
        }

        public Transition GetTransition(string name)
        {
            foreach (var t in core.transitions)
            {
                if (t.name == name)
                {
                    return t;
                }
            }
            if (!core.blank)
            {
                return null;
            }
            var made = new Transition(name, this);
            core.transitions.Add(made);
            return made;
        }

        internal IEnumerable<Controller> Controllers { get { return core.controllers; } }

        public override void Dispose()
        {
            if (core.disposed)
            {
                return;
            }
            foreach (var t in core.transitions)
            {
                t.Stop();
            }
            base.Dispose();
            foreach (var child in core.children.ToArray())
            {
                child.Dispose();
            }
        }
    }
}

// Addition of the stand-in (not in FairyGUI): prints and clicks what GRoot and world-space panels show, for play and the tests.
using System.Text;
using UnityEngine;

namespace FairyGUI
{
    /// <summary>
    /// An object's label in a path is its name, else its gameObjectName (screens, layers), else for a Window its
    /// contentPane's label, else (outside lists) its resource name, else its index in the parent (list items).
    /// A world-space panel (a UIPanel on an active scene object, e.g. an NPC's "Chat_Merchant") is a root labelled by
    /// its object's name.
    /// </summary>
    public static class UITree
    {
        /// <summary>Indented tree of the shown objects under GRoot: label (kind) "text", icon/value, flags, controllers.</summary>
        public static string Dump()
        {
            var sb = new StringBuilder();
            foreach (var child in GRoot.inst.GetChildren())
            {
                DumpObject(sb, child, 0);
            }
            // then those on the world-space panels, with where their object stands in the scene
            foreach (var panel in ScenePanels())
            {
                int line = sb.Length;
                DumpObject(sb, Root(panel), 0);
                if (sb.Length > line)
                {
                    Vector3 at = panel.transform.position;
                    sb.Insert(sb.ToString().IndexOf('\n', line), string.Format(" at ({0:0.#}, {1:0.#})", Mathf.Round(at.x * 10) / 10 + 0f, Mathf.Round(at.y * 10) / 10 + 0f));
                }
            }
            return sb.ToString();
        }

        /// <summary>Visible, and not on a page of its parent's controller that the art's view hides it on.</summary>
        private static bool Shown(GObject obj)
        {
            ChildView v = obj.core.view;
            return obj.visible && (v == null || v.pages == null || System.Array.IndexOf(v.pages, obj.parent.GetController(v.controller).selectedIndex) >= 0);
        }

        private static void DumpObject(StringBuilder sb, GObject obj, int depth)
        {
            if (!Shown(obj))
            {
                return;
            }
            sb.Append(' ', depth * 2).Append(Label(obj)).Append(" (").Append(obj.GetType().Name).Append(')');
            if (!string.IsNullOrEmpty(obj.text))
            {
                sb.Append(" \"").Append(obj.text).Append('"');
            }
            if (!string.IsNullOrEmpty(obj.icon))
            {
                sb.Append(" icon=").Append(obj.icon);
            }
            var bar = obj as GProgressBar;
            if (bar != null)
            {
                sb.Append(" value=").Append(bar.value).Append('/').Append(bar.max);
            }
            if (obj.core.selected)
            {
                sb.Append(" [selected]");
            }
            if (obj.grayed)
            {
                sb.Append(" [grayed]");
            }
            if (!obj.touchable)
            {
                sb.Append(" [untouchable]");
            }
            foreach (var c in obj.core.controllers)
            {
                sb.Append(" {").Append(c.name).Append('=').Append(c.selectedIndex).Append('}');
            }
            sb.Append('\n');
            foreach (var child in obj.core.children.ToArray())
            {
                DumpObject(sb, child, depth + 1);
            }
        }

        public static string Label(GObject obj)
        {
            if (!string.IsNullOrEmpty(obj.name))
            {
                return obj.name;
            }
            if (!string.IsNullOrEmpty(obj.gameObjectName))
            {
                return obj.gameObjectName;
            }
            var win = obj as Window;
            if (win != null && win.contentPane != null)
            {
                return Label(win.contentPane);
            }
            GComponent p = obj.parent;
            if (!string.IsNullOrEmpty(obj.core.resName) && !(p is GList))
            {
                return obj.core.resName;
            }
            return p == null ? string.Empty : p.GetChildIndex(obj).ToString();
        }

        /// <summary>
        /// The object at a path of labels separated by '/', from GRoot's children (the first label may also name
        /// a child of one of them, so the layer can be left out). Inside a Window the path goes on in its
        /// contentPane. A label may also be a child index. Nothing is invented: null when absent.
        /// </summary>
        public static GObject Find(string path)
        {
            GObject current = GRoot.inst;
            string[] parts = path.Trim('/').Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                GObject next = Child(current, parts[i]);
                if (next == null && i == 0)
                {
                    foreach (var layer in GRoot.inst.core.children)
                    {
                        next = next ?? Child(layer, parts[i]);
                    }
                    foreach (var panel in ScenePanels())
                    {
                        next = next ?? (Label(Root(panel)) == parts[i] ? Root(panel) : null);
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        private static GObject Child(GObject parent, string label)
        {
            var win = parent as Window;
            if (win != null && win.contentPane != null)
            {
                parent = win.contentPane;
            }
            GObject any = null;
            foreach (var child in parent.core.children)
            {
                if (Label(child) == label)
                {
                    if (Shown(child))
                    {
                        return child;
                    }
                    any = any ?? child;
                }
            }
            int index;
            if (any == null && int.TryParse(label, out index) && index >= 0 && index < parent.core.children.Count)
            {
                any = parent.core.children[index];
            }
            return any;
        }

        /// <summary>
        /// Drags the object at path, if it is on stage and touchable: a touch begins at its position, moves by offset
        /// (screen units, y down) and holds there for the given seconds of frames, then ends. False when there is nothing to drag.
        /// </summary>
        public static bool Drag(string path, Vector2 offset, float seconds)
        {
            GObject obj = Find(path);
            if (!Touchable(obj))
            {
                return false;
            }
            Vector2 start = obj.xy;
            obj.Bubble("onTouchBegin", new EventContext { inputEvent = new InputEvent { position = start } });
            int frames = Mathf.Max(1, Mathf.CeilToInt(seconds / EngineLoop.FrameSeconds));
            for (int i = 0; i < frames; i++)
            {
                obj.Bubble("onTouchMove", new EventContext { inputEvent = new InputEvent { position = start + offset } });
                EngineLoop.Step();
            }
            obj.Bubble("onTouchEnd", new EventContext { inputEvent = new InputEvent { position = start + offset } });
            return true;
        }

        /// <summary>
        /// Drags the object at source onto the object at target (both shown): the source's onDragStart, then the
        /// target's onDrop with what the drag carries. False when either is not there.
        /// </summary>
        public static bool Drop(string source, string target)
        {
            GObject from = Find(source);
            GObject to = Find(target);
            if (!Touchable(from) || !Touchable(to))
            {
                return false;
            }
            from.onDragStart.Call(0);
            to.asCom.onDrop.Call(DragDropManager.inst.dragAgent.data);
            DragDropManager.inst.Cancel();
            return true;
        }

        /// <summary>
        /// Clicks the object at path if it is on stage, touchable and shown (so are its parents): onTouchBegin,
        /// onTouchEnd, a button's state change (check/radio: onChanged; a tab: its page), then onClick (bubbling to the
        /// parents; a list turns its item's click into onClickItem with the item as data). False when there is nothing
        /// to click.
        /// </summary>
        public static bool Click(string path)
        {
            GObject obj = Find(path);
            if (!Touchable(obj))
            {
                return false;
            }
            var input = new InputEvent { position = obj.xy };
            obj.Bubble("onTouchBegin", new EventContext { inputEvent = input });
            obj.Bubble("onTouchEnd", new EventContext { inputEvent = input });
            var button = obj as GButton;
            if (button != null)
            {
                button.FireClick(true);
            }
            obj.Bubble("onClick", new EventContext { inputEvent = input });
            return true;
        }

        /// <summary>The object is there, on stage, touchable and shown, and so are its parents.</summary>
        private static bool Touchable(GObject obj)
        {
            if (obj == null || !OnStage(obj) || !obj.touchable)
            {
                return false;
            }
            for (GObject o = obj; o != null; o = o.parent)
            {
                if (!Shown(o))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Types text into the shown input at path: its text replaced, then onChanged. False when there is none.</summary>
        public static bool Type(string path, string text)
        {
            var input = Find(path) as GTextInput;
            if (input == null || !OnStage(input) || !input.touchable)
            {
                return false;
            }
            input.text = text;
            input.onChanged.Call();
            return true;
        }

        /// <summary>The world-space panels: UIPanels on active scene objects, their roots labelled by the object's name.</summary>
        private static System.Collections.Generic.IEnumerable<UIPanel> ScenePanels()
        {
            foreach (var panel in UnityEngine.Object.FindObjectsOfType<UIPanel>())
            {
                if (panel.enabled)
                {
                    panel.ui.gameObjectName = panel.gameObject.name;
                    yield return panel;
                }
            }
        }

        private static GObject Root(UIPanel panel)
        {
            return panel.ui.core.current;
        }

        /// <summary>On the stage, or visible up to the root of a world-space panel.</summary>
        private static bool OnStage(GObject obj)
        {
            if (obj.onStage)
            {
                return true;
            }
            for (; obj.parent != null; obj = obj.parent)
            {
                if (!obj.visible)
                {
                    return false;
                }
            }
            foreach (var panel in ScenePanels())
            {
                if (Root(panel) == obj)
                {
                    return obj.visible;
                }
            }
            return false;
        }
    }
}

// Stand-in for FairyGUI's GRoot and Window (the stage root and its windows); own code written from the game's calls.
using UnityEngine;

namespace FairyGUI
{
    /// <summary>The root of everything shown. Its size is the screen's; a new one is made after EngineLoop.Reset.</summary>
    public class GRoot : GComponent
    {
        private static GRoot s_inst;

        public static GRoot inst
        {
            get
            {
                if (s_inst == null)
                {
                    s_inst = new GRoot();
                    s_inst.core.onStage = true;
                    s_inst.name = "GRoot";
                    s_inst.SetSize(Screen.width, Screen.height);
                }
                return s_inst;
            }
        }

        internal static void Drop() { s_inst = null; }

        public void ShowWindow(Window win)
        {
            AddChild(win);
            win.ShownOnRoot();
        }

        public void HideWindow(Window win) { win.Hide(); }

        public void HideWindowImmediately(Window win)
        {
            if (win.parent == this)
            {
                RemoveChild(win);
            }
            win.HiddenFromRoot();
        }
    }

    /// <summary>
    /// Show() adds the window to GRoot, runs OnInit the first time, then DoShowAnimation (by default OnShown).
    /// Hide() runs DoHideAnimation (by default HideImmediately), which removes it and runs OnHide.
    /// </summary>
    public class Window : GComponent
    {
        private GComponent m_contentPane;
        private bool m_inited;
        public bool modal;

        public GComponent contentPane
        {
            get { return m_contentPane; }
            set
            {
                if (m_contentPane == value)
                {
                    return;
                }
                if (m_contentPane != null)
                {
                    RemoveChild(m_contentPane);
                }
                m_contentPane = value;
                if (value != null)
                {
                    AddChild(value);
                    SetSize(value.width, value.height);
                }
            }
        }

        public bool isShowing { get { return parent != null; } }

        public void Show() { GRoot.inst.ShowWindow(this); }

        public void Hide()
        {
            if (isShowing)
            {
                DoHideAnimation();
            }
        }

        public void HideImmediately() { GRoot.inst.HideWindowImmediately(this); }

        internal void ShownOnRoot()
        {
            if (!m_inited)
            {
                m_inited = true;
                OnInit();
            }
            DoShowAnimation();
        }

        internal void HiddenFromRoot() { OnHide(); }

        protected virtual void OnInit() { }
        protected virtual void OnShown() { }
        protected virtual void OnHide() { }
        protected virtual void DoShowAnimation() { OnShown(); }
        protected virtual void DoHideAnimation() { HideImmediately(); }
    }
}

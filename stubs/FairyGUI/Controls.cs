// Stand-in for FairyGUI's basic widgets (GButton, GLabel, GProgressBar, GTextField, GTextInput, GLoader, GImage, GGraph, GMovieClip, GGroup); own code written from the game's calls.
using UnityEngine;

namespace FairyGUI
{
    public enum ButtonMode
    {
        Common,
        Check,
        Radio
    }

    public class GButton : GComponent
    {
        public ButtonMode mode = ButtonMode.Common;
        public bool changeStateOnClick = true;

        public string title { get { return core.text; } set { core.text = value ?? string.Empty; } }
        public bool selected { get { return core.selected; } set { core.selected = value; } }
        public EventListener onChanged { get { return Listener("onChanged"); } }

        /// <summary>What a press does to the button's own state (check/radio toggling; a tab selects its page), without onClick.</summary>
        public void FireClick(bool downEffect)
        {
            if (core.view != null && core.view.page >= 0)
            {
                parent.GetController(core.view.controller).selectedIndex = core.view.page;
            }
            if (!changeStateOnClick)
            {
                return;
            }
            if (mode == ButtonMode.Check)
            {
                selected = !selected;
                onChanged.Call();
            }
            else if (mode == ButtonMode.Radio && !selected)
            {
                selected = true;
                onChanged.Call();
            }
        }
    }

    public class GLabel : GComponent
    {
        public string title { get { return core.text; } set { core.text = value ?? string.Empty; } }

        public GTextField GetTextField()
        {
            GObject t = GetChild("title");
            return t == null ? null : t.asTextField;
        }
    }

    public class GProgressBar : GComponent
    {
        public double value { get { return core.value; } set { core.value = value; } }
        public double max { get { return core.max; } set { core.max = value; } }
        public double min { get { return core.min; } set { core.min = value; } }

        /// <summary>The value is set at once; the returned tweener completes after the duration.</summary>
        public GTweener TweenValue(double value, float duration)
        {
            core.value = value;
            return new GTweener(duration, null);
        }

        public void Update(double newValue) { core.value = newValue; }
    }

    public class GTextField : GObject
    {
        public Color color { get { return core.color; } set { core.color = value; } }
    }

    public class GTextInput : GTextField
    {
        public EventListener onChanged { get { return Listener("onChanged"); } }
        public EventListener onFocusIn { get { return Listener("onFocusIn"); } }
        public EventListener onFocusOut { get { return Listener("onFocusOut"); } }
    }

    public class GLoader : GObject
    {
        public string url { get { return core.icon; } set { core.icon = value; } }
        public float fillAmount { get { return core.fillAmount; } set { core.fillAmount = value; } }
        public Color color { get { return core.color; } set { core.color = value; } }
    }

    public class GImage : GObject
    {
        public float fillAmount { get { return core.fillAmount; } set { core.fillAmount = value; } }
        public Color color { get { return core.color; } set { core.color = value; } }
    }

    public class GGraph : GObject
    {
        private DisplayObject m_native;

        public Color color { get { return core.color; } set { core.color = value; } }

        /// <summary>Holds the wrapped object (e.g. a GoWrapper around a particle or Spine GameObject); nothing is drawn.</summary>
        public void SetNativeObject(DisplayObject obj) { m_native = obj; }
    }

    public class GGroup : GObject
    {
    }

    /// <summary>A frame animation from the art: a play with a finite count ends after a short time with onPlayEnd.</summary>
    public class GMovieClip : GObject
    {
        internal const float PlaySeconds = 0.5f;

        private bool m_playing = true;
        private int m_times;
        private int m_run;

        public int frame;
        public EventListener onPlayEnd { get { return Listener("onPlayEnd"); } }

        public bool playing
        {
            get { return m_playing; }
            set
            {
                m_playing = value;
                Schedule();
            }
        }

        /// <summary>times 0 loops; otherwise the clip stops and raises onPlayEnd after its plays.</summary>
        public void SetPlaySettings(int start, int end, int times, int endAt)
        {
            frame = start;
            m_times = times;
            Schedule();
        }

        private void Schedule()
        {
            int run = ++m_run;
            if (!m_playing || m_times <= 0)
            {
                return;
            }
            float left = m_times * PlaySeconds;
            FguiLoop.Add(dt =>
            {
                if (run != m_run)
                {
                    return true;
                }
                left -= dt;
                if (left > 0)
                {
                    return false;
                }
                m_times = 0;
                m_playing = false;
                m_run++;
                onPlayEnd.Call();
                return true;
            });
        }
    }
}

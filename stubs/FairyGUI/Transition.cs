// Stand-in for FairyGUI's Transition (editor-made animation: plays for a short time, then completes with its callback); own code written from the game's calls.
namespace FairyGUI
{
    public delegate void PlayCompleteCallback();

    public class Transition
    {
        /// <summary>Seconds one play of a transition takes in the stand-in (the art that gives the real length is absent).</summary>
        internal const float PlaySeconds = 0.3f;

        public string name;
        private readonly GComponent m_owner;
        private float m_timeScale = 1f;
        private bool m_playing;
        private bool m_paused;
        private int m_run;
        private PlayCompleteCallback m_onComplete;

        internal Transition(string name, GComponent owner)
        {
            this.name = name;
            m_owner = owner;
        }

        public bool playing { get { return m_playing; } }
        public float timeScale { get { return m_timeScale; } set { m_timeScale = value; } }

        public void Play() { Play(1, 0, null); }
        public void Play(PlayCompleteCallback onComplete) { Play(1, 0, onComplete); }

        /// <summary>
        /// times &lt;= 0 (e.g. -1) loops until Stop. A play that still runs completes first, with its callback. The
        /// owner's children that the art binds to it are shown or hidden at once.
        /// </summary>
        public void Play(int times = 1, float delay = 0, PlayCompleteCallback onComplete = null)
        {
            PlayCompleteCallback running = m_playing ? m_onComplete : null;
            Stop();
            if (running != null)
            {
                running();
            }
            foreach (var child in m_owner.core.children)
            {
                bool shown;
                if (child.core.view != null && child.core.view.transitions != null && child.core.view.transitions.TryGetValue(name, out shown))
                {
                    child.visible = shown;
                }
            }
            m_playing = true;
            m_paused = false;
            m_onComplete = onComplete;
            int run = ++m_run;
            float left = delay + (times > 0 ? times * PlaySeconds : float.PositiveInfinity);
            FguiLoop.Add(dt =>
            {
                if (run != m_run)
                {
                    return true;
                }
                if (m_paused)
                {
                    return false;
                }
                left -= dt * m_timeScale;
                if (left > 0)
                {
                    return false;
                }
                m_playing = false;
                m_run++;
                if (onComplete != null)
                {
                    onComplete();
                }
                return true;
            });
        }

        /// <summary>Ends the play at once without its callback.</summary>
        public void Stop()
        {
            m_run++;
            m_playing = false;
            m_paused = false;
        }

        public void SetPaused(bool paused) { m_paused = paused; }

        public void SetAutoPlay(bool value, int times, float delay)
        {
            if (value)
            {
                Play(times, delay, null);
            }
            else
            {
                Stop();
            }
        }
    }
}

// Stand-in for UnityEngine.Behaviour (enabled flag with OnEnable/OnDisable); own code written from the game's calls.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public Behaviour()
        {
        }

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                Lifecycle.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !m_Destroyed && (object)m_GameObject != null && m_GameObject.activeInHierarchy; }
        }
    }
}

// Stand-in for FairyGUI's Controller (pages and selected index with onChanged); own code written from the game's calls.
using System.Collections.Generic;

namespace FairyGUI
{
    /// <summary>
    /// Pages of a component. A controller invented for blank art starts with two pages named "0" and "1"
    /// and grows when the code selects a higher index.
    /// </summary>
    public class Controller : EventDispatcher
    {
        public string name;
        private readonly GComponent m_parent;
        private readonly List<string> m_pages = new List<string>();
        private int m_selectedIndex;
        private int m_previousIndex = -1;
        private EventListener m_onChanged;

        internal Controller(string name, GComponent parent)
        {
            this.name = name;
            m_parent = parent;
            m_pages.Add("0");
            m_pages.Add("1");
        }

        public GComponent parent { get { return m_parent; } }
        public EventListener onChanged { get { return m_onChanged ?? (m_onChanged = new EventListener(this, "onChanged")); } }
        public int pageCount { get { return m_pages.Count; } }
        public int previsousIndex { get { return m_previousIndex; } }
        public int previousIndex { get { return m_previousIndex; } }

        /// <summary>Setting it raises onChanged when the index changes.</summary>
        public int selectedIndex
        {
            get { return m_selectedIndex; }
            set
            {
                if (Select(value))
                {
                    onChanged.Call();
                }
            }
        }

        public string selectedPage
        {
            get { return m_selectedIndex >= 0 && m_selectedIndex < m_pages.Count ? m_pages[m_selectedIndex] : null; }
            set { selectedIndex = m_pages.IndexOf(value); }
        }

        /// <summary>Like setting selectedIndex, without onChanged.</summary>
        public void SetSelectedIndex(int value) { Select(value); }

        public void SetSelectedPage(string value)
        {
            int index = m_pages.IndexOf(value);
            if (index >= 0)
            {
                Select(index);
            }
        }

        public bool HasPage(string aName) { return m_pages.Contains(aName); }
        public string GetPageName(int index) { return m_pages[index]; }

        private bool Select(int value)
        {
            if (value < -1)
            {
                return false;
            }
            while (m_pages.Count <= value)
            {
                m_pages.Add(m_pages.Count.ToString());
            }
            if (value == m_selectedIndex)
            {
                return false;
            }
            m_previousIndex = m_selectedIndex;
            m_selectedIndex = value;
            return true;
        }
    }
}

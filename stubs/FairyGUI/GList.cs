// Stand-in for FairyGUI's GList (items made on numItems, item renderer, selection, onClickItem); own code written from the game's calls.
namespace FairyGUI
{
    public delegate void ListItemRenderer(int index, GObject item);

    /// <summary>
    /// Setting numItems makes or removes items (of the kind the absent art would give, see UIPackage)
    /// and calls itemRenderer once per index. Clicking an item selects it and raises onClickItem with the
    /// item as context.data (the list listens on each item's onClick, as FairyGUI does).
    /// </summary>
    public class GList : GComponent
    {
        public ListItemRenderer itemRenderer;
        public bool foldInvisibleItems;
        public string defaultItem;
        private int m_numItems;
        private bool m_virtual;
        private int m_columnCount;
        private readonly EventCallback1 m_itemClick;

        public GList()
        {
            m_itemClick = OnItemClick;
        }

        public EventListener onClickItem { get { return Listener("onClickItem"); } }
        public int columnCount { get { return m_columnCount; } set { m_columnCount = value; } }
        public bool isVirtual { get { return m_virtual; } }

        public void SetVirtual() { m_virtual = true; }
        public void ScrollToView(int index) { }
        /// <summary>Every item is a child here (nothing scrolls out of view), so an item's index is its child's.</summary>
        public int ItemIndexToChildIndex(int index) { return index < numItems ? index : -1; }
        public void ResizeToFit(int itemCount) { }

        public int numItems
        {
            get { return m_virtual ? m_numItems : core.children.Count; }
            set
            {
                m_numItems = value;
                while (core.children.Count > value)
                {
                    RemoveChildAt(core.children.Count - 1, true);
                }
                while (core.children.Count < value)
                {
                    AddChild(UIPackage.MakeListItem(this));
                }
                if (itemRenderer != null)
                {
                    for (int i = 0; i < value && i < core.children.Count; i++)
                    {
                        itemRenderer(i, core.children[i]);
                    }
                }
            }
        }

        public override GObject AddChildAt(GObject child, int index)
        {
            GObject added = base.AddChildAt(child, index);
            added.onClick.Add(m_itemClick);
            return added;
        }

        public override GObject RemoveChildAt(int index, bool dispose)
        {
            GObject child = base.RemoveChildAt(index, dispose);
            child.onClick.Remove(m_itemClick);
            return child;
        }

        public int selectedIndex
        {
            get
            {
                for (int i = 0; i < core.children.Count; i++)
                {
                    if (core.children[i].core.selected)
                    {
                        return i;
                    }
                }
                return -1;
            }
            set
            {
                for (int i = 0; i < core.children.Count; i++)
                {
                    core.children[i].core.selected = i == value;
                }
            }
        }

        public void ClearSelection() { selectedIndex = -1; }

        private void OnItemClick(EventContext context)
        {
            var item = context.sender as GObject;
            int index = item == null ? -1 : GetChildIndex(item);
            if (index < 0)
            {
                return;
            }
            selectedIndex = index;
            if (core.view != null && core.view.controller != null)
            {
                // the art's selection controller: the clicked item's index is its page
                parent.GetController(core.view.controller).selectedIndex = index;
            }
            var itemContext = new EventContext { data = core.children[index], inputEvent = context.inputEvent };
            Listener("onClickItem").Invoke(itemContext);
        }
    }
}

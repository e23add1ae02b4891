/*
 * Shows a chapter's entry screen with three difficulty buttons. InitData opens the screen on the
 * difficulty after the saved maximum, and each button runs DiffAnalyze again. DiffAnalyze picks
 * the chapter table row and sets the lock state, icon, texts and drop list. The selected row is
 * kept in the static m_chapterData, which the item renderer, the story panel and OnEnter all read,
 * so DiffAnalyze must run before any of them. Entering spends vitality and, only if that succeeds,
 * closes the panel and asks RoomManager to enter the chapter at the current difficulty.
 */
using CSV;
using FairyGUI;
using UnityEngine;
using IconMgr = IconManager;

public class ChapterUI : UIBase
{
    private Controller m_diffCtrl;
    private Controller m_lockCtrl;
    private Controller m_arrowCtrl;

    private GLoader m_icon;
    private GObject m_name;
    private GObject m_desc;
    private GObject m_enterBtn;
    private GObject m_descBtn;
    private GObject m_lockDesc;
    private GObject m_dropDesc;

    private GObject m_Vit;
    
    private GComponent m_descPanel;
    private GComponent m_itemDescPanel;
    private GList m_list;

    private GObject[] m_diffBtns;

    /// <summary>
    /// Selected difficulty, used both as the diff controller page and as the index into the
    /// chapter's row list.
    /// </summary>
    private int m_curDiff;
    /// <summary>
    /// Saved maximum from SaveManager; a difficulty d is locked when d - 1 is greater than it.
    /// </summary>
    private int m_maxDiff;
    private int m_chapter;

    /// <summary>
    /// Static, so the selected row and the entered flag belong to the class rather than to one
    /// panel instance.
    /// </summary>
    public static CSV.Chapter.line m_chapterData = null;
    public static bool m_isEnter=false;

    private const int max = 2;

    private RoomManager m_mgr { get { return GameUtils.GetModule<RoomManager>(); } }

    public override void OnGetComp()
    {
        base.OnGetComp();
        m_diffCtrl = mainComp.GetController("diffCtrl");
        m_lockCtrl = mainComp.GetController("lockCtrl");
        m_arrowCtrl = mainComp.GetController("arrowCtrl");
        m_icon = mainComp.GetChild("icon").asLoader;
        m_name = mainComp.GetChild("name");
        m_desc = mainComp.GetChild("desc");
        m_enterBtn = mainComp.GetChild("enterBtn");
        m_descBtn = mainComp.GetChild("descBtn");
        m_lockDesc = mainComp.GetChild("lockDesc");
        m_dropDesc = mainComp.GetChild("dropDesc");
        m_Vit = mainComp.GetChild("Vit");
        m_descPanel = mainComp.GetChild("descPanel").asCom;
        m_itemDescPanel = mainComp.GetChild("itemDescPanel").asCom;
        m_list = mainComp.GetChild("list").asList;
        // Buttons are looked up as btn0, btn1 and btn2, which match the difficulty indices
        // DiffAnalyze is called with.
        m_diffBtns = new GObject[3];
        for (int i = 0; i < m_diffBtns.Length; i++)
            m_diffBtns[i] = mainComp.GetChild($"btn{i}");
    }

    public override void Init()
    {
        base.Init();
        m_descPanel.visible = false;
        m_itemDescPanel.visible = false;
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_enterBtn.onClick.Add(OnEnter);
        m_descBtn.onClick.Add(OpenStoryDesc);
        m_list.scrollPane.onScroll.Add(ArrowControl);
        for (int i = 0; i < m_diffBtns.Length; i++)
        {
            // Copies the loop variable so each closure passes its own index; capturing i directly
            // would give every button 3.
            int index = i;
            m_diffBtns[i].onClick.Add(() => { DiffAnalyze(index); });
        }
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_enterBtn.onClick.Clear();
        m_descBtn.onClick.Clear();
        m_list.scrollPane.onScroll.Clear();
        for (int i = 0; i < m_diffBtns.Length; i++)
            m_diffBtns[i].onClick.Clear();
    }

    public void InitData(int _chapter)
    {
        m_chapter = _chapter;
        m_maxDiff = Singleton<SaveManager>.Instance.GetChapterMax(_chapter);
        // Opens one step past the saved maximum; DiffAnalyze clamps values above 2, so a maximum
        // of 2 gives 3, shown as difficulty 2.
        DiffAnalyze(m_maxDiff + 1);
    }

    private int diff;

    private void DiffAnalyze(int _diff)
    {
        diff = _diff;
        
        // Only the upper bound is clamped. Example: with m_maxDiff 0, _diff 2 gives m_curDiff 2
        // and isLock true since 1 > 0, while _diff 1 gives 0 > 0, so it stays unlocked.
        m_curDiff = _diff > 2 ? 2 : _diff;
        m_diffCtrl.selectedIndex = m_curDiff;
        bool isLock = m_curDiff - 1 > m_maxDiff;
        m_lockCtrl.SetSelectedIndex(isLock ? 1 : 0);
        // Locked difficulties use the lock image; otherwise the image name ends with the
        // difficulty number, e.g. Chapter_4_1.
        m_icon.url = $"FairyGUI/Chapter/Chapter_{m_chapter}_{(isLock ? "lock" : m_curDiff.ToString())}";
        if (isLock)
        {
            // The required difficulty label is coloured red via uiToColor, and which of the two
            // labels appears depends only on whether m_curDiff is 1.
            m_lockDesc.text = $"通关{((m_curDiff == 1) ? GameUtils.uiToColor("简单难度","#ff0000") : GameUtils.uiToColor("困难难度","#ff0000"))}解锁";
        }
        // The row is looked up by chapter, then difficulty; this also runs for locked
        // difficulties, so their cost, story and drops are still shown.
        m_chapterData = GenericDataHolder.MapDic[m_chapter][m_curDiff];
        m_Vit.text = "消耗精力:"+m_chapterData.Vitality;
        m_desc.text = m_chapterData.story;
        m_dropDesc.text = $"掉落数量:+{m_chapterData.dropAdd}%";
        m_list.itemRenderer = RenderItems;
        // Setting numItems after assigning the renderer makes the list render one cell per drop
        // id.
        m_list.numItems = m_chapterData.drop.Count;
        // Refreshes the arrow state here because the item count changed without a scroll event.
        ArrowControl();
    }

    private void RenderItems(int index, GObject obj)
    {
        var itemInfo = Items.getline(m_chapterData.drop[index]);
        var item = obj.asButton;
        item.icon = IconMgr.GetUrlByFairyAtals(itemInfo.atlas, itemInfo.icon);
        item.GetChild("iconqua").asLoader.url = IconMgr.GetQualityFrame((int)itemInfo.level);
        // Set replaces any earlier handler, so cells reused across difficulty switches don't pile
        // up callbacks.
        item.onClick.Set(() => { OpenItemDesc(itemInfo); });
    }

    private void OnEnter()
    {
        // Entry proceeds only when the vitality cost could be consumed; otherwise nothing changes
        // here.
        if (Singleton<Vitality>.Instance.InLevelConsume((int) m_chapterData.Vitality))
        {
            m_isEnter = true;
            Close(10);
            m_mgr.EnterChapter(m_chapter, m_curDiff);
        }
    }

    private void OpenStoryDesc()
    {
        var content = m_descPanel.GetChild("content");
        content.text = m_chapterData.story;
        var closeBtn = m_descPanel.GetChild("closeBtn");
        // The handler clears itself on click, so each opening leaves exactly one close handler
        // instead of accumulating them.
        closeBtn.onClick.Add(() =>
        {
            closeBtn.onClick.Clear();
            m_descPanel.visible = false;
        });
        m_descPanel.visible = true;
    }

    private void OpenItemDesc(CSV.Items.line _itemInfo)
    {
        GameUtils.ShowItemInfo(_itemInfo);
    }

    private void ArrowControl()
    {
        // Five or fewer children select state 3; otherwise the state is 0 at the left end, 2 in
        // between and 1 at the right end.
        if (m_list.numChildren <= 5)
        {
            m_arrowCtrl.SetSelectedIndex(3);
            return;
        }
        if (m_list.scrollPane.percX <= 0)
            m_arrowCtrl.SetSelectedIndex(0);
        else if (m_list.scrollPane.percX > 0 && m_list.scrollPane.percX < 1)
            m_arrowCtrl.SetSelectedIndex(2);
        else
            m_arrowCtrl.SetSelectedIndex(1);
    }
}

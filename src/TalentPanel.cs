/*
 * Shows the talent tree for the current weapon type as a list whose rows each hold five TalentItem
 * cells and a grade progress bar. Refresh loads the talent grid and grade data for CurWpnType from
 * the parent's WeaponManager, renders every row and selects the first valid cell it met.
 * m_lastSelect tracks the selected cell: cell callbacks unselect the previous cell and fill the
 * info panel, while the grade button clears the selection and shows grade data, with m_showPro
 * marking that mode. Grade upgrades and the TalentItemUnlock event re-render the list so cells
 * pick up new data.
 */
using System;
using UniRx;
using FairyGUI;

public class TalentPanel : UISubPanel
{
    GList m_list;
    Controller m_wpnTypeCtrl;
    Controller m_arrowCtrl;
    GObject m_gradeBtn;
    GLoader m_wpnTypeIcon;
    TalentInfo m_infoPanel;
    /// <summary>
    /// Static, so every instance and outside caller shares the transition of whichever panel was
    /// built last.
    /// </summary>
    public static Transition m_gradeeff;
    /// <summary>
    /// Row and column of the selected cell; (-1, -1) means none, as set by ShowGrade.
    /// </summary>
    UniRx.Tuple<int, int> m_lastSelect = new UniRx.Tuple<int, int>(-1, -1);

    TalentUI m_parent;
    int m_lastType;

    TalentItemData m_proData;
    /// <summary>
    /// Indexed [column, row]: column 0 to 4 within a list row, row equal to the list item index.
    /// </summary>
    TalentItemData[,] m_curTalent;
    bool m_first;
    /// <summary>
    /// True while the grade data is shown; no cell is selected then, so the next cell click skips
    /// unselecting.
    /// </summary>
    bool m_showPro;

    public TalentPanel() { }

    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);

        m_list = GetChild("list").asList;
        m_wpnTypeCtrl = GetController("wpnTypeCtrl");
        m_arrowCtrl = GetController("arrowCtrl");
        m_gradeBtn = GetChild("gradeBtn");
        m_gradeeff = GetTransition("gradeeff");

        m_wpnTypeIcon = GetChild("wpnType").asLoader;
        m_infoPanel = (TalentInfo)GetChild("talentInfo");
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();

        m_gradeBtn.onClick.Add(ShowGrade);
        m_list.scrollPane.onScroll.Add(ArrowControl);
        vp_GlobalEvent.Register("TalentItemUnlock", ListRefresh);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();

        m_gradeBtn.onClick.Clear();
        m_list.scrollPane.onScroll.Clear();
        vp_GlobalEvent.Unregister("TalentItemUnlock", ListRefresh);
    }

    public override void Init<T>(T _parent)
    {
        // base.Init receives null; the real parent is stored below by converting _parent to
        // TalentUI, which throws if it is another type.
        base.Init<UIBase>(null);

        // When the current weapon has spare talent points, a tip is shown and the grade effect
        // plays 10 times; otherwise the effect is stopped.
        if(Singleton<SaveManager>.Instance.GetTalentPoint(Singleton<SaveManager>.Instance.GetCurWpn())>0)
        {
            GameUtils.ShowTips("有额外的天赋点可使用");
            m_gradeeff.Play(10, 0, null);
        }
        else
        {
            m_gradeeff.Stop();
        }

        m_parent = (TalentUI)Convert.ChangeType(_parent, typeof(TalentUI));

        m_lastType = m_parent.CurWpnType;
        Refresh();
    }

    public override void Reset(object _obj = null)
    {
        // Points always refresh, but the tree is rebuilt only when the weapon type changed since
        // the last Init or Reset.
        m_infoPanel.RefreshPoint();

        if (m_lastType == m_parent.CurWpnType)
        {
            return;
        }

        Refresh();
        m_lastType = m_parent.CurWpnType;
    }

    public override void Refresh()
    {
        m_wpnTypeCtrl.SetSelectedPage(m_parent.CurWpnType.ToString());

        {
            m_curTalent = m_parent.Mgr.TalentArray[m_parent.CurWpnType];
            m_proData = m_parent.Mgr.TalentProData[m_parent.CurWpnType];

            // m_first is cleared before rendering so RenderItems records the first valid cell,
            // scanning rows top to bottom and columns left to right, into m_lastSelect for
            // DoFirstSelect.
            m_first = false;
            m_showPro = false;
            m_list.itemRenderer = RenderItems;
            m_list.numItems = m_parent.Mgr.maxY;
            m_list.ScrollToView(0);

            DoFirstSelect();
            m_infoPanel.RefreshSkill();
        }
    }

    /// <summary>
    /// Fills one list row: each of the five cells gets m_curTalent[i, index] and its (row, column)
    /// index, then the row's grade bar is drawn.
    /// </summary>
    private void RenderItems(int index, GObject obj)
    {
        for (int i = 0; i < 5; i++)
        {
            var data = m_curTalent[i, index];
            var item = (TalentItem)obj.asCom.GetChild(string.Format("item{0}", i));
            if(!m_first && data.Valid)
            {
                m_first = true;
                m_lastSelect = new UniRx.Tuple<int, int>(index, i);
            }
            item.SetData(m_parent.Mgr, data, new UniRx.Tuple<int, int>(index, i), m_proData, (s, type) =>
            {
                // A click on the cell already selected only clears grade mode; a click on another
                // cell unselects the previous one unless grade mode left none, records the new
                // index, and loads its data and button type into the info panel.
                if(m_lastSelect.Item1 == s.Item1 && m_lastSelect.Item2 == s.Item2)
                {
                    m_showPro = false;
                }
                else
                {
                    if (!m_showPro)
                    {
                        DoUnselect(m_lastSelect);
                    }
                    m_showPro = false;
                    m_lastSelect = s;
                    m_infoPanel.Refresh(item, m_proData);
                    m_infoPanel.RefreshBtn(type);
                }
            });
        }
        RenderGradeItem(index, obj);
    }

    private void DoUnselect(UniRx.Tuple<int, int> _index)
    {
        // Skips when nothing is selected, as after ShowGrade.
        if(m_lastSelect.Item1 < 0)
        {
            return;
        }
        GetChild(_index).UnSelect();
    }

    private void DoFirstSelect()
    {
        var child = GetChild(m_lastSelect);
        child.SelfSelect(type =>
        {
            m_infoPanel.Refresh(child, m_proData);
            m_infoPanel.RefreshBtn(type);
        }); ;
    }

    /// <summary>
    /// The bar shows the percentage of the way CurLevel has gone from this row's threshold to the
    /// next. With thresholds 10 and 20, CurLevel 15 gives (15-10)/(20-10)*100 = 50; 20 or more
    /// gives 100 and an ungreyed label; 10 or less gives 0. The label always shows the next
    /// threshold.
    /// </summary>
    private void RenderGradeItem(int index, GObject obj)
    {
        GProgressBar bar = obj.asProgress;
        int curMaxGrade = GameUtils.RowTranslateInverse(index);
        int nextMaxGrade = GameUtils.RowTranslateInverse(index+1);
        var grade = bar.GetChild("grade");

        double value = 0;
        if (m_proData.CurLevel > curMaxGrade && m_proData.CurLevel < nextMaxGrade)
        {
            int max = nextMaxGrade - curMaxGrade;
            int cur = m_proData.CurLevel - curMaxGrade;
            value = ((float)cur / (float)max)*100f;
            grade.grayed = true;
        }
        else if (m_proData.CurLevel >= nextMaxGrade)
        {
            value = 100;
            grade.grayed = false;
        }
        else
        {
            value = 0;
            grade.grayed = true;
        }
        bar.value = value;
        bar.Update(value);
        grade.text = nextMaxGrade.ToString();
    }

    /// <summary>
    /// Switches the info panel from a cell to the grade data: the selected cell is unselected and
    /// m_lastSelect set to none, the button shows PassiveMax or PassiveUpgrade by level, and the
    /// effect moves from the grade button to the info panel.
    /// </summary>
    private void ShowGrade()
    {
        m_showPro = true;
        DoUnselect(m_lastSelect);
        m_lastSelect = new UniRx.Tuple<int, int>(-1, -1);
        m_infoPanel.Refresh(m_proData, OnGradeUpgrade);
        if (m_proData.CurLevel >= m_proData.LevelData.Count)
        {
            m_infoPanel.RefreshBtn(TalentBtnType.PassiveMax);
        }
        else
        {
            m_infoPanel.RefreshBtn(TalentBtnType.PassiveUpgrade);
        }

        m_gradeeff.Stop();
        m_infoPanel.m_Gradeeff.Play(10, 0, null);
    }

    /// <summary>
    /// After the manager updates the grade data, all rows re-render so bars and cells show it; the
    /// selection is left as it is.
    /// </summary>
    public void OnGradeUpgrade()
    {
        m_parent.Mgr.UpdateTalentData(m_proData);
        m_list.itemRenderer = RenderItems;
        m_list.numItems = m_parent.Mgr.maxY;
    }

    /// <summary>
    /// Item1 is used as the list child index and Item2 picks the child named item0 to item4.
    /// </summary>
    private TalentItem GetChild(UniRx.Tuple<int, int> _index)
    {
        var temp = m_list.GetChildAt(_index.Item1).asCom;
        return (TalentItem)temp.GetChild(string.Format("item{0}", _index.Item2));
    }

    private void ListRefresh()
    {
        m_list.itemRenderer = RenderItems;
        m_list.numItems = m_parent.Mgr.maxY;
    }

    /// <summary>
    /// Arrow page 0 at the top (percY 0 or less), 2 in between, 1 at the bottom (percY 1 or more).
    /// </summary>
    private void ArrowControl()
    {
        if(m_list.scrollPane.percY <= 0)
        {
            m_arrowCtrl.SetSelectedIndex(0);
        }
        else if(m_list.scrollPane.percY > 0 && m_list.scrollPane.percY < 1)
        {
            m_arrowCtrl.SetSelectedIndex(2);
        }
        else
        {
            m_arrowCtrl.SetSelectedIndex(1);
        }
    }
}

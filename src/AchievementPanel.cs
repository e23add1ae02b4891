/*
 * Shows the achievement list in an order where claimable entries come first, then locked ones,
 * then claimed ones. Init loads the save, records some guide unlocks and guide achievements, then
 * Refresh builds that order into m_TotalLine and binds the list. Init then counts state-2 entries
 * into flagNum. RenderListItem fills each row and rebuilds that row's reward sub-list through
 * Listitem, which reads the m_commodityBag field RenderListItem has just set. GetAward marks an
 * entry claimed and lowers flagNum, hiding the flags once it reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;

public class AchievementPanel : UISubPanel
{
    private AchievementSave m_Save;
    private GList m_list;
    private Controller m_arrowCtrl;
    /// <summary>
    /// Nothing here clears these four lists, and each ReFreshitem call appends to them.
    /// </summary>
    public List<CSV.Achievement.line> m_noline = new List<CSV.Achievement.line>();
    public List<CSV.Achievement.line> m_canline = new List<CSV.Achievement.line>();
    public List<CSV.Achievement.line> m_ystline = new List<CSV.Achievement.line>();
    public List<CSV.Achievement.line> m_TotalLine = new List<CSV.Achievement.line>();
    /// <summary>
    /// A shared cursor that both ReFreshitem and RenderListItem overwrite as they walk entries.
    /// </summary>
    private CSV.Achievement.line m_info;
    /// <summary>
    /// Holds the bag of the row being rendered, so that Listitem can read it while RenderListItem
    /// assigns the row's numItems.
    /// </summary>
    private CommodityBag m_commodityBag;
    /// <summary>
    /// Counts entries in state 2 (claimable). Init increments it and GetAward decrements it.
    /// </summary>
    private int flagNum;

    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);

        m_list = GetChild("list").asList;
        m_arrowCtrl = GetController("arrow");
    }

    public override void Init<T>(T _parent)
    {
        base.Init(_parent);
        m_Save = AchievementSave.Loads();//引导成就解锁放这

        // When the guide step pool has no entry for this step, the matching unlock is recorded in
        // the guide save.
        if (GameUtils.GetModule<GuideManager>().StepsPool.ContainsKey(10013) == false)
        {
            GameUtils.GetModule<GuideManager>().m_save.SetUnlock(GuideSpace.GuideSave.Unlock.spirit_0_1);
        }

        if (GameUtils.GetModule<GuideManager>().StepsPool.ContainsKey(10080) == false)
        {
            GameUtils.GetModule<GuideManager>().m_save.SetUnlock(GuideSpace.GuideSave.Unlock.talent_0_1);
        }

        Singleton<AchievementSys>.Instance.GuideAchieve(AchievementSys.GuideTyp.SpriteLock);
        Singleton<AchievementSys>.Instance.GuideAchieve(AchievementSys.GuideTyp.TalentLock);
        Singleton<AchievementSys>.Instance.GuideAchieve(AchievementSys.GuideTyp.Hard2_1);
        Singleton<AchievementSys>.Instance.GuideAchieve(AchievementSys.GuideTyp.TowerLock);

        Refresh();

        // This runs after Refresh. Each entry in state 2 adds one to flagNum and makes the
        // achievement flag on StrengthenUI visible.
        foreach (var item in m_Save.AchieveState)
        {
            if (item.Value == 2)
            {
                flagNum++;
                GameUtils.UiMgr.GetUI<StrengthenUI>().m_achieveflag.visible = true;
            }
        }
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();

        m_list.scrollPane.onScroll.Add(ArrowControl);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();

        // Clear removes every onScroll handler, not only ArrowControl.
        m_list.scrollPane.onScroll.Clear();
    }


    public void Refresh()
    {
        ReFreshitem();
        // The renderer is assigned before numItems, because assigning numItems makes FairyGUI
        // render the rows.
        m_list.itemRenderer = RenderListItem;
        // The row count comes from the CSV table, not from m_TotalLine.Count.
        m_list.numItems = CSV.Achievement.Instance().num();
    }

    public void RenderListItem(int index, GObject obj)
    {
        // For an index inside m_TotalLine this picks m_TotalLine[index]. Past the end, m_info
        // keeps whatever value it last held.
        for (int i = 0; i < m_TotalLine.Count; i++)
        {
            if (index == i)
            {
                m_info = m_TotalLine[i];
                break;
            }
        }
        // m_comBag is kept per row for the click closure, while m_commodityBag is overwritten by
        // every row that renders.
        CommodityBag m_comBag = CommodityBag.CreateCommodity((int)m_info.CommoditysID, AssetType.RMB);
        m_commodityBag = m_comBag;
        GLabel item = obj.asLabel;
        GObject desc = item.GetChild("libao").asTextField;
        Controller m_ctrl = item.GetController("Ctrl");
        Controller RecomCtrl = item.GetController("RecomCtrl");
        RecomCtrl.SetSelectedIndex((int)m_info.recommend);
        GList listitem = item.GetChild("list").asList;
        int id = (int)m_info.id;
        listitem.itemRenderer = Listitem;
        // Setting numItems runs Listitem once per commodity item, reading m_commodityBag.
        listitem.numItems = m_commodityBag.commodityItems.Count;
        desc.text = CSV.scenario.getline((int)m_info.scenarioID).content;
        // Maps state 1, 2 and 3 to controller pages 0, 1 and 2. Any other state leaves the page
        // unchanged.
        switch (m_Save.GetState((int)m_info.id))
        {
            case 1:
                m_ctrl.SetSelectedIndex(0);
                break;
            case 2:
                m_ctrl.SetSelectedIndex(1);
                break;
            case 3:
                m_ctrl.SetSelectedIndex(2);
                break;
            default:
                break;
        }
        // The closure captures this row's id, bag and controller, so the click claims the entry
        // the row was rendered for.
        item.GetChild("prizebtn").asButton.onClick.Add(() =>
        {
            GetAward(id, m_comBag, m_ctrl);
        });

    }

    /// <summary>
    /// Shows the reward, saves state 3 (claimed) and moves the row to page 2. Entry id 0 also
    /// closes StrengthenUI and RewardPanel straight away.
    /// </summary>
    public void GetAward(int id, CommodityBag commodityBag, Controller ctrl)
    {
        GameUtils.ShowRewardPanel(commodityBag);
        m_Save.SetState(id, 3);
        ctrl.SetSelectedIndex(2);
        flagNum--;
        if (flagNum <= 0)
        {
            GameUtils.BattleUi.m_strengthenflag.visible = false;
            GameUtils.UiMgr.GetUI<StrengthenUI>().m_achieveflag.visible = false;
        }
        if (id == 0)
        {
            GameUtils.UiMgr.CloseUI<StrengthenUI>();
            GameUtils.UiMgr.CloseUI<RewardPanel>();
        }
    }

    public void Listitem(int index, GObject obj)
    {

        GLabel items = obj.asLabel;
        // Index into the bag that RenderListItem set for the current row.
        CommodityItemBag info = m_commodityBag.commodityItems[index];
        int num = info.idBag.Count;
        if (info.idBag.Count == 1)
        {
            num = info.Num;
        }
        else
        {
            num = info.idBag.Count;
        }

        GameUtils.SetItemRahmen(items, info, true,true);
    }

    private void ReFreshitem()
    {
        int count = CSV.Achievement.Instance().num();
        for (int i = 0; i < count; i++)
        {
            // Each CSV row is looked up by its id column, and the resulting entry is sorted by its
            // saved state. Entries with any other state go into none of the lists.
            m_info = CSV.Achievement.getline(CSV.Achievement.Instance().get(i, "id"));
            switch (m_Save.GetState((int)m_info.id))
            {
                case 1:
                    m_noline.Add(m_info);
                    break;
                case 2:
                    m_canline.Add(m_info);
                    break;
                case 3:
                    m_ystline.Add(m_info);
                    break;
                default:
                    break;
            }
        }
        // Appending in the order can, no, yst sets the display order. For example, states 1, 2, 3,
        // 2 for ids A, B, C, D give the order B, D, A, C.
        m_TotalLine.AddRange(m_canline);
        m_TotalLine.AddRange(m_noline);
        m_TotalLine.AddRange(m_ystline);
    }

    private void ArrowControl()
    {
        // At the top (percY 0 or less) the controller shows page 0. Strictly between top and
        // bottom it shows page 2, and at the bottom (1 or more) it shows page 1.
        if (m_list.scrollPane.percY <= 0)
        {
            m_arrowCtrl.SetSelectedIndex(0);
        }
        else if (m_list.scrollPane.percY > 0 && m_list.scrollPane.percY < 1)
        {
            m_arrowCtrl.SetSelectedIndex(2);
        }
        else
        {
            m_arrowCtrl.SetSelectedIndex(1);
        }
    }
}

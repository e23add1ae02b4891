/*
 * Shows a three-row list of stage-clear rewards, three slots per row, and lets the player claim
 * each slot once. ConstructFromXML loads the GuideSave unlock flags and looks up the list and
 * controllers. Init then binds RenderListItem and sets the list to three items, which renders each
 * row. A slot's state depends on two things: the UnlockList flags, and whether a save key named
 * after the slot's reward ID exists. flagNum is shared between rendering and claiming: each
 * claimable slot raises it and a notify ID, and GetReward lowers the count and unregisters the
 * notify once a claim succeeds.
 */
using FairyGUI;
using UnityEngine;
using GuideSpace;

public class LevelAwardPanel : UISubPanel
{
    /// <summary>
    /// Unlock flags loaded in ConstructFromXML; every slot decision in RenderListItem reads
    /// UnlockList from this object.
    /// </summary>
    public GuideSave m_level;
    /// <summary>
    /// Holds the commodity built by the latest GetReward call and is overwritten on each claim
    /// attempt.
    /// </summary>
    public CommodityBag m_commodity;
    private Controller m_arrowCtrl;
    private GList m_list;
    private GButton m_explain;
    private Controller m_expCtrl;
    /// <summary>
    /// Number of slots rendered as claimable. RenderListItem raises it and GetReward lowers it, and
    /// the red-dot flags are hidden when it falls to zero or below.
    /// </summary>
    private int flagNum;
    /// <summary>
    /// Tracks whether the explain view is open, so ShowExp knows which expCtrl index to select
    /// next.
    /// </summary>
    bool show;
    public LevelAwardPanel() : base()
    { }
    /// <summary>
    /// Loads the unlock save and resolves the named children and controllers. Init and
    /// RegisterAllMessages use these fields without null checks, so this must run first.
    /// </summary>
    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);
        m_level = GuideSave.Loads();
        m_arrowCtrl = GetController("arrow");
        m_list = GetChild("list").asList;
        m_explain = GetChild("explainBtn").asButton;
        m_expCtrl = GetController("expCtrl");
    }
    /// <summary>
    /// Passes null rather than _parent to the base Init, builds the list, then starts with the
    /// explain view treated as closed.
    /// </summary>
    public override void Init<T>(T _parent)
    {
        base.Init<UIBase>(null);
        Refreshdata();
        show = false;
    }

    /// <summary>
    /// flagNum is zeroed before numItems is set because setting numItems drives RenderListItem, and
    /// each claimable slot adds one again. The count then matches the claimable slots in that pass.
    /// </summary>
    private void Refreshdata()
    {
        flagNum = 0;
        m_list.itemRenderer = RenderListItem;
        m_list.numItems =3;
    }

    /// <summary>
    /// Fills one row. Index 0 uses unlock values 1 to 3, index 1 uses 4 to 6, and any other index
    /// uses 7 to 9. The loop walks that range once, and each iteration configures exactly one of
    /// the three slot components, item1, item2 or item3.
    /// </summary>
    private void RenderListItem(int index, GObject obj)
    {
        GLabel item = obj.asLabel;
        GComponent child1 = item.GetChild("item1").asCom;
        GComponent child2 = item.GetChild("item2").asCom;
        GComponent child3 = item.GetChild("item3").asCom;

        // c1 to c3 hold the slot's claim state: 3 means claimed, 2 claimable, 1 shown with a
        // clear-first tip, and 0 locked with explaintext filled in. GetReward also moves a slot to
        // 3 after a successful claim.
        Controller ctrl1 = child1.GetController("c1");
        Controller ctrl2 = child2.GetController("c2");
        Controller ctrl3 = child3.GetController("c3");
        // The difficulty controllers get a fixed index per slot position (0, 1, 3 in row 0; 2, 4,
        // 6 in row 1; 5, 7, 8 in row 2) whatever the unlock state.
        Controller difficulty1 = child1.GetController("difficulty1");
        Controller difficulty2 = child2.GetController("difficulty2");
        Controller difficulty3 = child3.GetController("difficulty3");
        if (index == 0)
        {
            item.GetChild("Name").text = string.Format("{0}", "森林魔域");
            // UnlockList is indexed by the GuideSave.Unlock value converted from i, so row 0 reads
            // flags 1, 2 and 3.
            for (int i = 1; i <= 3; i++)
            {
                // The slot's own flag picks the branch. The unlocked branch shows claimed,
                // claimable, or locked by a second flag; the other branch shows a tip or the
                // explain text.
                if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i)])
                {
                    if (i == 1)
                    {
                        difficulty1.SetSelectedIndex(0);
                        // The claim record is a SaveGame key equal to the reward ID as text,
                        // written by GetReward after a successful claim. Its presence always wins
                        // and shows state 3.
                        if (BayatGames.SaveGamePro.SaveGame.Exists("920001"))
                        {
                            ctrl1.SetSelectedIndex(3);
                        }
                        else
                        {
                            ctrl1.SetSelectedIndex(2);
                            // Every render of a claimable slot increments the counter, which is
                            // reset before each full refresh, and replaces the click handler.
                            flagNum++;
                            // Raises notify 911 for this claimable slot; GetReward unregisters the
                            // same ID once the claim succeeds.
                            Singleton<NotifyMgr>.Instance.Notify(911, true);
                            child1.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                // The lambda captures ctrl1, so a successful claim switches this
                                // slot to state 3 at once without a re-render.
                                GetReward(920001, ctrl1, 911);
                            });
                        }
                    }
                    // Slot 2 is claimable only when unlock 1 is also set. For example, with Unlock
                    // 2 set, no 920002 key and Unlock 1 set, it shows state 2, adds 1 to flagNum,
                    // raises notify 912 and binds GetReward(920002, ctrl2, 912). With Unlock 1
                    // clear it shows state 0 and the explain text.
                    if (i == 2)
                    {
                        difficulty2.SetSelectedIndex(1);
                        if (BayatGames.SaveGamePro.SaveGame.Exists("920002"))
                        {
                            ctrl2.SetSelectedIndex(3);
                        }
                        else if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 1)])
                        {
                            ctrl2.SetSelectedIndex(2);
                            flagNum++;
                            Singleton<NotifyMgr>.Instance.Notify(912, true);
                            child2.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                GetReward(920002, ctrl2, 912);
                            });
                        }
                        else
                        {
                            ctrl2.SetSelectedIndex(0);
                            child2.GetChild("explaintext").text = string.Format("{0}", "通关森林魔域简单副本解锁奖励");
                        }
                    }
                    // Slot 3 uses reward 920005 and notify 913. Its unlocked-but-unclaimed case
                    // also needs unlock value 4 (i + 1) to become claimable.
                    if (i == 3)
                    {
                        difficulty3.SetSelectedIndex(3);
                        if (BayatGames.SaveGamePro.SaveGame.Exists("920005"))
                        {
                            ctrl3.SetSelectedIndex(3);
                        }
                        else if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i + 1)])
                        {
                            ctrl3.SetSelectedIndex(2);
                            flagNum++;
                            Singleton<NotifyMgr>.Instance.Notify(913, true);
                            child3.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                GetReward(920005, ctrl3, 913);
                            });
                        }
                        else
                        {
                            ctrl3.SetSelectedIndex(0);
                            child3.GetChild("explaintext").text = string.Format("{0}", "通关邪恶古堡简单副本解锁奖励");
                        }
                    }
                }
                else
                {
                    // Slots whose own flag is clear get a click that only shows a tip. Slot 1 has
                    // no further gate, so here it always lands in state 1.
                    if (i == 1)
                    {
                        difficulty1.SetSelectedIndex(0);
                        ctrl1.SetSelectedIndex(1);
                        child1.GetChild("strengthenbtn").onClick.Set(() =>
                        {
                            GameUtils.ShowTips("通关后领取");
                        });
                    }
                    if (i == 2)
                    {
                        difficulty2.SetSelectedIndex(1);
                        // Slot 2 shows the tip state when unlock 1 is set; otherwise it shows
                        // state 0 with explaintext.
                        if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 1)])
                        {
                            ctrl2.SetSelectedIndex(1);
                            child2.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                GameUtils.ShowTips("通关后领取");
                            });
                        }
                        else
                        {
                            ctrl2.SetSelectedIndex(0);
                            child2.GetChild("explaintext").text = string.Format("{0}", "通关森林魔域简单副本解锁奖励");
                        }
                    }
                    if (i == 3)
                    {
                        difficulty3.SetSelectedIndex(3);
                        // Both unlock 4 and unlock 2 must be set for the tip state; if either is
                        // clear the slot falls back to state 0 and its explain text.
                        if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i + 1)] &&m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i-1)])
                        {
                            ctrl3.SetSelectedIndex(1);
                            child3.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                GameUtils.ShowTips("通关后领取");
                            });
                        }
                        else
                        {
                            ctrl3.SetSelectedIndex(0);
                            child3.GetChild("explaintext").text = string.Format("{0}", "通关邪恶古堡简单副本解锁奖励");
                        }
                    }
                }
            }
        }
        else if (index == 1)
        {
            // Row 1 covers unlock values 4 to 6, with rewards 920003, 920004 and 920008 and
            // notifies 914 to 916.
            item.GetChild("Name").text = string.Format("{0}", "邪恶古堡");
            for(int i = 4;i <= 6;i++)
            {
                if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i)])
                {
                    // Slot 4 becomes claimable only when unlock 2 (i - 2) is set as well;
                    // otherwise it shows state 0 with explaintext.
                    if (i == 4)
                    {
                        difficulty1.SetSelectedIndex(2);
                        if (BayatGames.SaveGamePro.SaveGame.Exists("920003"))
                        {
                            ctrl1.SetSelectedIndex(3);
                        }
                        else if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 2)])
                        {
                            ctrl1.SetSelectedIndex(2);
                            flagNum++;
                            Singleton<NotifyMgr>.Instance.Notify(914, true);
                            child1.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                GetReward(920003, ctrl1, 914);
                            });
                        }
                        else
                        {
                            ctrl1.SetSelectedIndex(0);
                            child1.GetChild("explaintext").text = string.Format("{0}", "通关森林魔域困难副本解锁奖励");
                        }
                    }
                    // In the unlocked branch, slot 5 is claimable only when unlock 3 (i - 2) is
                    // also set.
                    if (i == 5)
                    {
                        difficulty2.SetSelectedIndex(4);
                        if (BayatGames.SaveGamePro.SaveGame.Exists("920004"))
                        {
                            ctrl2.SetSelectedIndex(3);
                        }
                        else if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 2)])
                        {
                            ctrl2.SetSelectedIndex(2);
                            flagNum++;
                            Singleton<NotifyMgr>.Instance.Notify(915, true);
                            child2.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                GetReward(920004, ctrl2, 915);
                            });
                        }
                        else
                        {
                            ctrl2.SetSelectedIndex(0);
                            child2.GetChild("explaintext").text = string.Format("{0}", "通关森林魔域地狱副本解锁奖励");
                        }
                    }
                    // Slot 6 is gated on unlock 7 (i + 1), a flag from the last row's range.
                    if (i == 6)
                    {
                        difficulty3.SetSelectedIndex(6);
                        if (BayatGames.SaveGamePro.SaveGame.Exists("920008"))
                        {
                            ctrl3.SetSelectedIndex(3);
                        }
                        else if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i + 1)])
                        {
                            ctrl3.SetSelectedIndex(2);
                            flagNum++;
                            Singleton<NotifyMgr>.Instance.Notify(916, true);
                            child3.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                GetReward(920008, ctrl3, 916);
                            });
                        }
                        else
                        {
                            ctrl3.SetSelectedIndex(0);
                            child3.GetChild("explaintext").text = string.Format("{0}", "通关远古神殿简单副本解锁奖励");
                        }
                    }
                }
                else
                {
                    // In the not-unlocked branch each slot of this row needs two flags for state
                    // 1. Slot 4 needs 2 and 1, slot 5 needs 3 and 4, and slot 6 needs 7 and 5;
                    // otherwise the slot shows state 0.
                    if (i == 4)
                    {
                        difficulty1.SetSelectedIndex(2);
                        if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 2)] && m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 3)])
                        {
                            ctrl1.SetSelectedIndex(1);
                            child1.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                GameUtils.ShowTips("通关后领取");
                            });
                        }
                        else
                        {
                            ctrl1.SetSelectedIndex(0);
                            child1.GetChild("explaintext").text = string.Format("{0}", "通关森林魔域困难副本解锁奖励");
                        }
                    }
                    if (i == 5)
                    {
                        difficulty2.SetSelectedIndex(4);
                        if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 2)] && m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 1)])
                        {
                            ctrl2.SetSelectedIndex(1);
                            child2.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                GameUtils.ShowTips("通关后领取");
                            });
                        }
                        else
                        {
                            ctrl2.SetSelectedIndex(0);
                            child2.GetChild("explaintext").text = string.Format("{0}", "通关森林魔域地狱副本解锁奖励");
                        }
                    }
                    if (i == 6)
                    {
                        difficulty3.SetSelectedIndex(6);
                        if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i + 1)] && m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 1)])
                        {
                            ctrl3.SetSelectedIndex(1);
                            child3.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                GameUtils.ShowTips("通关后领取");
                            });
                        }
                        else
                        {
                            ctrl3.SetSelectedIndex(0);
                            child3.GetChild("explaintext").text = string.Format("{0}", "通关远古神殿简单副本解锁奖励");
                        }
                    }
                }
            }
        }
        else
        {
            // Handles every index other than 0 and 1; with numItems fixed at 3 that is index 2. It
            // covers unlock values 7 to 9, with rewards 920006, 920007 and 920009 and notifies 917
            // to 919.
            item.GetChild("Name").text = string.Format("{0}", "远古神殿");
            for(int i = 7;i <= 9;i++)
            {
                if(m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i)])
                {
                    // Slot 7 becomes claimable only when unlock 5 (i - 2) is also set.
                    if (i == 7)
                    {
                        difficulty1.SetSelectedIndex(5);
                        if (BayatGames.SaveGamePro.SaveGame.Exists("920006"))
                        {
                            ctrl1.SetSelectedIndex(3);
                        }
                        else if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 2)])
                        {
                            ctrl1.SetSelectedIndex(2);
                            flagNum++;
                            Singleton<NotifyMgr>.Instance.Notify(917, true);
                            child1.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                GetReward(920006, ctrl1, 917);
                            });
                        }
                        else
                        {
                            ctrl1.SetSelectedIndex(0);
                            child1.GetChild("explaintext").text = string.Format("{0}", "通关邪恶古堡困难副本解锁奖励");
                        }
                    }
                    // Slot 8 becomes claimable only when unlock 6 (i - 2) is also set.
                    if (i == 8)
                    {
                        difficulty2.SetSelectedIndex(7);
                        if (BayatGames.SaveGamePro.SaveGame.Exists("920007"))
                        {
                            ctrl2.SetSelectedIndex(3);
                        }
                        else if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 2)])
                        {
                            ctrl2.SetSelectedIndex(2);
                            flagNum++;
                            Singleton<NotifyMgr>.Instance.Notify(918, true);
                            child2.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                GetReward(920007, ctrl2, 918);
                            });
                        }
                        else
                        {
                            ctrl2.SetSelectedIndex(0);
                            child2.GetChild("explaintext").text = string.Format("{0}", "通关邪恶古堡地狱副本解锁奖励");
                        }
                    }
                    // Slot 9 becomes claimable only when unlock 8 (i - 1) is also set.
                    if (i == 9)
                    {
                        difficulty3.SetSelectedIndex(8);
                        if (BayatGames.SaveGamePro.SaveGame.Exists("920009"))
                        {
                            ctrl3.SetSelectedIndex(3);
                        }
                        else if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 1)])
                        {
                            ctrl3.SetSelectedIndex(2);
                            flagNum++;
                            Singleton<NotifyMgr>.Instance.Notify(919, true);
                            child3.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                GetReward(920009, ctrl3, 919);
                            });
                        }
                        else
                        {
                            ctrl3.SetSelectedIndex(0);
                            child3.GetChild("explaintext").text = string.Format("{0}", "通关远古神殿困难副本解锁奖励");
                        }
                    }
                }
                else
                {
                    // Tip-state gates in this row: slot 7 needs unlocks 5 and 3, slot 8 needs 6
                    // and 7, and slot 9 needs 8 and 6.
                    if (i == 7)
                    {
                        difficulty1.SetSelectedIndex(5);
                        if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 2)] && m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 4)])
                        {
                            ctrl1.SetSelectedIndex(1);
                            child1.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                GameUtils.ShowTips("通关后领取");
                            });
                        }
                        else
                        {
                            ctrl1.SetSelectedIndex(0);
                            child1.GetChild("explaintext").text = string.Format("{0}", "通关邪恶古堡困难副本解锁奖励");
                        }
                    }
                    if (i == 8)
                    {
                        difficulty2.SetSelectedIndex(7);
                        if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 2)] && m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 1)])
                        {
                            ctrl2.SetSelectedIndex(1);
                            child2.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                GameUtils.ShowTips("通关后领取");
                            });
                        }
                        else
                        {
                            ctrl2.SetSelectedIndex(0);
                            child2.GetChild("explaintext").text = string.Format("{0}", "通关邪恶古堡地狱副本解锁奖励");
                        }
                    }
                    if (i == 9)
                    {
                        difficulty3.SetSelectedIndex(8);
                        if (m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 1)] && m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i - 3)])
                        {
                            ctrl3.SetSelectedIndex(1);
                            child3.GetChild("strengthenbtn").onClick.Set(() =>
                            {
                                GameUtils.ShowTips("通关后领取");
                            });
                        }
                        else
                        {
                            ctrl3.SetSelectedIndex(0);
                            child3.GetChild("explaintext").text = string.Format("{0}", "通关远古神殿困难副本解锁奖励");
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Claims one reward. ID is both the commodity ID and the save key, Ctrl is the slot controller
    /// to switch, and index is the notify ID raised when the slot was rendered claimable.
    /// </summary>
    private void GetReward(int ID, Controller Ctrl ,int index)
    {
        // Builds the commodity as an RMB asset and asks whether it can be acquired. Only
        // CommodityIsAcquire.May grants it; any other result shows a failure tip and leaves the
        // state, save and counter unchanged.
        m_commodity = CommodityBag.CreateCommodity(ID, AssetType.RMB);
        CommodityIsAcquire bag = m_commodity.IsAcquire();
        if (bag == CommodityIsAcquire.May)
        {
            GameUtils.ShowRewardPanel(m_commodity);
            GameUtils.ShowTips("领取成功");
            Ctrl.SetSelectedIndex(3);
            // Writing the key makes later renders take the Exists branch and show state 3, so the
            // slot is no longer offered as claimable.
            BayatGames.SaveGamePro.SaveGame.Save<bool>(string.Format("{0}", ID), true);
            // Decrementing here keeps flagNum in step with the slots still showing state 2.
            flagNum--;
            // Both red-dot flags are hidden only once no claimable reward remains; a count at or
            // below zero also hides them.
            if (flagNum <= 0)
            {
                GameUtils.BattleUi.m_strengthenflag.visible = false;
                GameUtils.UiMgr.GetUI<StrengthenUI>().m_levelAwardflag.visible = false;
            }
            // Unregisters the notify ID this slot raised while it was rendered claimable.
            Singleton<NotifyMgr>.Instance.UnRegist(index);
        }
        else GameUtils.ShowTips("背包已满！！！");
    }
    /// <summary>
    /// Hooks scrolling to the arrow indicator and the explain button to ShowExp.
    /// UnregisterAllMessages clears both event lists, removing every listener on them.
    /// </summary>
    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_list.scrollPane.onScroll.Add(ArrowControl);
        m_explain.onClick.Add(ShowExp);
    }
    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_list.scrollPane.onScroll.Clear();
        m_explain.onClick.Clear();
    }
    /// <summary>
    /// Toggles expCtrl: when show is false it selects 1 and sets show to true, and the next click
    /// selects 0.
    /// </summary>
    private void ShowExp()
    {
        m_expCtrl.SetSelectedIndex(show ? 0 : 1);
        show = !show;
    }
    /// <summary>
    /// Maps vertical scroll percent to the arrow controller: at the top (percY &lt;= 0) index 0,
    /// strictly between the ends index 2, and at the bottom (percY &gt;= 1) index 1.
    /// </summary>
    private void ArrowControl()
    {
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

/*
 * Level-gift screen with four rows, for levels 5, 10, 15 and 20. Each row shows that gift's items,
 * a claim button and a text label that is hidden once the level is reached. OnGetComp resolves the
 * rows by position and loads the GradebagSave instance. Init hides buttons for unreached levels,
 * marks saved claims, fills each row from the LevelAwardData bags and counts the claimable gifts.
 * A successful claim is saved and lowers that count; at zero, the shared activity markers on
 * ActBaseUI and the battle UI are hidden.
 */
using FairyGUI;
using ActivitySpace;

public class GradebagUI : UIBase
{
    private ActivityManager m_mgr;
    private LevelAwardData m_Data;
    private GradebagSave m_Save;
    /// <summary>
    /// Hero level, read once in Init; both the visibility rules and Count use it.
    /// </summary>
    private int m_Level;
    /// <summary>
    /// Gifts reached but not yet claimed; set by Count and lowered by each successful claim.
    /// </summary>
    private int m_count;
    private CommodityBag m_fivecommodity;                                                                         //5级奖励物品列表
    private GList m_fivelist;
    private CommodityBag m_tencommodity;                                                                         //10级奖励物品列表
    private GList m_tenlist;
    private CommodityBag m_fifteencommodity;                                                                         //15级奖励物品列表
    private GList m_fifteenlist;
    private CommodityBag m_twentycommodity;                                                                         //20级奖励物品列表
    private GList m_twentylist;
    /// <summary>
    /// Claim buttons; hidden for unreached levels and disabled once claimed.
    /// </summary>
    private GButton m_five;
    private GButton m_ten;
    private GButton m_fifteen;
    private GButton m_twenty;
    private GList m_list;
    /// <summary>
    /// Per-row text fields: the L fields are the gift titles and the R fields are the "jinxing"
    /// labels hidden once a level is reached.
    /// </summary>
    private GObject m_Lfive;
    private GObject m_Rfive;
    private GObject m_Lten;
    private GObject m_Rten;
    private GObject m_Lfifteen;
    private GObject m_Rfifteen;
    private GObject m_Ltwenty;
    private GObject m_Rtwenty;
    private Activitys activitys = Activitys.LevelAward;
    public GradebagUI()
    {

    }

    public override void OnGetComp()
    {
        bool isPoped = false;                                                       //不进入栈
        bool isTween = false;                                                       //播放动画
        float loadtime = EffectsMgr.ins.UILoadingTime;                              //loading时间
        SetParameters(true, isPoped, isTween, false, false, false, true, loadtime, UiBgType.Big, string.Empty);
        base.OnGetComp();
        // Loaded here, before Init, because Init reads the claim flags.
        m_Save = GradebagSave.Loads();

        m_list = mainComp.GetChild("lists").asList;
        // Rows are taken by position: child 0 is the level 5 gift through child 3 for level 20, so
        // the list must hold at least four children in that order.
        m_fivelist =m_list.GetChildAt(0).asCom.GetChild("list").asList;
        m_tenlist = m_list.GetChildAt(1).asCom.GetChild("list").asList;
        m_fifteenlist=m_list.GetChildAt(2).asCom.GetChild("list").asList;
        m_twentylist=m_list.GetChildAt(3).asCom.GetChild("list").asList;
        
        // m_Lfive is reused for all four title labels, so afterwards it refers to the fourth row's
        // label.
        m_Lfive = m_list.GetChildAt(0).asCom.GetChild("libao").asTextField;
        m_Lfive.text = "5级礼包";
        m_Lfive = m_list.GetChildAt(1).asCom.GetChild("libao").asTextField;
        m_Lfive.text = "10级礼包";
        m_Lfive = m_list.GetChildAt(2).asCom.GetChild("libao").asTextField;
        m_Lfive.text = "15级礼包";
        m_Lfive = m_list.GetChildAt(3).asCom.GetChild("libao").asTextField;
        m_Lfive.text = "20级礼包";

        m_Rfive = m_list.GetChildAt(0).asCom.GetChild("jinxing").asTextField;
        m_Rten = m_list.GetChildAt(1).asCom.GetChild("jinxing").asTextField;
        m_Rfifteen = m_list.GetChildAt(2).asCom.GetChild("jinxing").asTextField;
        m_Rtwenty = m_list.GetChildAt(3).asCom.GetChild("jinxing").asTextField;

        m_five = m_list.GetChildAt(0).asCom.GetChild("prizebtn").asButton;
        m_ten = m_list.GetChildAt(1).asCom.GetChild("prizebtn").asButton;
        m_fifteen = m_list.GetChildAt(2).asCom.GetChild("prizebtn").asButton;
        m_twenty = m_list.GetChildAt(3).asCom.GetChild("prizebtn").asButton;
    }

    public override void Init()
    {
        base.Init();
        m_Level = (GameUtils.Hero.m_AttrStrategy.m_AttrBuilder.m_RoleAttr as PlayerAttr).m_Level;
        // Each reached threshold hides its row's label, and the first unreached threshold hides
        // its own claim button and all higher ones. For example, level 12 hides the labels for 5
        // and 10 and the buttons for 15 and 20.
        if (m_Level >= 5)
        {
            m_Rfive.visible = false;
            if (m_Level >= 10)
            {
                m_Rten.visible = false;
                if (m_Level >= 15)
                {
                    m_Rfifteen.visible = false;
                    if (m_Level >= 20)
                    {
                        m_Rtwenty.visible = false;
                    }
                    else
                    {
                        m_twenty.visible = false;
                    }
                }
                else
                {
                    m_fifteen.visible = false;
                    m_twenty.visible = false;
                }
            }
            else
            {
                m_ten.visible = false;
                m_fifteen.visible = false;
                m_twenty.visible = false;
            }
        }
        else
        {
            m_five.visible = false;
            m_ten.visible = false;
            m_fifteen.visible = false;
            m_twenty.visible = false;
        }
        m_mgr = GameUtils.GetModule<ActivityManager>();
        ActivityDataBase data = m_mgr.GetActivityData(activitys);
        if (data != null)
        {
            m_Data = data as LevelAwardData;
        }
        // Saved claims are applied after the level rules. A claimed row shows the claimed icon,
        // disables its button and hides its label even if it was already hidden.
        if (m_Save.isFive)
        {
            m_five.icon = "ui://GradebagUI/已领取";
            m_five.enabled = false;
            m_Rfive.visible = false;
        }
        if (m_Save.isTen)
        {
            m_ten.icon = "ui://GradebagUI/已领取";
            m_ten.enabled = false;
            m_Rten.visible = false;
        }
        if (m_Save.isFifteen)
        {
            m_fifteen.icon = "ui://GradebagUI/已领取";
            m_fifteen.enabled = false;
            m_Rfifteen.visible = false;
        }
        if (m_Save.isTwenty)
        {
            m_twenty.icon = "ui://GradebagUI/已领取";
            m_twenty.enabled = false;
            m_Rtwenty.visible = false;
        }
        // The getters create the bags on first read, so these calls also build them.
        FiveShow(m_Data.m_fivecommodity);
        TenShow(m_Data.m_tencommodity);
        FifteenShow(m_Data.m_fifteencommodity);
        TwentyShow(m_Data.m_twentycommodity);
        // Must run after the level and the claim flags are known, since the count depends on both.
        Count();
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_five.onClick.Add(Five);
        m_ten.onClick.Add(Ten);
        m_fifteen.onClick.Add(Fifteen);
        m_twenty.onClick.Add(Twenty);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        // Clear removes every listener on these buttons, not only the ones added in
        // RegisterAllMessages.
        m_five.onClick.Clear();
        m_ten.onClick.Clear();
        m_fifteen.onClick.Clear();
        m_twenty.onClick.Clear();

    }
    //5级按键响应
    private void Five()
    {
        // Only May proceeds; any other IsAcquire result leaves the button and the save untouched
        // and shows no message.
        CommodityIsAcquire commodityIsAcquire = m_Data.m_fivecommodity.IsAcquire();                       //查验钻石能否购买物品
        if (commodityIsAcquire == CommodityIsAcquire.May)
        {
            GameUtils.ShowRewardPanel(m_Data.m_fivecommodity);
            m_five.icon = "ui://GradebagUI/已领取";
            m_five.enabled = false;
            // m_five.enabled was set to false on the line above, so GradebagSave.Five receives
            // false, sets isFive and saves.
            m_Save.Five(m_five.enabled);
            // Each claim lowers the claimable count. At zero, the activity markers on ActBaseUI
            // and the battle UI are hidden, since no reached gift remains unclaimed.
            m_count--;
            if (m_count <= 0)
            {
                ActBaseUI.m_gradeflag.visible = false;
                GameUtils.BattleUi.m_activityflag.visible = false;
            }
        }
    }
    //10级按键响应
    private void Ten()
    {
        // Same flow as Five, for the level 10 gift.
        CommodityIsAcquire commodityIsAcquire = m_Data.m_tencommodity.IsAcquire();                       //查验钻石能否购买物品
        if (commodityIsAcquire == CommodityIsAcquire.May)
        {
            GameUtils.ShowRewardPanel(m_Data.m_tencommodity);
            m_ten.icon = "ui://GradebagUI/已领取";
            m_ten.enabled = false;
            m_Save.Ten(m_ten.enabled);
            m_count--;
            if (m_count <= 0)
            {
                ActBaseUI.m_gradeflag.visible = false;
                GameUtils.BattleUi.m_activityflag.visible = false;
            }
        }
    }
    //15级按键响应
    private void Fifteen()
    {
        // Same flow as Five, for the level 15 gift.
        CommodityIsAcquire commodityIsAcquire = m_Data.m_fifteencommodity.IsAcquire();                       //查验钻石能否购买物品
        if (commodityIsAcquire == CommodityIsAcquire.May)
        {
            GameUtils.ShowRewardPanel(m_Data.m_fifteencommodity);
            m_fifteen.icon = "ui://GradebagUI/已领取";
            m_fifteen.enabled = false;
            m_Save.Fifteen(m_fifteen.enabled);
            m_count--;
            if (m_count <= 0)
            {
                ActBaseUI.m_gradeflag.visible = false;
                GameUtils.BattleUi.m_activityflag.visible = false;
            }
        }
    }
    //20级按键响应
    private void Twenty()
    {
        // Same flow as Five, for the level 20 gift.
        CommodityIsAcquire commodityIsAcquire = m_Data.m_twentycommodity.IsAcquire();                       //查验钻石能否购买物品
        if (commodityIsAcquire == CommodityIsAcquire.May)
        {
            GameUtils.ShowRewardPanel(m_Data.m_twentycommodity);
            m_twenty.icon = "ui://GradebagUI/已领取";
            m_twenty.enabled = false;
            m_Save.Twenty(m_twenty.enabled);
            m_count--;
            if (m_count <= 0)
            {
                ActBaseUI.m_gradeflag.visible = false;
                GameUtils.BattleUi.m_activityflag.visible = false;
            }
        }
    }
    //5级列表获取
    public void FiveShow(CommodityBag _rewards)
    {
        // The bag is stored before numItems is set, because setting numItems makes the GList call
        // itemRenderer for each item, and the renderer reads this field.
        m_fivecommodity = _rewards;
        m_fivelist.itemRenderer = FiveRenderListCommodity;
        m_fivelist.numItems = m_fivecommodity.commodityItems.Count;
    }
    //5级产生
    private void FiveRenderListCommodity(int index, FairyGUI.GObject obj)
    {
        // The index comes from the list and stays below the item count set in FiveShow.
        GLabel labItem = obj as GLabel;
        CommodityItemBag item = m_fivecommodity.commodityItems[index];
        GameUtils.SetItemRahmen(labItem, item, true, true);
    }
    //10级列表获取
    public void TenShow(CommodityBag _rewards)
    {
        m_tencommodity = _rewards;
        m_tenlist.itemRenderer = TenRenderListCommodity;
        m_tenlist.numItems = m_tencommodity.commodityItems.Count;
    }
    //10级产生
    private void TenRenderListCommodity(int index, FairyGUI.GObject obj)
    {
        GLabel labItem = obj as GLabel;
        CommodityItemBag item = m_tencommodity.commodityItems[index];
        // count becomes Num for a single-id item and the id count otherwise. For example, one id
        // with Num 5 gives 5, and three ids give 3.
        int count = item.idBag.Count;
        if (item.idBag.Count == 1)
        {
            count = item.Num;
        }
        else
        {
            count = item.idBag.Count;
        }
        GameUtils.SetItemRahmen(labItem, item, true, true);
    }
    //15级列表获取
    public void FifteenShow(CommodityBag _rewards)
    {
        // Same order as FiveShow: field first, then renderer, then numItems.
        m_fifteencommodity = _rewards;
        m_fifteenlist.itemRenderer = FifteenRenderListCommodity;
        m_fifteenlist.numItems = m_fifteencommodity.commodityItems.Count;
    }
    //15级产生
    private void FifteenRenderListCommodity(int index, FairyGUI.GObject obj)
    {
        GLabel labItem = obj as GLabel;
        CommodityItemBag item = m_fifteencommodity.commodityItems[index];
        int count = item.idBag.Count;
        if (item.idBag.Count == 1)
        {
            count = item.Num;
        }
        else
        {
            count = item.idBag.Count;
        }
        GameUtils.SetItemRahmen(labItem, item, true, true);
    }
    //20级列表获取
    public void TwentyShow(CommodityBag _rewards)
    {
        m_twentycommodity = _rewards;
        m_twentylist.itemRenderer = TwentyRenderListCommodity;
        m_twentylist.numItems = m_twentycommodity.commodityItems.Count;
    }
    //20级产生
    private void TwentyRenderListCommodity(int index, FairyGUI.GObject obj)
    {
        GLabel labItem = obj as GLabel;
        CommodityItemBag item = m_twentycommodity.commodityItems[index];
        int count = item.idBag.Count;
        if (item.idBag.Count == 1)
        {
            count = item.Num;
        }
       else
        {
            count = item.idBag.Count;
        }
        GameUtils.SetItemRahmen(labItem, item, true, true);
    }
    private void Count()
    {
        // Recomputed from zero, so repeated Init calls do not add up.
        m_count = 0;
        // A gift counts only when it is reached and not yet claimed. For example, level 16 with
        // the level 5 gift claimed gives 2, for the 10 and 15 gifts.
        if (!m_Save.isFive&&m_Level>=5)
        {
            m_count++;
        }
        if (!m_Save.isTen&&m_Level>=10)
        {
            m_count++;
        }
        if (!m_Save.isFifteen &&m_Level>=15)
        {
            m_count++;
        }
        if (!m_Save.isTwenty &&m_Level>=20)
        {
            m_count++;
        }
    }
}

/*
 * Fudai shop screen with three diamond-priced bags. Each bag has a buy button that opens a
 * confirmation controller and a background button that toggles a description panel. OnGetComp must
 * run before Init and RegisterAllMessages, since both use the child objects it resolves. Init
 * fetches the Fudai activity entry and shows the diamond balance. Each confirm handler asks the
 * bag's IsAcquire whether the purchase can go ahead, then offers the shop, charges and shows
 * rewards, or warns that the bag is full. After a purchase, the bag on the shared FudaiData is
 * replaced with a newly created one.
 */
using FairyGUI;
using ActivitySpace;

public class FudaiUI : UIBase
{
    private ActivityManager m_mgr;
    private FudaiData m_Data;
    /// <summary>
    /// These are copies taken in Init; the purchase handlers read and replace the bags on m_Data
    /// instead, so these fields are not refreshed after a purchase.
    /// </summary>
    private CommodityBag m_materialcommodityBag;                                                             //物品
    private CommodityBag m_equipcommodityBag;                                                               //装备
    private CommodityBag m_spiritcommodityBag;                                                              //灵兽

    private GObject m_materialbtn;                                                                        //材料购买按钮
    private GObject m_materialbgbtn;                                                                      //材料背景按钮
    private GObject m_equipbtn;                                                                           //装备购买按钮
    private GObject m_equipbgbtn;                                                                         //装备背景按钮
    private GObject m_spiritbtn;                                                                          //灵兽购买按钮
    private GObject m_spiritbgbtn;                                                                        //灵兽背景按钮
    private GObject m_diamond;                                                                            //钻石
    private Controller c1;                                                                                 //开关物品说明界面
    private Controller c2;                                                                                 //开关装备说明界面
    private Controller c3;                                                                                 //开关灵兽说明界面
    /// <summary>
    /// Any description button sets this to index 1 and the close button sets it to 0; c1, c2 and c3
    /// likewise use 1 for their panel open and 0 for closed.
    /// </summary>
    private Controller all;                                                                                //标题:说明格式关闭
    /// <summary>
    /// Confirmation controllers: index 1 shows the confirm dialog, index 0 hides it.
    /// </summary>
    private Controller materialshow;                                                                       //材料确认界面  
    private Controller equipshow;                                                                          //装备确认界面
    private Controller spiritshow;                                                                         //灵兽确认界面
    private GComponent m_message1;                                                                         //物品信息界面 
    private GComponent m_message2;                                                                         //装备信息界面
    private GComponent m_message3;                                                                         //灵兽信息界面
    private FudaiSave m_Save;
    private GObject m_materialyesbtn;                                                                      //材料确认购买按钮
    private GObject m_materialnobtn;                                                                       //材料取消购买按钮
    private GObject m_equipyesbtn;                                                                         //装备确认购买按钮
    private GObject m_equipnobtn;                                                                          //装备取消购买按钮
    private GObject m_spirityesbtn;                                                                        //灵兽确认购买按钮
    private GObject m_spiritnobtn;                                                                         //灵兽取消购买按钮
    private GObject m_allbtn;                                                                              //标题：关闭说明界面

    /// <summary>
    /// Key used in Init to look up this screen's entry in ActivityManager.
    /// </summary>
    private Activitys acticitys = Activitys.Fudai;                                                           //活动类型

    public FudaiUI()
    {

    }
    //获取组件
    public override void OnGetComp()
    {
        SetParameters(true, false, false, false, false, false, false, EffectsMgr.ins.UILoadingTime, UiBgType.Big, string.Empty);
        base.OnGetComp();
        // Children are looked up by name in the FairyGUI package; a missing name makes GetChild
        // return null, and the cast on that result throws.
        m_materialbtn = mainComp.GetChild("materialbtn").asButton;
        m_materialbgbtn = mainComp.GetChild("materialbgbtn").asButton;
        m_equipbtn = mainComp.GetChild("equipbtn").asButton;
        m_equipbgbtn = mainComp.GetChild("equipbgbtn").asButton;
        m_spiritbtn = mainComp.GetChild("spiritbtn").asButton;
        m_spiritbgbtn = mainComp.GetChild("spiritbgbtn").asButton;
        // The diamond label is a text field kept in a GObject field; only its text is set later.
        m_diamond = mainComp.GetChild("diamond").asTextField;
        c1 = mainComp.GetController("c1");
        c2 = mainComp.GetController("c2");
        c3 = mainComp.GetController("c3"); 
        all = mainComp.GetController("all");
        materialshow = mainComp.GetController("materialshow");
        equipshow= mainComp.GetController("equipshow");
        spiritshow= mainComp.GetController("spiritshow");
        m_message1 = mainComp.GetChild("message1").asCom;
        m_message2 = mainComp.GetChild("message2").asCom;
        m_message3 = mainComp.GetChild("message3").asCom;
        m_materialyesbtn = mainComp.GetChild("materialyesbtn").asButton;
        m_materialnobtn = mainComp.GetChild("materialnobtn").asButton;
        m_equipyesbtn = mainComp.GetChild("equipyesbtn").asButton;
        m_equipnobtn = mainComp.GetChild("equipnobtn").asButton;
        m_spirityesbtn = mainComp.GetChild("spirityesbtn").asButton;
        m_spiritnobtn = mainComp.GetChild("spiritnobtn").asButton;
        m_allbtn = mainComp.GetChild("allbtn").asButton;
    }
    //初始化
    public override void Init()
    {
        base.Init();
        // Looked up on every Init, so the bag copies reflect whatever the activity data holds at
        // that moment.
        m_mgr = GameUtils.GetModule<ActivityManager>();

        ActivityDataBase data = m_mgr.GetActivityData(acticitys);
        // If no Fudai entry exists, m_Data and the bag copies keep their previous values, which
        // are null on the first Init.
        if (data != null)
        {
            m_Data = data as FudaiData;                                                                     //获取活动数据
            m_materialcommodityBag = m_Data.m_materialcommodityBag;
            m_equipcommodityBag = m_Data.m_equipcommodityBag;
            m_spiritcommodityBag = m_Data.m_spiritcommodityBag;
        }
        // Needs m_diamond from OnGetComp; the same refresh follows each successful purchase.
        m_diamond.text = string.Format("{0}",GameUtils.GetCurrency(AssetType.DIAMOND));
    }
    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_materialbtn.onClick.Add(OnMaterial);
        m_materialbgbtn.onClick.Add(OnMaterialbg);
        m_equipbtn.onClick.Add(OnEquip);
        m_equipbgbtn.onClick.Add(OnEquipbg);
        m_spiritbtn.onClick.Add(OnSpirit);
        m_spiritbgbtn.onClick.Add(OnSpiritbg);
        m_materialyesbtn.onClick.Add(Onmaterialyes);
        m_materialnobtn.onClick.Add(Onmaterialno);
        m_equipyesbtn.onClick.Add(Onequipyes);
        m_equipnobtn.onClick.Add(Onequipbgno);
        m_spirityesbtn.onClick.Add(Onspirityes);
        m_spiritnobtn.onClick.Add(Onspiritno);
        m_allbtn.onClick.Add(Onall);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        // Clear removes every listener on these buttons, not only the handlers added in
        // RegisterAllMessages.
        m_materialbtn.onClick.Clear();
        m_materialbgbtn.onClick.Clear();
        m_equipbtn.onClick.Clear();
        m_equipbgbtn.onClick.Clear();
        m_spiritbtn.onClick.Clear();
        m_spiritbgbtn.onClick.Clear();
        m_materialyesbtn.onClick.Clear();
        m_materialnobtn.onClick.Clear();
        m_equipyesbtn.onClick.Clear();
        m_equipnobtn.onClick.Clear();
        m_spirityesbtn.onClick.Clear();
        m_spiritnobtn.onClick.Clear();
        m_allbtn.onClick.Clear();
    }
    //材料购买按键响应
    private void OnMaterial()
    {
        // Only opens the confirm dialog; nothing is checked or charged until the yes button is
        // pressed.
        materialshow.SetSelectedIndex(1);
    }
    //材料确认购买按键响应
    private void Onmaterialyes()
    {
        // Three outcomes are handled. CostItem means the tip says diamonds are short, May lets the
        // purchase go ahead, and any other value is treated by the tip as a full bag.
        CommodityIsAcquire commodityIsAcquire = m_Data.m_materialcommodityBag.IsAcquire();                 //查验钻石能否购买物品
        if (commodityIsAcquire == CommodityIsAcquire.CostItem)
        {
            GameUtils.ShowTips("钻石不够啦！！！");
            // Closes the confirm dialog before asking whether to go to the shop.
            materialshow.SetSelectedIndex(0);
            GameUtils.ShowConfirmBox(string.Format("钻石不够啦，是否前往获得"), (bool succ) =>
            {
                if (succ)
                {
                    // Only a confirmed box opens ShopUI as a sub panel with argument 6; cancelling
                    // leaves this screen as it is.
                    GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 6);
                    materialshow.SetSelectedIndex(0);
                }
            }, "确定", "取消");
        }
        else if (commodityIsAcquire == CommodityIsAcquire.May)
        {
            // expendNum is negated and cast to int so that SetCurrency subtracts the cost; for
            // example, a cost of 60 passes -60.
            GameUtils.SetCurrency(AssetType.DIAMOND, (int)-m_Data.m_materialcommodityBag.expendNum);          //扣除钻石
            m_diamond.text = string.Format("{0}", GameUtils.GetCurrency(AssetType.DIAMOND));
            // The reward panel gets the bag just bought, so this call must come before the
            // replacement on the next line.
            GameUtils.ShowRewardPanel(m_Data.m_materialcommodityBag);
            // Replacing the bag on the shared FudaiData means the next purchase, here or after a
            // later Init, uses a freshly created bag with diamonds as the cost type.
            m_Data.m_materialcommodityBag = CommodityBag.CreateCommodity(900310, AssetType.DIAMOND);
            materialshow.SetSelectedIndex(0);
            // Reads the id and cost type from the bag created two lines above. The product string
            // is "Commoditys" followed by that id, and the quantity is 1.
            AndroidPlatformGateway.OnPurchase($"Commoditys{StringTool.toString(m_Data.m_materialcommodityBag.id)}", 1, m_Data.m_materialcommodityBag.expendTyep);
        }
        else
        {
            // In this branch the confirm dialog stays open, because its controller is not reset.
            GameUtils.ShowTips("背包装满了！！！");
        }       
    }
    //材料取消购买按键响应
    private void Onmaterialno()
    {
        materialshow.SetSelectedIndex(0);
    }
    //材料说明按键响应
    private void OnMaterialbg()
    {
        // Every description button raises the shared title controller, even when the click closes
        // its own panel.
        all.SetSelectedIndex(1);
        m_materialbgbtn.icon = "ui://FudaiUI/底图选中";
        m_equipbgbtn.icon= "ui://FudaiUI/底";
        m_spiritbgbtn.icon= "ui://FudaiUI/底";
        // Toggle. Opening this panel closes the other two controllers and hides their message
        // components, so only one description shows. Pressing again closes only this one and
        // leaves the highlighted icon in place.
        if (c1.selectedIndex == 0)
        {
            c1.selectedIndex = 1;
            c2.selectedIndex = 0;
            c3.selectedIndex = 0;
            m_message1.visible = true;
            m_message2.visible = false;
            m_message3.visible = false;
        }
        else
        {
            c1.selectedIndex = 0;
            m_message1.visible = false;
        }
    }
    //装备购买按键响应
    private void OnEquip()
    {
        equipshow.SetSelectedIndex(1);
    }
    //装备确认购买按键响应
    private void Onequipyes()
    {
        // Same three-way check as Onmaterialyes. The dialog is closed before the shop box appears,
        // and the shop callback leaves it closed.
        CommodityIsAcquire commodityIsAcquire = m_Data.m_equipcommodityBag.IsAcquire();                  //查验钻石能否购买物品
        if (commodityIsAcquire == CommodityIsAcquire.CostItem)
        {
            GameUtils.ShowTips("钻石不够啦！！！");
            equipshow.SetSelectedIndex(0);
            GameUtils.ShowConfirmBox(string.Format("钻石不够啦，是否前往获得"), (bool succ) =>
            {
                if (succ)
                {
                    GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 6);
                }
            }, "确定", "取消");
        }
        else if (commodityIsAcquire == CommodityIsAcquire.May)
        {
            var list = CommodityRandoms.Calculate(231020);
            GameUtils.SetCurrency(AssetType.DIAMOND, (int)-m_Data.m_equipcommodityBag.expendNum);          //扣除钻石
            m_diamond.text = string.Format("{0}", GameUtils.GetCurrency(AssetType.DIAMOND));
            // The reward display comes before the replacement, as in the material flow.
            GameUtils.ShowRewardPanel(m_Data.m_equipcommodityBag);
            m_Data.m_equipcommodityBag = CommodityBag.CreateCommodity(900320, AssetType.DIAMOND);
            equipshow.SetSelectedIndex(0);
            AndroidPlatformGateway.OnPurchase($"Commoditys{StringTool.toString(m_Data.m_equipcommodityBag.id)}", 1, m_Data.m_equipcommodityBag.expendTyep);
        }
        else
        {
            GameUtils.ShowTips("背包装满了！！！");
        }
    }
    //装备取消购买按键响应
    private void Onequipbgno()
    {
        equipshow.SetSelectedIndex(0);
    }
    //装备说明按键响应
    private void OnEquipbg()
    {
        all.SetSelectedIndex(1);
        m_materialbgbtn.icon = "ui://FudaiUI/底";
        m_equipbgbtn.icon = "ui://FudaiUI/底图选中";
        m_spiritbgbtn.icon = "ui://FudaiUI/底";
        // Same toggle as OnMaterialbg, using c2 and message2.
        if (c2.selectedIndex == 0)
        {
            c1.selectedIndex = 0;
            c2.selectedIndex = 1;
            c3.selectedIndex = 0;
            m_message1.visible = false;
            m_message2.visible = true;
            m_message3.visible = false;
        }
        else
        {
            c2.selectedIndex = 0;
            m_message2.visible = false;
        }
    }
    //灵兽购买按键响应
    private void OnSpirit()
    {
        spiritshow.SetSelectedIndex(1);
    }
    //灵兽确认购买按键响应
    private void Onspirityes()
    {
        // Mirrors Onequipyes for the third bag, including leaving spiritshow closed after the shop
        // box.
        CommodityIsAcquire commodityIsAcquire = m_Data.m_spiritcommodityBag.IsAcquire();                 //查验钻石能否购买物品
        if (commodityIsAcquire == CommodityIsAcquire.CostItem)
        {
            GameUtils.ShowTips("钻石不够啦！！！");
            spiritshow.SetSelectedIndex(0);
            GameUtils.ShowConfirmBox(string.Format("钻石不够啦，是否前往获得"), (bool succ) =>
            {
                if (succ)
                {
                    GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 6);
                }
            }, "确定", "取消");
        }
        else if (commodityIsAcquire == CommodityIsAcquire.May)
        {

            GameUtils.SetCurrency(AssetType.DIAMOND, (int)-m_Data.m_spiritcommodityBag.expendNum);          //扣除钻石
            m_diamond.text = string.Format("{0}", GameUtils.GetCurrency(AssetType.DIAMOND));
            GameUtils.ShowRewardPanel(m_Data.m_spiritcommodityBag);
            // Replaced only after the reward panel has been shown with the bought bag.
            m_Data.m_spiritcommodityBag = CommodityBag.CreateCommodity(900330, AssetType.DIAMOND);
            spiritshow.SetSelectedIndex(0);
            AndroidPlatformGateway.OnPurchase($"Commoditys{StringTool.toString(m_Data.m_spiritcommodityBag.id)}", 1, m_Data.m_spiritcommodityBag.expendTyep);
        }
        else
        {
            GameUtils.ShowTips("背包装满了！！！");
        }
    }
    //灵兽取消购买按键响应
    private void Onspiritno()
    {
        spiritshow.SetSelectedIndex(0);
    }
    //灵兽说明按键响应
    private void OnSpiritbg()
    {
        all.SetSelectedIndex(1);
        m_materialbgbtn.icon = "ui://FudaiUI/底";
        m_equipbgbtn.icon = "ui://FudaiUI/底";
        m_spiritbgbtn.icon = "ui://FudaiUI/底图选中";
        // Same toggle as OnMaterialbg, with c3 and message3 as the panel being opened or closed.
        if (c3.selectedIndex == 0)
        {
            c1.selectedIndex = 0;
            c2.selectedIndex = 0;
            c3.selectedIndex = 1;
            m_message1.visible = false;
            m_message2.visible = false;
            m_message3.visible = true;
        }
        else
        {
            c3.selectedIndex = 0;
            m_message3.visible = false;
        }
    }
    //关闭说明界面
    private void Onall()
    {
        // Resets the title controller and all three description controllers to 0. The message
        // components' visible flags and the background icons are left as they are.
        all.SetSelectedIndex(0);
        c1.SetSelectedIndex(0);
        c2.SetSelectedIndex(0);
        c3.SetSelectedIndex(0);
    }
}

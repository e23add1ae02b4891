/*
 * A FairyGUI sub-panel with two modes. In the first it shows one ArmorData with buttons to equip,
 * unequip, lock, resolve or pick a ring slot. In the second it shows a GambleData offer that
 * forges a new armor piece. ConstructFromXML caches the children, RegisterAllMessages wires the
 * buttons, and one of the two Show overloads fills the view and sets the controllers that choose
 * which buttons appear. DoGamble charges the cost, gets armor from ArmorManager and reuses the
 * armor Show overload to present the result. Holding plus or minus runs a per-frame UniRx
 * subscription, kept in m_dispose, that steps the coupon count until release.
 */
using System;
using FairyGUI;
using BayatGames.SaveGamePro;
using UniRx;
using UnityEngine;

public class ArmorComp : UISubPanel {

    Controller m_btnCtrl;
    Controller m_showCtrl;
    GList m_armorAttrList;

    GLoader m_icon;

    GLoader m_bgIcon;
    GLoader m_TagIcon;

    GLoader m_quaIcon;

    GObject m_name;
    GObject m_lv;
    GObject m_quality;
    GObject m_gamName;
    GObject m_cost;

    GObject m_unequipBtn;
    GObject m_equipBtn;
    GObject m_lockBtn;
    GObject m_resolveBtn;
    GObject m_gambleBtn;

    GObject m_ringSelBtn;

    ArmorData m_armorData;
    GambleData m_gambleData;

    /// <summary>
    /// Slot that Equip and Unequip act on. The armor Show defaults it to the armor's ArmorType, and
    /// SetRingIndex can override it.
    /// </summary>
    int m_slot;
    /// <summary>
    /// Cost after the coupon discount. DoGamble compares it with the player's Money before
    /// charging.
    /// </summary>
    int m_gambleCost;

    Action m_closeCb;
    Action m_selectCb;

    Controller m_addCtrl;
    GButton m_minusBtn;
    GButton m_addBtn;
    GObject m_couponNum;
    GObject m_discount;
    /// <summary>
    /// Coupons currently applied. It stays within 0..m_maxCouponNum, and each coupon subtracts
    /// CouponDiscount from the cost.
    /// </summary>
    int m_curCouponNum = 0;
    int m_curDiscount = 0;
    int m_maxCouponNum = 0;

    /// <summary>
    /// Looked up on every access rather than cached in a field.
    /// </summary>
    private ArmorManager m_mgr { get { return GameUtils.GetModule<ArmorManager>(); } }

    /// <summary>
    /// Holds the hold-to-repeat subscriptions. It is created only when a paid gamble offer has
    /// coupons, cleared on touch release and disposed on unregister.
    /// </summary>
    CompositeDisposable m_dispose;

    /// <summary>
    /// Caches the named children and controllers. This must run before RegisterAllMessages or
    /// either Show, which all use these references.
    /// </summary>
    public override void ConstructFromXML (FairyGUI.Utils.XML cxml)
	{
		base.ConstructFromXML (cxml);

        m_btnCtrl = GetController("btnCtrl");
        m_showCtrl = GetController("showCtrl");

        m_icon = GetChild("icon").asLoader;
        m_bgIcon = GetChild("bgIcon").asLoader;
        m_quaIcon = GetChild("quaIcon").asLoader;
        m_TagIcon = GetChild("tag").asLoader;

        m_name = GetChild("name");
        m_lv = GetChild("lv");
        m_quality = GetChild("quality");
        m_gamName = GetChild("gamName");
        m_cost = GetChild("cost");

        m_armorAttrList = GetChild("attrList").asList;

        m_resolveBtn = GetChild("resolveBtn");
        m_equipBtn = GetChild("equipBtn");
        m_lockBtn = GetChild("lockBtn");
        m_unequipBtn = GetChild("unequipBtn");
        m_gambleBtn = GetChild("gambleBtn");

        m_ringSelBtn = GetChild("ringSelBtn");

        m_addCtrl = GetController("addCtrl");
        m_minusBtn = GetChild("minusBtn").asButton;
        m_addBtn = GetChild("addBtn").asButton;
        m_couponNum = GetChild("couponNum");
        m_discount = GetChild("discount");
	}

	/// <summary>
	/// Touch begin starts a repeating coupon step and touch end stops it, so plus and minus act as
	/// hold-to-repeat buttons rather than click buttons.
	/// </summary>
	public override void RegisterAllMessages ()
	{
        m_resolveBtn.onClick.Add(Resolve);
        m_equipBtn.onClick.Add(Equip);

        m_lockBtn.onClick.Add(LockEquip);
        m_unequipBtn.onClick.Add(Unequip);
        m_gambleBtn.onClick.Add(DoGamble);

        m_ringSelBtn.onClick.Add(SelectRing);

        m_minusBtn.onTouchBegin.Add(() => { OnPressed(false); });
        m_addBtn.onTouchBegin.Add(() => { OnPressed(true); });
        m_minusBtn.onTouchEnd.Add(OnReleased);
        m_addBtn.onTouchEnd.Add(OnReleased);
	}

	/// <summary>
	/// Removes every handler added in RegisterAllMessages and disposes any running repeat
	/// subscriptions.
	/// </summary>
	public override void UnregisterAllMessages ()
	{
        m_resolveBtn.onClick.Clear();
        m_equipBtn.onClick.Clear();
        m_lockBtn.onClick.Clear();
        m_unequipBtn.onClick.Clear();
        m_gambleBtn.onClick.Clear();
        m_ringSelBtn.onClick.Clear();

        m_minusBtn.onTouchBegin.Clear();
        m_addBtn.onTouchBegin.Clear();
        m_minusBtn.onTouchEnd.Clear();
        m_addBtn.onTouchEnd.Clear();

        if(m_dispose != null)
        {
            m_dispose.Dispose();
        }
	}

	/// <summary>
	/// The _showType value is used directly as the btnCtrl page, so ArmorShowType values must line
	/// up with that controller's pages. A slot of -1 means the armor's own type: ArmorType 3 with
	/// no slot gives m_slot 3.
	/// </summary>
	public void Show(ArmorData _data, ArmorShowType _showType, Action _closeCb, int _slot = -1, Action _selCb = null) {
        m_armorData = _data;
        m_closeCb = _closeCb;
        m_slot = (_slot == -1) ? _data.ArmorType : _slot;
        m_selectCb = _selCb;
        m_btnCtrl.SetSelectedIndex((int)_showType);
        // Page 0 of both showCtrl and addCtrl is the armor view without coupon controls.
        m_showCtrl.SetSelectedIndex(0);
        m_addCtrl.SetSelectedIndex(0);

        // The title reflects the current lock state, and LockEquip rewrites it after toggling.
        m_lockBtn.asButton.title = m_armorData.IsLock ? "解锁" : "锁定";

        m_name.text = GameUtils.uiToQuaColor(m_armorData.Name, m_armorData.Quality);
        m_lv.text = string.Format("LV.{0}", m_armorData.Level);
        m_quality.text = GameUtils.armorQualityTxt(m_armorData.Quality, true);

        m_icon.url = IconManager.GetUrlByFairyAtals("EquipUiIcon", m_armorData.Icon + "_UI");
        m_bgIcon.url = IconManager.GetEquipQualityBg(m_armorData.Quality);
        m_quaIcon.url = IconManager.GetQualityFrame(m_armorData.Quality);
        
		m_TagIcon.url = IconManager.GetQualityTag(m_armorData.QualityTag());

        // Fixed attribute rows use the quality-1 rich-text icon with uncoloured text and read
        // values from FixAttrs. Other rows use the armor's quality icon and colour and read
        // RandAttrs. Both dictionaries are keyed by the attribute type at Attrs[index].
        m_armorAttrList.itemRenderer = ((int index, GObject obj) =>
        {
            if(m_armorData.Attrs[index].isFix)
            {
                obj.asCom.GetChild("attr").text = string.Format("{0} {1}", IconManager.GetEquipQualityRichTextUrl(1), Attr.TypeGetName(m_armorData.Attrs[index].attr));
                obj.asCom.GetChild("value").text = string.Format("+ {0}", Attr.TypeGetValueName(m_armorData.Attrs[index].attr, m_armorData.FixAttrs[m_armorData.Attrs[index].attr]));
            }
            else
            {
                obj.asCom.GetChild("attr").text = string.Format("{0} {1}", IconManager.GetEquipQualityRichTextUrl(m_armorData.Quality), GameUtils.uiToQuaColor(Attr.TypeGetName(m_armorData.Attrs[index].attr), m_armorData.Quality));
                obj.asCom.GetChild("value").text = GameUtils.uiToQuaColor(string.Format("+ {0}", Attr.TypeGetValueName(m_armorData.Attrs[index].attr, m_armorData.RandAttrs[m_armorData.Attrs[index].attr])), m_armorData.Quality);
            }
        });
        // Setting numItems makes the list call the renderer once per attribute.
        m_armorAttrList.numItems = m_armorData.Attrs.Count;
    }

    /// <summary>
    /// Free offers show showCtrl page 1 with no coupons. Paid offers use page 2 when the player
    /// holds item 63001 and page 1 otherwise.
    /// </summary>
    public void Show(GambleData _data, Action _closeCb)
    {
        m_gambleData = _data;
        m_closeCb = _closeCb;

        // Slot 8 shares slot 7's icon and type name, so Slot 8 loads "a7". Every other slot maps
        // to itself.
        int type = (m_gambleData.Slot == 8) ?
                    m_gambleData.Slot - 1 : m_gambleData.Slot;
        
        string fileName = string.Format("a{0}", type);
        m_icon.url = IconManager.GetUrlByFairyAtals("EquipGambleUI", fileName);

        m_gamName.text = GameUtils.armorTypeTxt(type);

        if (m_gambleData.IsFree)
        {
            m_btnCtrl.SetSelectedIndex((int)ArmorShowType.Free);
            m_showCtrl.SetSelectedIndex(1);
        }
        else
        {
            m_btnCtrl.SetSelectedIndex((int)ArmorShowType.Buy);

            // The count of item 63001 held becomes the cap on how many coupons can be applied.
            int couponNum = GameUtils.ItemMgr.GetItemCount(63001);
            if (couponNum > 0)
            {
                // 使用打折
                m_curCouponNum = 1;
                int discount = CustomVars.Instance.GAMBLE_CONFIG.CouponDiscount;
                // Starts with one coupon. With CouponDiscount 20, the discount is 20 and
                // m_gambleCost is Cost minus 20.
                m_curDiscount = m_curCouponNum * discount;
                m_maxCouponNum = couponNum;

                m_showCtrl.SetSelectedIndex(2);

                m_couponNum.text = String.Format("x{0}", m_curCouponNum);
                m_discount.text = String.Format("-{0}", m_curDiscount);
                m_gambleCost = m_gambleData.Cost - m_curDiscount;

                // The number shown is the undiscounted Cost. Only its colour, white or red,
                // reflects whether Money covers the discounted cost.
                m_cost.text = GameUtils.uiToColor(StringTool.toString(m_gambleData.Cost),
                                                    (m_gambleData.Money >= m_gambleCost)
                                                    ? "#ffffff" : "#ff0000");


                // A fresh container that OnPressed adds its repeat subscriptions to.
                m_dispose = new CompositeDisposable();

                BtnAnalyze();
            }
            else
            {
                m_showCtrl.SetSelectedIndex(1);
                m_addCtrl.SetSelectedIndex(0);

                // Resets coupon state so DoGamble charges the full Cost and spends no item.
                m_curCouponNum = 0;
                m_curDiscount = 0;
                m_gambleCost = m_gambleData.Cost;
                m_cost.text = GameUtils.uiToColor(StringTool.toString(m_gambleData.Cost),
                                                    (m_gambleData.Money >= m_gambleData.Cost) ? "#ffffff" : "#ff0000");
            }

            
        }
    }

    /// <summary>
    /// Locked armor is refused with a tip. Otherwise a confirm box runs the resolve.
    /// </summary>
    void Resolve() {
        if (m_armorData == null) return;
        if(m_armorData.IsLock)
        {
            GameUtils.ShowTips("请先解锁装备");
            return;
        }

        GameUtils.ShowConfirmBox(string.Format("分解{0}装备", GameUtils.uiToColor(GameUtils.armorQualityTxt(m_armorData.Quality, false), "#ff0000")),
                                    string.Format("确定要分解{0}?", GameUtils.uiToQuaColor(m_armorData.Name, m_armorData.Quality)),
                                    () =>
        {
            // Runs the close callback before passing the armor to SingleResolve, then hides the
            // battle UI's bag flag.
            if (m_closeCb != null) m_closeCb();
            GameUtils.GetModule<ArmorManager>().SingleResolve(m_armorData);
            GameUtils.BattleUi.m_bagflag.visible = false;
        }
                                    ,"确定");
    }

    /// <summary>
    /// Equips into m_slot, which may be a ring index set by SetRingIndex, then closes.
    /// </summary>
    void Equip() {
        if (m_armorData == null) return;
        Singleton<PlayerEquipMgr>.Instance.EquipArmor(m_armorData, m_slot);
        if(m_closeCb != null) m_closeCb();
    }

    void Unequip()
    {
        if (m_armorData == null) return;
        // A full bag shows a tip and leaves the slot equipped.
        if(Singleton<BagMgr>.Instance.IsBagFull())
        {
            GameUtils.ShowTips("卸下装备失败！背包已满！");
            return;
        }
        Singleton<PlayerEquipMgr>.Instance.UnEquipArmor(m_slot);
        if (m_closeCb != null) m_closeCb();
    }

	/// <summary>
	/// Flips the lock flag, updates the button title and broadcasts SlotRefreshed.
	/// </summary>
	void LockEquip()
	{
		m_armorData.SetLoakState(!m_armorData.IsLock);

		m_lockBtn.asButton.title = m_armorData.IsLock ? "解锁" : "锁定";

		vp_GlobalEvent.Send("SlotRefreshed");
	}

    void DoGamble() {
        // The btnCtrl page decides the action. Free and Buy run a gamble. Any other page, such as
        // Confirm after a gamble, just closes, so a second press never gambles twice.
        ArmorShowType type = (ArmorShowType)m_btnCtrl.selectedIndex;

        if(type == ArmorShowType.Free || type == ArmorShowType.Buy)
        {
            // 扣除代价
            if(m_gambleData.IsFree)
            {
                // A free offer consumes a free gamble instead of currency.
                m_mgr.ConsumeGambleFree();
            }
            else
            {
               
                // When Money is below the discounted cost, nothing is charged. A tip and a confirm
                // box appear; accepting opens the shop preselected to ArmorEnergy, closes
                // EquipGambleUI and calls the close callback.
                if (m_gambleData.Money < m_gambleCost)
                {
                    GameUtils.ShowTips("魂不足！无法打造装备！");
                    GameUtils.ShowConfirmBox(String.Format("魂不足，是否前往商城购买"),
                    (success) =>
                    {
                        if(success)
                        {
                            GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, (int)ShopPreSelected.ArmorEnergy);
                            GameUtils.UiMgr.CloseUI<EquipGambleUI>();
                            if(m_closeCb != null) m_closeCb();
                        }
                    }, "确定", "取消");
                    return;
                   
                }
                else 
                {
                    // The discount can reach or exceed Cost. For example, Cost 50 with three
                    // coupons of 20 gives -10, and then no currency is deducted.
                    int spendEnengy = m_gambleData.Cost - m_curDiscount;

					if(spendEnengy > 0)
					{
                    	GameUtils.SetCurrency(AssetType.ENEGY, -spendEnengy);
					}

                    if (m_curCouponNum > 0)
                    {
                        // Spends all applied coupons in one call, adds one to a saved counter
                        // keyed by the item id string, and reports the use to the achievement
                        // system.
                        GameUtils.ItemMgr.CostItem(63001, m_curCouponNum);

                        int value = SaveGame.Load<int>(StringTool.toString(63001));
                        SaveGame.Save<int>(string.Format("{0}", 63001), ++value);
                        Singleton<AchievementSys>.Instance.PropAchieve(AchievementSys.PropTyp.PropUse, ItemType.Special, 63001);
                    }

                    // Counted only on the paid path.
                    m_gambleData.AddSlotCount();
                }
            }
            
            // 执行打造馈赠
            m_mgr.GambleMortal += CustomVars.Instance.GAMBLE_CONFIG.MortalPoint;
            // Both counters rise for free and paid gambles alike. The new armor is then shown
            // through the armor Show on the Confirm page before ObtainArmor stores it.
            m_mgr.GambleCount++;

            // 获得装备
            m_armorData = m_mgr.GambleArmor(m_gambleData.Slot, m_gambleData.Level, false);

            // 打设置成结果界面
            Show(m_armorData, ArmorShowType.Confirm, m_closeCb);

            // 执行获得装备
            m_mgr.ObtainArmor(m_armorData);

            // 刷新打造界面
            vp_GlobalEvent.Send("GambleRefresh");

            // Reports the gained armor to the Android gateway as a purchase named "Equip" plus the
            // armor id, with count 1.
            AndroidPlatformGateway.OnPurchase(string.Format("Equip{0}", StringTool.toString(m_armorData.Id)), 1, m_armorData.Id);
        }
        else
        {
            if (m_closeCb != null) m_closeCb();
        }
    }

    /// <summary>
    /// Each touch adds a per-frame subscription to m_dispose. The timer starts equal to addTimer,
    /// so the first frame steps at once and each further 0.5 seconds steps again: holding for 1.2
    /// seconds gives three steps.
    /// </summary>
    void OnPressed(bool _add)
    {
        float timer = 0.5f;
        float addTimer = 0.5f;
        Observable.EveryUpdate().Subscribe(_ =>
        {
            timer += Time.deltaTime;
            if(timer >= addTimer)
            {
                NumChange(_add);
                timer = 0;
            }       
        }).AddTo(m_dispose);
        
    }

    /// <summary>
    /// Clear disposes the current subscriptions but keeps the container usable for the next press.
    /// </summary>
    void OnReleased()
    {
        if (m_dispose != null) m_dispose.Clear();
    }

    /// <summary>
    /// Steps the count by one and clamps it to 0..m_maxCouponNum. Hitting either end stops the
    /// repeat and refreshes the buttons; the discount is not recomputed because it already matches
    /// the clamped count.
    /// </summary>
    void NumChange(bool _add)
    {
        m_curCouponNum += _add ? 1 : -1;

        debug.log("m_curCouponNum: " + m_curCouponNum);
        if (m_curCouponNum < 0)
        {
            m_curCouponNum = 0;
            OnReleased();
            BtnAnalyze();
            return;
        }

        if(m_curCouponNum > m_maxCouponNum)
        {
            m_curCouponNum = m_maxCouponNum;
            OnReleased();
            BtnAnalyze();
            return;
        }

        // Three coupons at 20 each show "-60" and set m_gambleCost to Cost minus 60.
        m_curDiscount = m_curCouponNum * CustomVars.Instance.GAMBLE_CONFIG.CouponDiscount;

        m_couponNum.text = String.Format("x{0}", m_curCouponNum);
        m_discount.text = String.Format("-{0}", m_curDiscount);
        m_gambleCost = m_gambleData.Cost - m_curDiscount;

        m_cost.text = GameUtils.uiToColor(StringTool.toString(m_gambleData.Cost),
                                            (m_gambleData.Money >= m_gambleCost)
                                            ? "#ffffff" : "#ff0000");

        debug.log("当前使用打折券数量: ", m_curCouponNum, ", 当前总折扣: " + m_curDiscount);

        BtnAnalyze();
    }

    /// <summary>
    /// Picks the addCtrl page from the count: 4 when both count and max are 0, 1 at zero with more
    /// available, 2 at the maximum, and 3 in between. With max 5, count 0 gives 1, count 5 gives 2
    /// and count 2 gives 3.
    /// </summary>
    void BtnAnalyze()
    {
        if(m_curCouponNum <= 0)
        {
            if(m_curCouponNum >= m_maxCouponNum)
            {
                m_addCtrl.SetSelectedIndex(4);
            }
            else
            {
                m_addCtrl.SetSelectedIndex(1);
            }
        }
        else if(m_curCouponNum >= m_maxCouponNum)
        {
            m_addCtrl.SetSelectedIndex(2);
        }
        else 
        {
            m_addCtrl.SetSelectedIndex(3);
        }
    }

	/// <summary>
	/// Overrides the slot that Show set, for later use by Equip and Unequip.
	/// </summary>
	public void SetRingIndex(int _slot)
	{
		m_slot = _slot;
	}

	/// <summary>
	/// Runs the select callback passed to the armor Show, and does nothing if there is none.
	/// </summary>
	void SelectRing()
	{
		if(m_selectCb != null) m_selectCb();
	}
}

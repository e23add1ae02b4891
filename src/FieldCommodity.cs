/*
 * Runs one shop slot of a FieldMerchants collection. Init either restores this slot's CommodityBag
 * from the merchants' save (by matching id) or rolls a new one and records it. Unless the slot was
 * already bought, Creation then builds a display object with a FairyGUI panel and an interact
 * component. Buy checks whether the commodity can be acquired. Ad-priced goods go through the
 * video ad events, which finish in OnAdPanel; other goods deduct the cost right away. Both paths
 * grant items through OnBuy and then call BuyWin, which removes the display and tells the
 * merchants. m_ShowItem and m_armorData are set while displaying and are read again by OnBuy.
 */
using CSV;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 净土V2新的商店系统
/// </summary>
public class FieldCommodity : Villager
{
    public CommodityBag m_commodity;

    public CSV.FieldMerchant.line m_data;

    /// <summary>
    /// 是否购买过
    /// </summary>
    public bool isBuyWin;
    /// <summary>
    /// 展示对象
    /// </summary>
    public GameObject m_child;
    /// <summary>
    /// 集合
    /// </summary>
    public FieldMerchants m_merchants;

    public ArmorManager m_ArmorMag;
    /// <summary>
    ///  商店ID
    /// </summary>
    public int m_Id;
    /// <summary>
    /// 装备
    /// </summary>
    ArmorData m_armorData;
    /// <summary>
    /// 当前的
    /// </summary>
    CommodityItemBag m_ShowCom;
    /// <summary>
    /// 总表
    /// </summary>
    CSV.Items.line m_ShowItem;

    ItemInteract itemInteract;

    /// <summary>
    /// True when the display should be built: the slot is new, or its saved entry is not bought.
    /// </summary>
    bool isLoade;

    /// <summary>
    /// Kept so that the ad path, which finishes later in OnAdPanel, can report its result.
    /// </summary>
    private Action<CommodityIsAcquire> OnBuyBack;
    int Id;
    public void Init(int id, CSV.FieldMerchant.line data,FieldMerchants field)
    {
        m_Id = id;
        m_data = data;
        m_merchants = field;
        m_ArmorMag = m_merchants.m_ArmorMag;
        bool isly = true;
        isLoade = true;
        // The save is searched only when id is below its item count. Example: with 3 saved items
        // and id 5 there is no search, isly stays true and a new bag is rolled.
        if (id < m_merchants.m_Save.items.Count)
        {
            FieldMerchants.FieldMerchantsSave.ItemCommodityBag _Data = null;
            for (int i = 0; i < m_merchants.m_Save.items.Count; i++)
            {
                if (m_merchants.m_Save.items[i].id == m_Id)
                {
                    _Data = m_merchants.m_Save.items[i];
                    break;
                }
            }

            if (_Data != null)
            {
                isBuyWin = _Data.isBuyWin;
                // A bought slot is not displayed again.
                isLoade = !isBuyWin;
                m_commodity = _Data.bag;
                isly = false;
            }
            else
            {
                isLoade = true;
                isly = true;
            }
        }
        if (isly)
        {
            isBuyWin = false;
            // Only the first id returned by the random calculation is used to build the bag.
            List<int> list = CommodityRandoms.Calculate((int)m_data.CommdityRandomID);
            m_commodity = CommodityBag.CreateCommodity(list[0], ObscuredTool.toEnum<AssetType>(m_data.expendTyep));
            // New bags go into the save as not bought, so the next Init finds them by m_Id.
            m_merchants.m_Save.Add(m_Id, isBuyWin, m_commodity);
        }
    }


    public void Creation()
    {
        if (isLoade)
        {
            LoadeCommodity();
        }
    }
    /// <summary>
    /// 添加UI
    /// 添加碰撞
    /// </summary>
    private void LoadeCommodity()
    {
        // An empty bag leaves nothing displayed and itemInteract null, so Show and Close do
        // nothing for this slot.
        if (m_commodity.commodityItems.Count <= 0)
        {
            debug.log(true, debug.Level.Error, "错误的商品 ", m_commodity.id, m_commodity.toString());
            return;
        }
        // Only the first commodity item is displayed, although OnBuy grants every item.
        m_ShowCom = m_commodity.commodityItems[0];
        int pre_id = m_ShowCom.Id;
        if (m_ShowCom.type == 6)
        {
            // For type 6 the id to look up comes from a random line built from fixed arguments,
            // not from m_ShowCom.Id.
            CommodityRandom.line _cr = CommodityRandoms.MakeData(3, new string[] { "6", "-2", "-2", "-2" });
            pre_id = CommodityRandoms.ItemTypes(_cr);
        }
        m_ShowItem = CSV.Items.getline(pre_id);
        // A negative id from getline counts as a missing row, and the display stops here.
        if (m_ShowItem.id < 0)
        {
            debug.log(true, debug.Level.Error, "错误的ID ",pre_id,m_commodity.toString());
            return;
        }
        LoadeObj();
        if (m_child)
        {
            FairyGUI.UIPanel _uip = m_child.GetComponent<FairyGUI.UIPanel>();
            FairyGUI.GComponent _gc = _uip.ui;
            FairyGUI.GLoader _image = _gc.GetChild("icon").asLoader;
            m_effectHolder = _gc.GetChild("effectHolder").asGraph;
            FairyGUI.Controller _controller = _gc.GetController("NametagIocn");
            FairyGUI.GObject _text1 = _gc.GetChild("title");
            FairyGUI.GLoader _tagLoader = _gc.GetChild("nameTag").asLoader;
            _controller.SetSelectedIndex(1);
            _tagLoader.url = IconManager.GetUrlByFairyAtals("ItemIcon", StringTool.toString(m_commodity.expendTyep));
            string uil = string.Empty;
            // Armor is computed from m_ShowCom.Id. Its quality selects the effect; for example,
            // quality 3 plays "FVX_Armor_3".
            if (m_ShowItem.type == 6)
            {
                m_armorData = m_ArmorMag.CalcArmor(m_ShowCom.Id);
                uil = IconManager.GetUrlByFairyAtals("EquipIcon", m_armorData.Icon);
                string bg = string.Format("FVX_Armor_{0}", m_armorData.Quality);
                GameUtils.PlayUiEffect(ref m_effect, m_effectHolder, bg);
                debug.log(m_armorData.Id, "部位", m_armorData.ArmorType, "品质", m_armorData.Quality, "等级", m_armorData.Level);
            }
            else
            {
                uil = IconManager.GetUrlByFairyAtals(m_ShowItem.atlas, m_ShowItem.icon);
                // Item 3 gets no effect, matching the prefab substitution in LoadeObj.
                if (m_ShowCom.Id != 3 && GameUtils.CsvFieldNotEmpty(m_ShowItem.effect))
                {
                    GameUtils.PlayUiEffect(ref m_effect, m_effectHolder, m_ShowItem.effect);
                }
                // A count from idBag takes precedence over Num. For example, 3 bundled ids show
                // "x3", a single item with Num 5 shows "x5", and Num 1 leaves the label unchanged.
                if (m_ShowCom.idBag.Count > 1)
                {
                    _gc.GetChild("ShowNum").text = string.Format("x{0}", m_ShowCom.idBag.Count);
                }
                else if (m_ShowCom.Num > 1)
                {
                    _gc.GetChild("ShowNum").text = string.Format("x{0}", m_ShowCom.Num);
                }
            }
            _image.url = uil;
            // When expendTyep is 4 the price label shows a fixed ad caption; otherwise it shows
            // the formatted expendNum.
            _text1.text = m_commodity.expendTyep == 4 ? "广告" : StringTool.toString(m_commodity.expendNum, 0);
            LoadeInteract(_uip);
            GameUtils.ClearTrailRenderPoint(m_child);
            m_child.SetActive(true);
        }
    }
    /// <summary>
    /// 加载商店内的对象
    /// </summary>
    private void LoadeObj()
    {
        string m_prefab = m_ShowItem.dropPrefab;
        // Item 3 and any item whose prefab is "energy" are shown with the drop prefab of item row
        // 1.
        if (m_ShowCom.Id == 3 || StringTool.StringSame(m_prefab, "energy"))
        {
            m_prefab = CSV.Items.getline(1).dropPrefab;
        }
        // An existing "commse" child is reused, including one created by an earlier call, because
        // new objects are renamed to that name below.
        Transform _commse = transform.Find("commse");
        if (_commse)
        {
            m_child = _commse.gameObject;
        }
        else if (GameUtils.CsvFieldNotEmpty(m_prefab))
        {
            m_child = ObjLoadManager.LoadObj(string.Format("Prefabs/Items/{0}", m_prefab));
        }
        else
        {
            debug.log("错误的预设名字",m_prefab, m_ShowCom.Id, m_ShowCom.type);
        }
        if (m_child)
        {
            // The pickup-related ItemBase and ItemSuck components are removed and the box collider
            // is turned off, so the shown copy keeps its visuals plus the interact added later.
            ItemBase _itembase = m_child.GetComponent<ItemBase>();
            if (_itembase)
            {
                Destroy(_itembase);
            }
            BoxCollider2D _box = m_child.GetComponent<BoxCollider2D>();
            if (_box)
            {
                _box.enabled = false;
            }
            ItemSuck _suck = m_child.GetComponent<ItemSuck>();
            if (_suck)
            {
                Destroy(_suck);
            }
            debug.log(false, "创建对象", m_Id, m_child, m_commodity.toString());
            m_child.name = "commse";
            m_child.transform.parent = transform;
            m_child.transform.position = transform.position;
        }
        else
        {
            debug.log("创建失败", m_prefab, m_ShowCom.Id, m_ShowCom.type);
        }
        
    }
    /// <summary>
    /// 加载商品交互
    /// </summary>
    private void LoadeInteract(FairyGUI.UIPanel uip)
    {
        // GetOrAddComponent reuses an interact that is already present. Both kinds are created
        // with isPlayerInteract false and no callback.
        if (m_ShowItem.type == 6)
        {
            ArmorInteract _ai = m_child.GetOrAddComponent<ArmorInteract>();
            _ai.isPlayerInteract = false;
            _ai.Init(m_ShowItem, m_armorData, uip, null);
            itemInteract = _ai;
        }
        else
        {
            itemInteract = m_child.GetOrAddComponent<ItemInteract>();
            itemInteract.isPlayerInteract = false;
            itemInteract.Init(m_ShowItem, uip, null);
        }
    }

    protected override void InitUi()
    {
        base.InitUi();
        m_TagCtrl.SetSelectedIndex(0);
    }

    public override void Show()
    {
        // itemInteract exists only after a successful LoadeCommodity; otherwise Show and Close do
        // nothing.
        if (itemInteract)
        {
            itemInteract.Show();
        }
    }

    public override void Close()
    {
        if (itemInteract)
        {
            itemInteract.Close();
        }
    }
    /// <summary>
    ///  购买后方法
    /// </summary>
    public void BuyWin()
    {
        if (m_child)
        {
            // The display is destroyed before m_merchants.OnBuy receives this slot id.
            Destroy(m_child);
        }
        isBuyWin = true;
        m_merchants.OnBuy(m_Id);
    }
    /// <summary>
    /// 购买商店中的物品
    /// </summary>
    public void Buy(Action<CommodityIsAcquire> BuyBack)
    {
        this.OnBuyBack = BuyBack;
        CommodityIsAcquire commodityIsAcquire = m_commodity.IsAcquire();
        switch (commodityIsAcquire)
        {
            // Only the May case spends anything; BagFull and CostItem just report back.
            case CommodityIsAcquire.May:
                if (m_commodity.expendTyep == 4)
                {
                    // iSd is read from the id's decimal string through StringTool.subToInt(…, 5,
                    // 1). A value of 1 picks ad id 4, 2 picks ad id 5, and any other value starts
                    // no ad and sends no callback.
                    int iSd = StringTool.subToInt(StringTool.toString(m_commodity.id), 5, 1);
                    if (iSd == 1)
                    {
                        Id = 4;
                        // The handlers are registered before ShowVideoAd, so events raised while
                        // the ad is shown reach this slot.
                        vp_GlobalEvent.Register("OnVideoAdPlay", OnAdPlay);
                        vp_GlobalEvent<string>.Register("OnVideoAdComplete", OnAdPanel);
                        vp_GlobalEvent<string>.Register("OnVideoAdClose", OnAdClose);
                        MonoSingleton<GameManager>.Instance.platformGateway.ShowVideoAd(Id);
                    }
                    if (iSd == 2)
                    {
                        Id = 5;
                        vp_GlobalEvent.Register("OnVideoAdPlay", OnAdPlay);
                        vp_GlobalEvent<string>.Register("OnVideoAdComplete", OnAdPanel);
                        vp_GlobalEvent<string>.Register("OnVideoAdClose", OnAdClose);
                        MonoSingleton<GameManager>.Instance.platformGateway.ShowVideoAd(Id);
                    }
                }
                else
                {
                    m_merchants.itemManager.CostItem(m_commodity.expendTyep, MathTool.toInt(m_commodity.expendNum));
                    // A counter saved under the commodity id grows by the cost. For example, a
                    // stored 20 plus an expendNum of 10 saves 30.
                    int bei = BayatGames.SaveGamePro.SaveGame.Load<int>(StringTool.toString(m_commodity.id));
                    BayatGames.SaveGamePro.SaveGame.Save<int>(string.Format("{0}", m_commodity.id), bei += MathTool.toInt(m_commodity.expendNum));
                    Singleton<AchievementSys>.Instance.PropAchieve(AchievementSys.PropTyp.PropUse, ItemType.Currency, m_commodity.id);
                    // Items are granted before BuyWin destroys the display and marks the slot
                    // bought, and the callback comes last.
                    OnBuy();
                    BuyWin();
                    OnBuyBack(commodityIsAcquire);
                }
                break;
            case CommodityIsAcquire.BagFull:
                OnBuyBack(commodityIsAcquire);
                break;
            case CommodityIsAcquire.CostItem:
                OnBuyBack(commodityIsAcquire);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 广告 面板
    /// </summary>
    /// <param name="reward">奖励</param>
    void OnAdPanel(string reward)
    {
        vp_GlobalEvent<string>.Unregister("OnVideoAdComplete", OnAdPanel);
        // Only a reward string other than empty grants the goods. Either way the complete handler
        // stays unregistered.
        if (reward != string.Empty)
        {
            OnBuy();
            BuyWin();
            if (OnBuyBack != null)
            {
                OnBuyBack(CommodityIsAcquire.May);
            }
        }
    }
    /// <summary>
    /// 判断广告是否加载完毕
    /// </summary>
    void OnAdPlay()
    {
        GameUtils.Times(0);
        vp_GlobalEvent.Unregister("OnVideoAdPlay", OnAdPlay);
    }
    void OnAdClose(string msg)
    {
        // A "loading" close shows a wait tip. Every close also removes the complete and close
        // handlers.
        if (msg == "loading") {
            GameUtils.ShowTips("广告正在加载，请稍后点击");
        }
        GameUtils.Times(1);
        vp_GlobalEvent<string>.Unregister("OnVideoAdComplete", OnAdPanel);
        vp_GlobalEvent<string>.Unregister("OnVideoAdClose", OnAdClose);
    }
    /// <summary>
    /// 修改属性数量
    /// </summary>
    private void OnBuy()
    {
        ItemManager ie = GameUtils.ItemMgr;
        for (int i = 0; i < m_commodity.commodityItems.Count; i++)
        {
            CommodityItemBag ss = m_commodity.commodityItems[i];
            // A bundle of ids grants each id once. Otherwise the armor branch is chosen by the
            // displayed item's type and grants Id × Num with m_armorData attached.
            if (ss.idBag.Count > 1)
            {
                for (int j = 0; j < ss.idBag.Count; j++)
                {
                    ie.AddItem(ss.idBag[j], 1);
                }
            }
            else if (m_ShowItem.type == 6)
            {
                ie.AddItem(ss.Id, ss.Num, m_armorData);
                GameUtils.BattleUi.m_bagflag.visible = true;
            }
            else
            {
                ie.AddItem(ss.Id, ss.Num);
            }
        }
    }
}

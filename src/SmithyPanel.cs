/*
 * Weapon forging tab of WeaponUI. Refresh loads the weapon of the parent's CurWpnType, either the
 * owned one or a level-1 WeaponData built from the table's first row. It then fills the material,
 * attribute and preview displays, and sets the button controller from whether every material is in
 * stock. Building, forging and the diamond upgrade spend items through ItemMgr, change the weapon
 * through PlayerEquipMgr, call Refresh again and play effects over the next frames. m_curWpn,
 * m_mats and m_matEnough are shared by all these paths, so Refresh must run before any of them
 * reads the current weapon or its materials.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using UniRx;

public class SmithyPanel : UISubPanel
{
    /// <summary>
    /// Binds controllers, lists and text fields by their names in the component, and wraps four
    /// graph holders as named UI effects that OnRemoved disposes.
    /// </summary>
    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);

        m_showCtrl = GetController("showCtrl");
        m_btnCtrl = GetController("btnCtrl");
        m_arrowCtrl = GetController("arrowCtrl");

        m_icon = GetChild("icon").asLoader;
        m_wpnBtnList = GetChild("wpnBtnList").asList;
        m_matList = GetChild("matList").asList;
        m_propList = GetChild("propList").asList;

        m_masterProgress = GetChild("masterProgress").asProgress;

        m_desc = GetChild("desc");
        m_masterPoint = GetChild("masterPoint");
        m_forgePoint = GetChild("forgePoint");
        m_masterLv = GetChild("masterLv");

        m_name = GetChild("name");
        m_buildBtn = GetChild("buildBtn");
        m_Btn = GetChild("n147");
        m_equipBtn = GetChild("equipBtn");
        m_leftBtn = GetChild("leftBtn");
        m_rightBtn = GetChild("rightBtn");
        m_uplevelBtn = GetChild("upLevel");

        m_tween = GetTransition("tween");

        m_wpnDownWrapper =
            new FguiWrapper(GetChild("wpnEffHolder1").asGraph, "UI_vfx_tie_DaiJi_1_a");
        m_wpnUpWrapper =
            new FguiWrapper(GetChild("wpnEffHolder2").asGraph, "UI_vfx_tie_DaiJi_1_b");
        m_updateWrapper =
            new FguiWrapper(GetChild("updateEffHolder").asGraph, "UI_vfx_tie_ChengGong");
        m_btnWrapper =
            new FguiWrapper(GetChild("btnEffHolder").asGraph, "UI_vfx_tie_AnNiu");
    }

    public override void Init<T>(T _parent)
    {
        base.Init(null);
        // The parent arrives as a generic T and is converted to WeaponUI; Refresh, InitData and
        // the weapon buttons all read CurWpnType and Mgr from it.
        m_parent = System.Convert.ChangeType(_parent, typeof(WeaponUI)) as WeaponUI;
        // m_mats must exist before InitData runs, since Refresh clears and refills it.
        m_mats = new List<ItemInfo>();
        InitData();
        PlayTween(true);
        GameUtils.PlayUiEffect(ref m_wpnDownWrapper);
        GameUtils.PlayUiEffect(ref m_wpnUpWrapper);
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_buildBtn.onClick.Add(ClickBuild);
        m_Btn.onClick.Add(Click);
        m_equipBtn.onClick.Add(OnEquip);
        // The arrows move the preview one level either way; SetPreview takes the new level as
        // given, and ArrowCtrl sets the arrow state from it.
        m_leftBtn.onClick.Add(() => { SetPreview(m_previewLv - 1); });
        m_rightBtn.onClick.Add(() => { SetPreview(m_previewLv + 1); });
        m_uplevelBtn.onClick.Add(OnUplevel);
    }

    void OnUplevel()
    {
        // Reached through the upgrade button, which Refresh shows only below the maximum level, so
        // NextLevelRow reads the row after the current level.
        GameUtils.ShowConfirmBox(
            $"是否消耗{NextLevelRow.Diamond}{IconManager.GetCurrencyRichTextUrl(AssetType.DIAMOND)}将{m_curWpn.CsvData.Name}强化为更高级别", Uplevel, "强化", "再想想");
    }
    private void Uplevel(bool IsUp)
    {
        if (IsUp)
        {
            // Item id 2 is the currency spent here, priced by the next level's row as the
            // materials are; the check comes first so a failed upgrade spends nothing.
            if (GameUtils.ItemMgr.IsCostItem(2, (int) NextLevelRow.Diamond))
            {
                GameUtils.ItemMgr.CostItem(2, (int) NextLevelRow.Diamond);
                AndroidPlatformGateway.OnPurchase("WeaponUp" + m_curWpn.CsvData.ID, 1, (int) NextLevelRow.Diamond);
                // The material list is emptied first, so OnForge spends no materials and the
                // diamond upgrade costs diamonds only.
                m_mats.Clear();
                OnForge(true);
            }
            else
            {
                GameUtils.ShowConfirmBox($"钻石不足，是否前往商城购买", (bool succ) =>
                {
                    if (succ)
                    {
                        // On confirm, opens shop tab 6 and closes WeaponUI.
                        GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 6);
                        GameUtils.UiMgr.CloseUI<WeaponUI>();
                    }
                }, "确定", "取消");
            }
        }
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_buildBtn.onClick.Clear();
        m_Btn.onClick.Clear();
        m_equipBtn.onClick.Clear();
        m_leftBtn.onClick.Clear();
        m_rightBtn.onClick.Clear();
        m_uplevelBtn.onClick.Clear();
        // Stops the tween that Init and Reset start.
        PlayTween(false);
    }

    public override void OnRemoved()
    {
        m_wpnDownWrapper.Dispose();
        m_wpnUpWrapper.Dispose();
        m_updateWrapper.Dispose();
        m_btnWrapper.Dispose();
    }

    void InitData()
    {
        // Refresh runs before the renderer is set, so m_curWpn is ready when RenderButtons
        // compares each button's type with it; setting numItems then renders one button per
        // AllTalentData entry.
        Refresh(m_parent.CurWpnType);
        m_wpnBtnList.itemRenderer = RenderButtons;
        m_wpnBtnList.numItems = m_parent.Mgr.AllTalentData.Count;
    }

    public override void Reset(object _obj = null)
    {
        Refresh(m_parent.CurWpnType);
        // Reloads from the parent's CurWpnType, which WeaponUI sets before calling Reset.
        PlayTween(true);
    }

    void Refresh(int _type)
    {
        // Writing the type back to the parent keeps the button selection, icon and name lookups on
        // the same weapon.
        m_parent.CurWpnType = _type;
        // Hidden by default; it is shown only for an owned weapon below its maximum level.
        m_uplevelBtn.visible = false;


        if (Singleton<PlayerEquipMgr>.Instance.OwnedWpns.TryGetValue(_type, out m_curWpn))
        {
            m_mats.Clear();
            if (m_curWpn.Level < m_curWpn.GetMaxLv())
            {
                m_uplevelBtn.visible = true;
                // Each material entry is an [item id, count] pair.
                var temp = NextLevelRow.material.toList();
                for (int i = 0; i < temp.Count; i++)
                {
                    m_mats.Add(new ItemInfo(temp[i][0], temp[i][1]));
                }

                // RenderMaterials clears m_matEnough on any shortfall while numItems renders the
                // list, so it must be set true before numItems and read only afterwards. Example:
                // one entry [id, 5] with 3 owned shows a red 3/5, m_matEnough becomes false, and
                // the controller shows LackMat instead of Forge.
                m_matEnough = true;
                m_matList.itemRenderer = RenderMaterials;
                m_matList.numItems = m_mats.Count;

                m_btnCtrl.SetSelectedIndex(m_matEnough ? (int) BtnType.Forge : (int) BtnType.LackMat);
                m_forgePoint.text = string.Format("强化后获得{0}点天赋点, 当前拥有天赋点{1}",
                    GameUtils.uiToColor(NextLevelRow.TalentPoint.ToString(),
                        "#df280a"),
                    GameUtils.uiToColor(Singleton<SaveManager>.Instance.GetTalentPoint(m_curWpn.Type).ToString(),
                        "#df280a"));

                m_masterProgress.max = (int) m_curWpn.ShowNextExp;
                m_masterProgress.value = (int) m_curWpn.ShowExp;
                // Below the top mastery level, shows the talent points that the next mastery level
                // grants; otherwise shows a full-level message.
                m_masterPoint.text = m_curWpn.MasterLv < m_curWpn.MaxMasterLv
                    ? string.Format("升级后获得{0}点天赋",
                        GameUtils.uiToColor(
                            ObscuredTool.toString(WeaponData.GetMasterLvData(m_curWpn.Type, m_curWpn.MasterLv + 1).TalentPoint),
                            "#df280a"))
                    : string.Format("熟练度已满级");

                m_masterLv.text = string.Format("熟练度{0}", GameUtils.uiToColor("LV." + m_curWpn.MasterLv, "#22CA2F"));
            }
            else
            {
                // At the maximum level only the talent point total is shown, and m_mats stays
                // empty.
                m_btnCtrl.SetSelectedIndex((int) BtnType.Max);
                m_forgePoint.text = string.Format("当前拥有天赋点{0}",
                    GameUtils.uiToColor(Singleton<SaveManager>.Instance.GetTalentPoint(m_curWpn.Type).ToString(),
                        "#df280a"));

                m_masterProgress.max = (int) m_curWpn.ShowNextExp;
                m_masterProgress.value = (int) m_curWpn.ShowExp;
                m_masterLv.text = string.Format("熟练度{0}", GameUtils.uiToColor("LV." + m_curWpn.MasterLv, "#22CA2F"));
            }

            m_ownedWpn = true;


            // The equipped state comes from comparing this weapon's WpnId with the equipped
            // weapon's WpnId.
            m_showCtrl.SetSelectedIndex(StringTool.StringSame(Singleton<PlayerEquipMgr>.Instance.CurWpn.WpnId,
                m_curWpn.WpnId)
                ? (int) ShowType.Equipped
                : (int) ShowType.Unequip);
        }
        else
        {
            // An unowned type shows a new WeaponData from that type's first table row and its
            // recipe, with m_ownedWpn false so that SetPreview shows the not-owned text.
            m_curWpn = new WeaponData(GenericDataHolder.WpnDic[_type][0]);
            m_ownedWpn = false;

            m_mats.Clear();
            var temp = m_curWpn.CsvData.material.toList();
            for (int i = 0; i < temp.Count; i++)
            {
                m_mats.Add(new ItemInfo(temp[i][0], temp[i][1]));
            }

            m_matEnough = true;
            m_matList.itemRenderer = RenderMaterials;
            m_matList.numItems = m_mats.Count;

            // Here the same m_matEnough result chooses both the show state and Build versus
            // LackMat.
            m_showCtrl.SetSelectedIndex(m_matEnough ? (int) ShowType.CanForge : (int) ShowType.UnForge);
            m_btnCtrl.SetSelectedIndex(m_matEnough ? (int) BtnType.Build : (int) BtnType.LackMat);
        }

        m_curProp.Clear();
        m_curAttr = m_curWpn.AttrData.m_CurAttr;

        // When the shown weapon has the equipped type, every Refresh hands its WpnId to the
        // player's strategy.
        if (m_curWpn.Type == Singleton<PlayerEquipMgr>.Instance.CurWpn.Type)
        {
            GameUtils.GetModule<PlayerManager>().m_Strategy.WeaponSwaps(m_curWpn.WpnId);
        }

        // Scans attribute indices 0 to 29 and lists each AttrType whose current value is positive;
        // zero and negative values are left out.
        for (int i = 0; i < 30; i++)
        {
            if (m_curAttr[i] != 0 && m_curAttr[i] > 0)
            {
                m_curProp.Add((AttrType)i);
            }
        }

        m_propList.itemRenderer = RenderPropItems;
        m_propList.numItems = m_curProp.Count;
        // The list is reused across weapons, so it scrolls back to the first row.
        m_propList.ScrollToView(0);

        // The preview starts at the weapon's current level, or level 1 (the first row) for an
        // unowned weapon.
        SetPreview(m_curWpn.Level);
    }

    void RenderButtons(int index, GObject obj)
    {
        var btn = obj.asButton;

        int type = IndexToWpnType(index);

        btn.GetChild("NoSelect").asLoader.url =
            IconManager.GetUrlByFairyAtals("WeaponUI", type.ToString());
        btn.GetChild("Select").asLoader.url =
            IconManager.GetUrlByFairyAtals("WeaponUI", type + "_S");

        var equipCtrl = btn.GetController("equipCtrl");

        // equipCtrl 1 marks the button of the shown weapon's type, and m_lastBtn keeps that index
        // for HideBtnTween.
        equipCtrl.SetSelectedIndex(type == m_curWpn.Type ? 1 : 0);
        if (type == m_curWpn.Type)
        {
            m_lastBtn = index;
        }

        // The lambda captures this button's type, so a click switches to that weapon unless it is
        // already selected.
        btn.onClick.Add(() => { ClickBtn(type); });

        if (type == m_parent.CurWpnType)
        {
            btn.selected = true;
        }
        else
        {
            btn.selected = false;
        }
    }

    void RenderMaterials(int index, GObject obj)
    {
        var itemInfo = m_mats[index];
        // Items are looked up with their id as a string key.
        CSV.Items.line itemData = CSV.Items.getline(itemInfo.itemId.ToString());

        obj.asButton.icon = IconManager.GetUrlByFairyAtals(itemData.atlas, itemData.icon);
        obj.asButton.GetChild("iconqua").asLoader.url = IconManager.GetQualityFrame((int)itemData.level);
        int owned = GameUtils.ItemMgr.GetItemCount(m_mats[index].itemId);

        if (owned >= m_mats[index].count)
        {
            obj.asButton.title = GameUtils.uiToColor(string.Format("{0}/{1}", owned, m_mats[index].count), "#22CA2F");
        }
        else
        {
            obj.asButton.title = GameUtils.uiToColor(string.Format("{0}/{1}", owned, m_mats[index].count), "#ff0000");
            // Any one item below its required count makes the whole recipe insufficient for this
            // Refresh.
            m_matEnough = false;
        }

        // Set replaces the earlier handler, so a reused list item opens only the current item's
        // info.
        obj.asButton.onClick.Set(() => { GameUtils.ShowItemInfo(itemData); });
    }

    void RenderPropItems(int index, GObject obj)
    {
        obj.asCom.GetChild("name").text = m_curAttr.GetName(m_curProp[index]);
        obj.asCom.GetChild("num").text = string.Format("+{0}", m_curAttr.GetValueName(m_curProp[index]));
    }

    void ClickBtn(int _type)
    {
        if (m_parent.CurWpnType == _type)
        {
            return;
        }

        Refresh(_type);
    }

    private bool m_clickBuilding = false;

    /// <summary>
    /// Further clicks are ignored until the one-second timer clears m_clickBuilding, even if the
    /// confirm box is cancelled.
    /// </summary>
    void ClickBuild()
    {
        if (m_clickBuilding)
        {
            return;
        }

        m_clickBuilding = true;
        Timer.Instance.Add(1f, 0, () =>
        {
            m_clickBuilding = false;
        });

        // The controller page chosen by Refresh decides the action; the LackMat and Max pages
        // start no action here.
        if (m_btnCtrl.selectedIndex == (int) BtnType.Build)
        {
            GameUtils.ShowConfirmBox(string.Format("是否打造{0}", m_curWpn.CsvData.Name), OnBuild, "打造", "再想想");
        }
        else if (m_btnCtrl.selectedIndex == (int) BtnType.Forge)
        {
            GameUtils.ShowConfirmBox(string.Format("是否将{0}强化为更高级别", m_curWpn.CsvData.Name), OnForge, "强化", "再想想");
        }
    }

    void OnBuild(bool _build)
    {
        if (!_build)
        {
            return;
        }

        // Spends every recipe entry; Build is only selectable when Refresh found each one in
        // stock.
        for (int i = 0; i < m_mats.Count; i++)
        {
            GameUtils.ItemMgr.CostItem(m_mats[i].itemId, m_mats[i].count);
        }

        // After BuildWpn the weapon is owned, so Refresh takes the owned branch and loads the next
        // level's materials.
        Singleton<PlayerEquipMgr>.Instance.BuildWpn(m_parent.CurWpnType);
        Refresh(m_parent.CurWpnType);
        // The notification, which passes m_matEnough as that Refresh left it, and the achievement
        // both wait one frame.
        Observable.NextFrame().Subscribe(_ =>
        {
            DoShowUpdateEff();
            Singleton<NotifyMgr>.Instance.Notify(NotifyType.EquipWpn, m_matEnough);
            Singleton<AchievementSys>.Instance.WeaponAchieve(AchievementSys.WeaponTyp.Level,
                MathTool.toEnum<WeaponType>(m_parent.CurWpnType));
        });
    }

    void OnForge(bool _forge)
    {
        if (!_forge)
        {
            return;
        }

        // Spends the next-level materials that Refresh loaded; the diamond path empties m_mats
        // first.
        for (int i = 0; i < m_mats.Count; i++)
        {
            GameUtils.ItemMgr.CostItem(m_mats[i].itemId, m_mats[i].count);
        }

        Singleton<PlayerEquipMgr>.Instance.ForgeWpn(m_curWpn.Type);
        GameUtils.DestroyPool(PoolType.Release.ToString());
        Refresh(m_parent.CurWpnType);

        Observable.NextFrame().Subscribe(_ =>
        {
            DoShowUpdateEff();
            Singleton<NotifyMgr>.Instance.Notify(NotifyType.ForgeWpn, m_matEnough);
            Singleton<AchievementSys>.Instance.WeaponAchieve(AchievementSys.WeaponTyp.Level,
                MathTool.toEnum<WeaponType>(m_curWpn.Type));
        });
    }

    void DoShowUpdateEff()
    {
        // The button and success effects start one frame after the call, and the material-frame
        // effects start one frame after those, on the "effHolder" graph of each material slot.
        Observable.NextFrame().Subscribe(_ =>
        {
            GameUtils.PlayUiEffect(ref m_btnWrapper);
            GameUtils.PlayUiEffect(ref m_updateWrapper);

            Observable.NextFrame().Subscribe(_2 =>
            {
                for (int i = 0; i < m_matList.numChildren; i++)
                {
                    GComponent matBtn = m_matList.GetChildAt(i).asCom;
                    GGraph eff = matBtn.GetChild("effHolder").asGraph;
                    GameUtils.PlayUiEffect(eff, "UI_vfx_tie_CaiLiaoKuang");
                }
            });
        });
    }

    void OnEquip()
    {

        GameUtils.Hero.ReliveAttr();

        GameUtils.Hero.perkM.CloseActivation();
        Singleton<PlayerEquipMgr>.Instance.ChangeWpn(m_curWpn);
        Refresh(m_parent.CurWpnType);
        // HideBtnTween must run before ShowBtnTween, which overwrites m_lastBtn. Refresh does not
        // re-render the buttons, so m_lastBtn still holds the previously marked button.
        HideBtnTween();
        ShowBtnTween(m_parent.CurWpnType);
    }

    /// <summary>
    /// Example for an owned weapon at level 3 of 5: preview 4 shows the locked text naming LV.3 and
    /// LV.4, and preview 3 shows the plain level text. At level 5, preview 5 adds the top-level
    /// note.
    /// </summary>
    void SetPreview(int _lv)
    {
        m_previewLv = _lv;

        if (m_ownedWpn)
        {
            if (m_previewLv > m_curWpn.Level)
            {
                m_desc.text = string.Format("当前武器等级为{0}，强化至{1}后开启该造型",
                    GameUtils.uiToColor("LV." + m_curWpn.Level, "#22CA2F"),
                    GameUtils.uiToColor("LV." + m_previewLv, "#22CA2F"));
            }
            else if (m_previewLv >= m_curWpn.GetMaxLv())
            {
                m_desc.text = string.Format("当前武器等级为{0} {1}", GameUtils.uiToColor("LV." + m_previewLv, "#22CA2F"),
                    GameUtils.uiToColor("已经达到最高等级！", "#FDC939"));
            }
            else
            {
                m_desc.text = string.Format("当前武器等级为{0}", GameUtils.uiToColor("LV." + m_previewLv, "#22CA2F"));
            }
        }
        else
        {
            m_desc.text = "尚未拥有该武器";
        }

        ArrowCtrl();
        RefreshIcon();
        RefreshName();
    }

    void ArrowCtrl()
    {
        // The arrow state is 1 at level 1, 2 at the maximum and 0 in between; with a maximum of 1,
        // the first test wins.
        if (m_previewLv == 1)
        {
            m_arrowCtrl.SetSelectedIndex(1);
        }
        else if (m_previewLv == m_curWpn.GetMaxLv())
        {
            m_arrowCtrl.SetSelectedIndex(2);
        }
        else
        {
            m_arrowCtrl.SetSelectedIndex(0);
        }
    }

    void RefreshIcon()
    {
        // Builds the big icon path from the type and the two-digit preview level; type 3 at level
        // 7 gives "FairyGUI/WpnBigIcon/51307".
        m_icon.url = string.Format("{0}51{1}{2:D2}", "FairyGUI/WpnBigIcon/",
            m_parent.CurWpnType, m_previewLv);
    }

    void RefreshName()
    {
        m_name.text = WeaponData.GetLevelName(m_parent.CurWpnType, m_previewLv);
    }

    void PlayTween(bool _active)
    {
        if (_active)
        {
            m_tween.Play();
        }
        else
        {
            m_tween.Stop();
        }
    }

    void ShowBtnTween(int _type)
    {
        int idx = WpnTypeToIndex(_type);
        var btn = m_wpnBtnList.GetChildAt(idx).asCom;
        btn.GetController("equipCtrl").SetSelectedIndex(1);
        btn.GetTransition("show").Play();
        m_lastBtn = idx;
    }

    void HideBtnTween()
    {
        var btn = m_wpnBtnList.GetChildAt(m_lastBtn).asCom;
        btn.GetController("equipCtrl").SetSelectedIndex(1);
        btn.GetTransition("hide").Play(() => { btn.GetController("equipCtrl").SetSelectedIndex(0); });
    }

    int IndexToWpnType(int _index)
    {
        // The buttons cover odd types only: indices 0, 1 and 2 map to types 1, 3 and 5.
        return _index * 2 + 1;
    }

    int WpnTypeToIndex(int _type)
    {
        // Inverse of IndexToWpnType: type 5 gives index 2, and through integer division an even
        // type 4 also gives index 1.
        return (_type - 1) / 2;
    }

    void Click()
    {
        // Offered only below the maximum level; on confirm it opens shop tab 0 and closes
        // WeaponUI.
        if (m_curWpn.Level < m_curWpn.GetMaxLv())
        {
            GameUtils.ShowConfirmBox($"材料不足，是否前往获取", (bool succ) =>
            {
                if (succ)
                {
                    GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 0);
                    GameUtils.UiMgr.CloseUI<WeaponUI>();
                }
            }, "确定", "取消");
        }
    }

    Controller m_showCtrl;
    Controller m_btnCtrl;
    Controller m_arrowCtrl;

    GLoader m_icon;
    GList m_wpnBtnList;
    GList m_matList;
    GList m_propList;

    GProgressBar m_masterProgress;

    GObject m_desc;
    GObject m_masterPoint;
    GObject m_forgePoint;
    GObject m_masterLv;
    GObject m_name;
    GObject m_buildBtn;
    GObject m_Btn;
    GObject m_equipBtn;
    GObject m_leftBtn;
    GObject m_rightBtn;
    GObject m_uplevelBtn;

    Transition m_tween;

    WeaponData m_curWpn;

    /// <summary>
    /// The table row of the level after m_curWpn's: what reaching it costs and gives. Rows are
    /// listed from level 1, so the current level is the next row's index.
    /// </summary>
    CSV.Weapon.line NextLevelRow
    {
        get { return GenericDataHolder.WpnDic[m_curWpn.Type][m_curWpn.Level]; }
    }
    WeaponUI m_parent;
    List<ItemInfo> m_mats;
    List<AttrType> m_curProp = new List<AttrType>();
    Attr m_curAttr;

    /// <summary>
    /// Set by Refresh and cleared by RenderMaterials; it stays true only if every listed material
    /// is in stock.
    /// </summary>
    bool m_matEnough;
    /// <summary>
    /// Whether m_curWpn came from OwnedWpns; SetPreview chooses its text from it.
    /// </summary>
    bool m_ownedWpn;
    int m_previewLv; // used to preview the weapon
    /// <summary>
    /// Index in m_wpnBtnList of the button whose equipCtrl was last set, read by HideBtnTween.
    /// </summary>
    int m_lastBtn;

    FguiWrapper m_wpnDownWrapper;
    FguiWrapper m_wpnUpWrapper;
    FguiWrapper m_updateWrapper;
    FguiWrapper m_btnWrapper;

    /// <summary>
    /// Page indices of btnCtrl, chosen in Refresh and read by ClickBuild.
    /// </summary>
    enum BtnType
    {
        Build = 0,
        Forge = 1,
        LackMat = 2,
        Max = 3,
    }

    /// <summary>
    /// Page indices of showCtrl, chosen in Refresh.
    /// </summary>
    enum ShowType
    {
        Unequip = 0,
        Equipped = 1,
        CanForge = 2,
        UnForge = 3,
    }
}

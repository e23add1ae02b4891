/*
 * The shop window. LoadSubPanel collects the distinct label types from the shop CSV into an
 * ordered map and opens the tab matching a requested type. Switching a tab or sub-tab refills
 * m_curItems from GenericDataHolder.ShopDic, dropping unique items already sold. LoadData then
 * drives either the big-item list (tab position 2) or the normal list. Clicking a row opens the
 * buy overlay through SwitchPanel and clears the previous row's highlight through m_lastSelect.
 * The "RefreshShopItems" global event reloads the current tab while keeping the scroll position.
 */
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopUI : UIBase
{
  /// <summary>
  /// Rows shown in the active list; every renderer indexes into this, so numItems must be set from
  /// its Count after each refill.
  /// </summary>
  private List<ShopItemData> m_curItems = new List<ShopItemData>();
  private Controller m_listCtrl;
  private Controller m_panelCtrl;
  private GList m_labelList;
  private GList m_subLabelList;
  private GList m_itemList;
  private GList m_itemMidList;
  private GList m_itemBigList;
  private BuyComp m_buyPanel;
  private SkinComp m_skinPanel;
  private GComponent m_spritePanel;
  private GComponent m_acquirePanel;
  private ShopLabelConfig m_subLabelCfg;
  /// <summary>
  /// Maps tab position to label type, in first-seen CSV order with no repeated types.
  /// </summary>
  private Dictionary<int, int> m_showLabels;
  /// <summary>
  /// A tab position (key of m_showLabels), not a label type.
  /// </summary>
  private int m_curLabel;
  /// <summary>
  /// 0 means all sub-labels of the tab are merged; any other value selects one sub-label key.
  /// </summary>
  private int m_curSubLabel;
  /// <summary>
  /// Row index currently highlighted, or -1 for none.
  /// </summary>
  private int m_lastSelect;
  private GTextField m_diamond;
  private GTextField m_energy;
  private GTextField m_coin;

  public override void SetPackageItemExtension()
  {
    GameUtils.SetPackageItemExtension<ShopUI, ShopItem>(this);
    GameUtils.SetPackageItemExtension<ShopUI, ShopItemMid>(this);
    GameUtils.SetPackageItemExtension<ShopUI, ShopItemBig>(this);
    GameUtils.SetPackageItemExtension<ShopUI, BuyComp>(this);
    GameUtils.SetPackageItemExtension<ShopUI, SkinComp>(this);
  }

  public override void OnGetComp()
  {
    this.SetParameters(true, false, false, false, false, false, false, EffectsMgr.ins.UILoadingTime, UiBgType.Big, string.Empty);
    base.OnGetComp();
    this.m_listCtrl = this.mainComp.GetController("listCtrl");
    this.m_panelCtrl = this.mainComp.GetController("panelCtrl");
    this.m_labelList = this.mainComp.GetChild("labelList").asList;
    this.m_subLabelList = this.mainComp.GetChild("subLabelList").asList;
    this.m_itemList = this.mainComp.GetChild("itemList").asList;
    this.m_itemMidList = this.mainComp.GetChild("itemMidList").asList;
    this.m_itemBigList = this.mainComp.GetChild("itemBigList").asList;
    this.m_diamond = this.mainComp.GetChild("diamond").asTextField;
    this.m_energy = this.mainComp.GetChild("energy").asTextField;
    this.m_coin = this.mainComp.GetChild("coin").asTextField;
    this.m_buyPanel = (BuyComp) this.mainComp.GetChild("buyPanel");
    this.m_skinPanel = (SkinComp) this.mainComp.GetChild("skinPanel");
    this.m_spritePanel = this.mainComp.GetChild("spritePanel").asCom;
    this.m_acquirePanel = this.mainComp.GetChild("acquirePanel").asCom;
  }

  public override void RegisterAllMessages()
  {
    base.RegisterAllMessages();
    this.m_labelList.onClickItem.Set(new EventCallback1(this.OnSwitchLabel));
    this.m_subLabelList.onClickItem.Set(new EventCallback1(this.OnSwitchSubLabel));
    // Besides the base close behaviour, closing sets DeadUI.stop.
    this.closeBtn.onClick.Add((EventCallback0) (() => DeadUI.stop = true));
    // Each Register here is paired with the Unregister below; a new delegate for the same method
    // on this instance compares equal, so removal matches.
    vp_GlobalEvent.Register("RefreshShopItems", new vp_GlobalCallback(this.RefreshCurType));
  }

  public override void UnregisterAllMessages()
  {
    base.UnregisterAllMessages();
    this.m_labelList.onClickItem.Clear();
    this.m_subLabelList.onClickItem.Clear();
    vp_GlobalEvent.Unregister("RefreshShopItems", new vp_GlobalCallback(this.RefreshCurType));
  }

  public override void LoadSubPanel(int _index)
  {
    // Rebuilt on every load: CSV rows with labels 1, 1, 3, 2 give {0:1, 1:3, 2:2}.
    this.m_showLabels = new Dictionary<int, int>();
    int key = 0;
    for (int index = 0; index < CSV.Shop.Instance().num(); ++index)
    {
      int num = CSV.Shop.Instance().getInt(index, "label");
      if (!this.m_showLabels.ContainsValue(num))
        this.m_showLabels.Add(key++, num);
    }
    // The -1 sentinels keep SwitchLabel's same-tab early return from skipping the first load.
    this.m_curLabel = -1;
    this.m_curSubLabel = -1;
    this.m_subLabelCfg = CustomVars.Instance.SHOP_LABEL_CONFIG;
    // _index is a label type; it becomes a position, and an unknown type falls back to position 0.
    this.SwitchLabel(this.FindLabelIndexByType(_index));
    this.m_labelList.itemRenderer = new ListItemRenderer(this.RenderLabels);
    this.m_labelList.numItems = this.m_showLabels.Count;
    // Set after numItems so the highlighted tab matches the position SwitchLabel chose.
    this.m_labelList.selectedIndex = this.m_curLabel;
    this.RefreshText();
  }

  /// <summary>
  /// Returns the first position whose type equals _type; both a miss and a match at the first
  /// position give 0.
  /// </summary>
  private int FindLabelIndexByType(int _type)
  {
    foreach (KeyValuePair<int, int> showLabel in this.m_showLabels)
    {
      if (_type == showLabel.Value)
        return showLabel.Key;
    }
    return 0;
  }

  /// <summary>
  /// Clears the stored highlight because the rows are rebuilt, then reloads without scrolling back
  /// to the top.
  /// </summary>
  private void RefreshCurType()
  {
    this.m_lastSelect = -1;
    this.LoadData(this.m_curLabel, false);
  }

  /// <summary>
  /// _label is a tab position and is mapped to its type for ShopDic, whose inner dictionary is
  /// keyed by sub-label; a type missing from ShopDic makes the indexer throw KeyNotFoundException.
  /// </summary>
  private void LoadData(int _label, bool _resetScroll = true)
  {
    int label = this.m_showLabels[_label];
    if (this.m_curSubLabel == 0)
    {
      this.m_curItems.Clear();
      // Sub-label 0 concatenates every sub-label's list in the inner dictionary's enumeration
      // order.
      foreach (KeyValuePair<int, List<ShopItemData>> keyValuePair in GenericDataHolder.ShopDic[label])
      {
        List<ShopItemData> shopItemDataList = keyValuePair.Value;
        for (int index = 0; index < shopItemDataList.Count; ++index)
          this.ShowListAnalyze(label, shopItemDataList[index]);
      }
    }
    else
    {
      this.m_curItems.Clear();
      // An unknown sub-label leaves the list empty rather than failing.
      if (GenericDataHolder.ShopDic[label].ContainsKey(this.m_curSubLabel))
      {
        for (int index = 0; index < GenericDataHolder.ShopDic[label][this.m_curSubLabel].Count; ++index)
          this.ShowListAnalyze(label, GenericDataHolder.ShopDic[label][this.m_curSubLabel][index]);
      }
    }
    // True only when m_curLabel is 2: the big list, on listCtrl page 2, is used; every other tab
    // uses the normal list on page 0.
    if (this.m_curLabel + 6 == 8)
    {
      this.m_itemBigList.itemRenderer = new ListItemRenderer(this.RenderBigItems);
      this.m_itemBigList.numItems = this.m_curItems.Count;
      if (_resetScroll)
        this.m_itemBigList.ScrollToView(0);
      this.m_listCtrl.SetSelectedIndex(2);
    }
    else
    {
      this.m_itemList.itemRenderer = new ListItemRenderer(this.RenderItems);
      this.m_itemList.numItems = this.m_curItems.Count;
      // The normal list scrolls only when it has rows; the big list above scrolls even when it is
      // empty.
      if (_resetScroll && this.m_curItems.Count > 0)
        this.m_itemList.ScrollToView(0);
      this.m_listCtrl.SetSelectedIndex(0);
    }
  }

  private void ShowListAnalyze(int _label, ShopItemData _data)
  {
    // Keeps every non-unique item, and a unique item only while SaveManager reports it unsold.
    if (_data.IsUnique && !Singleton<SaveManager>.Instance.IsUniqueItemSold(_data.Id) || !_data.IsUnique)
      this.m_curItems.Add(_data);
  }

  /// <summary>
  /// Reselecting the same tab does nothing. A new tab resets to sub-label 0 (all) before loading,
  /// so it opens on the merged view.
  /// </summary>
  private void SwitchLabel(int _label)
  {
    if (this.m_curLabel == _label)
      return;
    this.m_curLabel = _label;
    this.m_curSubLabel = 0;
    this.m_lastSelect = -1;
    this.LoadData(this.m_curLabel);
    this.m_subLabelList.apexIndex = 0;
    this.m_subLabelList.itemRenderer = new ListItemRenderer(this.RenderSubLabels);
    // Sub-tab count comes from the config entry indexed by label type, not by tab position.
    this.m_subLabelList.numItems = this.m_subLabelCfg.Labels[this.m_showLabels[this.m_curLabel]].SubNames.Length;
    this.m_subLabelList.selectedIndex = this.m_curSubLabel;
  }

  private void OnSwitchLabel(EventContext context)
  {
    // Ignores clicks whose item is not a button.
    if (((GObject) context.data).asButton == null)
      return;
    this.SwitchLabel(this.m_labelList.selectedIndex);
  }

  private void OnSwitchSubLabel(EventContext context)
  {
    if (((GObject) context.data).asButton == null)
      return;
    // Scrolls the clicked sub-tab to the front of the list before loading it.
    this.m_subLabelList.apexIndex = this.m_subLabelList.selectedIndex;
    this.SwitchSubLabel(this.m_subLabelList.selectedIndex);
  }

  private void SwitchSubLabel(int _subLabel)
  {
    if (this.m_curSubLabel == _subLabel)
      return;
    this.m_curSubLabel = _subLabel;
    this.m_lastSelect = -1;
    this.LoadData(this.m_curLabel);
  }

  /// <summary>
  /// Enum values double as panelCtrl page indices (Null 0, Buy 1, Skin 2, Sprite 3, Acquire 4).
  /// Null and Acquire only flip the page. Buy and Skin hand their panel a callback that returns to
  /// Null. Skin's buy callback opens Acquire with the same item and the chosen amount.
  /// </summary>
  private void SwitchPanel(ShopUI.PanelType _type, ShopItemData _data = null, int _num = 0)
  {
    this.m_panelCtrl.SetSelectedIndex((int) _type);
    switch (_type)
    {
      case ShopUI.PanelType.Buy:
        this.m_buyPanel.Init(_data, _num, (Action) (() => this.SwitchPanel(ShopUI.PanelType.Null)));
        break;
      case ShopUI.PanelType.Skin:
        this.m_skinPanel.Init(_data, (Action) (() => this.SwitchPanel(ShopUI.PanelType.Null)), (Action<int>) (i => this.SwitchPanel(ShopUI.PanelType.Acquire, _data, i)));
        break;
      case ShopUI.PanelType.Sprite:
        EventListener listener = this.m_spritePanel.GetChild("closeBtn").onClick;
        listener.Add((EventCallback0) (() =>
        {
          this.SwitchPanel(ShopUI.PanelType.Null);
          // Clear drops every listener on that close button, including this one, so reopening adds
          // a single fresh handler.
          listener.Clear();
        }));
        break;
    }
  }

  private void RenderLabels(int index, GObject obj)
  {
    GComponent asCom = obj.asCom;
    int num = this.m_showLabels[index];
    // Icon names are the type plus "_d" or "_l": type 4 gives "4_d" and "4_l".
    asCom.GetChild("NoSelect").asLoader.url = IconManager.GetUrlByFairyAtals("ShopUI", string.Format("{0}_d", (object) num));
    asCom.GetChild("Select").asLoader.url = IconManager.GetUrlByFairyAtals("ShopUI", string.Format("{0}_l", (object) num));
    // newCtrl switches to page 1 only for label type 8.
    asCom.GetController("newCtrl").SetSelectedIndex(this.m_showLabels[index] == 8 ? 1 : 0);
  }

  private void RenderSubLabels(int index, GObject obj)
  {
    GComponent asCom = obj.asCom;
    // Icon name is "{prefix}_{index}_d/_l" where the prefix is 0 for the first sub-tab: type 5
    // gives "0_0_d" at index 0 and "5_2_d" at index 2.
    asCom.GetChild("NoSelect").asLoader.url = IconManager.GetUrlByFairyAtals("ShopUI", string.Format("{0}_{1}_d", (object) this.SpecialLabel(this.m_showLabels[this.m_curLabel], index), (object) index));
    asCom.GetChild("Select").asLoader.url = IconManager.GetUrlByFairyAtals("ShopUI", string.Format("{0}_{1}_l", (object) this.SpecialLabel(this.m_showLabels[this.m_curLabel], index), (object) index));
    // zhe page 1 appears only on sub-tab 2 of tab position 2.
    asCom.GetController("zhe").SetSelectedIndex(this.m_curLabel != 2 ? 0 : (index == 2 ? 1 : 0));
  }

  /// <summary>
  /// The row has already highlighted itself, so the callback opens Buy with the row's count, clears
  /// the old row and remembers the new one.
  /// </summary>
  private void RenderItems(int index, GObject obj) => ((ShopItem) obj).Refresh(this.m_curItems[index], index, (Action<ShopItemData, int, int>) ((itemData, num, idx) =>
  {
    this.SwitchPanel(ShopUI.PanelType.Buy, itemData, num);
    this.DoUnselect(this.m_lastSelect);
    this.m_lastSelect = idx;
  }));

  private void RenderMidItems(int index, GObject obj) => ((ShopItemMid) obj).Refresh(this.m_curItems[index], index, (Action<ShopItemData, int>) ((itemData, idx) =>
  {
    this.SwitchPanel(ShopUI.PanelType.Skin, itemData);
    this.DoUnselect(this.m_lastSelect);
    this.m_lastSelect = idx;
  }));

  private void RenderBigItems(int index, GObject obj) => ((ShopItemBig) obj).Refresh(this.m_curItems[index], index, (Action<ShopItemData, int, int>) ((itemData, num, idx) =>
  {
    this.SwitchPanel(ShopUI.PanelType.Buy, itemData, num);
    this.DoUnselect(this.m_lastSelect);
    this.m_lastSelect = idx;
  }));

  /// <summary>
  /// Uses the same position-2 test as LoadData to pick which list's child to unhighlight; -1 means
  /// nothing is highlighted.
  /// </summary>
  private void DoUnselect(int _index)
  {
    if (_index < 0)
      return;
    if (this.m_curLabel + 6 == 8)
      ((ShopItemBig) this.m_itemBigList.GetChildAt(_index)).SetSelect(false);
    else
      ((ShopItem) this.m_itemList.GetChildAt(_index)).SetSelect(false);
  }

  /// <summary>
  /// The first sub-tab always uses prefix 0 and the others use the label type.
  /// </summary>
  private int SpecialLabel(int _label, int _index) => _index == 0 ? 0 : _label;

  private bool IsBigItem() => this.m_curLabel == 2 || this.IsSprite();

  /// <summary>
  /// True only on tab position 3 with the merged sub-label view.
  /// </summary>
  private bool IsSprite() => this.m_curLabel == 3 && this.m_curSubLabel == 0;

  /// <summary>
  /// Shows current diamond, energy and coin totals; other code calls it to update them.
  /// </summary>
  public void RefreshText()
  {
    this.m_diamond.text = StringTool.toString(GameUtils.GetCurrency(AssetType.DIAMOND));
    this.m_energy.text = StringTool.toString(GameUtils.GetCurrency(AssetType.ENEGY));
    this.m_coin.text = StringTool.toString(GameUtils.GetCurrency(AssetType.COIN));
  }

  /// <summary>
  /// Order matters: each value is cast to a panelCtrl page index.
  /// </summary>
  private enum PanelType
  {
    Null,
    Buy,
    Skin,
    Sprite,
    Acquire,
  }
}

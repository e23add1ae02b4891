/*
 * A bag screen with three tabs (armor, materials, other items) that share one list of ArmorBagSlot
 * cells. Refresh swaps the list's itemRenderer and item count for each tab. The armor tab also
 * runs batch resolve. BatchResolve puts the armor slots into resolve mode, and slot clicks come
 * back through ResolveNumCalc into m_resolveSelDic, keyed by list child index. SwitchAllSelect
 * fills that dictionary for all unlocked armor, and DoResolve collects the selected ArmorData and
 * hands it to ArmorManager. The global events "SlotRefreshed" and "ArmorResolveRefresh" redraw the
 * slots and reload the tab after a resolve.
 */
using FairyGUI;
using UnityEngine;
using System;
using System.Collections.Generic;

public class BagPanel : UISubPanel
{
  /// <summary>
  /// Refresh casts the tab index to this enum, so the order must match the entries of labList.
  /// </summary>
  private enum BagType
  {
    Armor,
    Mat,
    Other
  }

  /// <summary>
  /// Used as btnCtrl page indices. Null is chosen on the Mat and Other tabs, where batch resolve
  /// does not apply.
  /// </summary>
  private enum BtnType
  {
    Resolve,     // 批量分解未选择
    ResUnselect, // 批量分解选择中，但是没有选任何装备
    ResSelect,   // 批量分解选择中，选中了装备
    Null
  }

  private Controller                          m_btnCtrl;
  private GList                               m_list;
  private GList                               m_labelList;
  private GObject                             m_slotNum;
  private GObject                             m_resolveBtn;
  private GObject                             m_yesBtn;
  private GObject                             m_noBtn;
  private GButton                             m_allBtn;
  private int                                 m_curLab;
  /// <summary>
  /// Maps a list child index to whether that slot is selected for resolve. A false value is kept
  /// after deselection and counts as unselected.
  /// </summary>
  private Dictionary<int, bool>               m_resolveSelDic;
  private List<ArmorData>                     m_bagArmors;
  private List<ItemEntity>                    m_items;

  public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
  {
    base.ConstructFromXML(cxml);

    m_btnCtrl     = GetController("btnCtrl");
    m_list        = GetChild("list").asList;
    m_labelList   = GetChild("labList").asList;
    m_slotNum     = GetChild("slotNum");
    m_resolveBtn  = GetChild("resolveBtn");
    m_yesBtn      = GetChild("yesBtn");
    m_noBtn       = GetChild("noBtn");
    m_allBtn      = GetChild("allBtn").asButton;
  }

  public override void RegisterAllMessages()
  {
    base.RegisterAllMessages();

    // Set replaces any existing item-click handler, whereas the buttons below use Add.
    m_labelList.onClickItem.Set(OnSwitchLab);
    m_resolveBtn.onClick.Add(BatchResolve);
    m_yesBtn.onClick.Add(DoResolve);
    m_noBtn.onClick.Add(Cancel);
    m_allBtn.onClick.Add(SwitchAllSelect);
    vp_GlobalEvent.Register("SlotRefreshed", RefreshArmorSlot);
    vp_GlobalEvent<int>.Register("ArmorResolveRefresh", ResolveRefresh);
  }

  public override void UnregisterAllMessages()
  {
    base.UnregisterAllMessages();
    m_labelList.onClickItem.Clear();
    m_resolveBtn.onClick.Clear();
    m_yesBtn.onClick.Clear();
    m_noBtn.onClick.Clear();
    m_allBtn.onClick.Clear();
    vp_GlobalEvent.Unregister("SlotRefreshed", RefreshArmorSlot);
    vp_GlobalEvent<int>.Unregister("ArmorResolveRefresh", ResolveRefresh);
  }

  public override void Init(object _obj = null)
  {
    base.Init(null);
    // Setting m_curLab to -1 gets Refresh(0) past its same-tab check, so the armor tab reloads
    // every time the panel opens.
    m_curLab = -1;
    Refresh(0);
  }

  private void OnSwitchLab(EventContext context)
  {
    GButton btn = (context.data as GObject).asButton;
    // Clicks on list items that are not buttons are ignored.
    if (btn == null) return;
    Refresh(m_labelList.selectedIndex);
  }

  public override void Reset(object _obj = null)
  {
    m_curLab = -1;
    Refresh(0);
  }

  private void Refresh(int _type)
  {
    // A second click on the current tab does nothing, so selections made there are kept.
    if (m_curLab == _type)
    {
      return;
    }

    m_curLab              = _type;
    // Keeps the tab highlight in step when Refresh is called from Init or Reset rather than from a
    // click.
    m_labelList.selectedIndex   = _type;
    switch ((BagType)_type)
    {
      case BagType.Armor:
        RefreshArmorData();
        break;
      case BagType.Mat:
        m_btnCtrl.SetSelectedIndex((int)BtnType.Null);
        RefreshMatData();
        break;
      case BagType.Other:
        m_btnCtrl.SetSelectedIndex((int)BtnType.Null);
        RefreshItemData();
        break;
    }
  }

  private void RefreshArmorData()
  {
    m_bagArmors                 = Singleton<BagMgr>.Instance.GetBagArmors();
    m_btnCtrl.SetSelectedIndex((int)BtnType.Resolve);
    // A fresh dictionary drops any earlier resolve selection each time armor data reloads.
    m_resolveSelDic             = new Dictionary<int, bool>();
    RefreshArmorSlot();
  }

  private void RefreshArmorSlot()
  {
    int ownedNum                  = Singleton<BagMgr>.Instance.OwnedSlotNum;
    // The counter shows armor count over owned slots, not over MaxSlotNum.
    m_slotNum.text                = string.Format("{0}/{1}", m_bagArmors.Count, ownedNum);
    // The cell layout is armor first, then empty owned slots, then locked ones. With 12 armors, 30
    // owned slots and a maximum of 50, cells 0–11 show armor, 12–29 are empty and 30–49 are
    // locked. ownedNum is captured here, so a change to it needs another call, which the
    // "SlotRefreshed" event provides.
    m_list.itemRenderer           = (int index, GObject obj) =>
    {
      ArmorBagSlot slot           = obj as ArmorBagSlot;

      if (index < m_bagArmors.Count)
      {
        slot.SetData(m_bagArmors[index], index, ResolveNumCalc);
      }
      else if (index < ownedNum)
      {
        slot.SetEmty();
      }
      else
      {
        slot.SetLock();
      }
    };
    // Assigning numItems makes the list render its items through the renderer set above, so the
    // renderer has to be assigned first.
    m_list.numItems               = Singleton<BagMgr>.Instance.MaxSlotNum;
    m_list.ScrollToView(0);
  }

  private void RefreshMatData()
  {
    m_items             = new List<ItemEntity>();
    List<ItemEntity> _mats;
    Dictionary<int, List<ItemEntity>> _categoryList = GameUtils.ItemMgr.CategoryBag;
    // Only the entries under category key 1 are listed. RefreshItemData excludes that category, so
    // the two tabs never show the same item.
    if (_categoryList.TryGetValue(1, out _mats))
    {
      for (int i = 0; i < _mats.Count; i++)
      {
        // Entries with a zero count are left out of the list.
        if (_mats[i].Count > 0)
        {
          m_items.Add(_mats[i]);
        }
      }
    }

    m_list.itemRenderer = (int index, GObject obj) =>
    {
      ArmorBagSlot slot       = obj as ArmorBagSlot;

      if (index < m_items.Count)
      {
        slot.SetData(m_items[index]);
      }
      else
      {
        slot.SetEmty();
      }
    };

    // The grid always shows at least 20 cells. With 7 items there are 7 filled cells and 13 empty
    // ones; with 25 items there are 25 cells and none empty.
    if (m_items.Count <= 20)
    {
      m_list.numItems = 20;
    }
    else
    {
      m_list.numItems = m_items.Count;
    }

    m_list.ScrollToView(0);
  }

  private void RefreshItemData()
  {
    m_items       = new List<ItemEntity>();
    List<ItemEntity> _bagItems = GameUtils.ItemMgr.BagItems;
    for (int i = 0; i < _bagItems.Count; i++)
    {
      // An item is kept when its type passes BagShowType, its category is not 1 and its count is
      // above zero.
      if (BagShowType((int)_bagItems[i].Data.type)
        && (int)_bagItems[i].Data.category != 1 
        && _bagItems[i].Count > 0)
      {
        m_items.Add(_bagItems[i]);
      }
    }

    m_list.itemRenderer = (int index, GObject obj) =>
    {
      ArmorBagSlot slot   = obj as ArmorBagSlot;
      if (index < m_items.Count)
      {
        slot.SetData(m_items[index]);
      }
      else
      {
        slot.SetEmty();
      }
    };

    if (m_items.Count <= 20)
    {
      m_list.numItems = 20;
    }
    else
    {
      m_list.numItems = m_items.Count;
    }

    m_list.ScrollToView(0);
  }

  private void BatchResolve()
  {
    // The select-all button is unchecked and the selections are cleared, so each batch starts with
    // nothing chosen.
    m_allBtn.selected       = false;
    m_resolveSelDic.Clear();
    m_btnCtrl.SetSelectedIndex((int)BtnType.ResUnselect);
    // Only the first m_bagArmors.Count children hold armor, so the empty and locked cells are
    // never switched to resolve mode.
    for (int i = 0; i < m_bagArmors.Count; i++)
    {
      ArmorBagSlot slot     = m_list.GetChildAt(i) as ArmorBagSlot;
      slot.SetResolveStatus(true);
    }
  }

  /// <summary>
  /// Clears the selections and sends each armor slot out of resolve mode; selected slots go back to
  /// Armor.
  /// </summary>
  private void Cancel()
  {
    m_resolveSelDic.Clear();
    m_btnCtrl.SetSelectedIndex((int)BtnType.Resolve);
    for (int i = 0; i < m_bagArmors.Count; i++)
    {
      ArmorBagSlot slot     = m_list.GetChildAt(i) as ArmorBagSlot;
      slot.SetResolveStatus(false);
    }
  }

  private void DoResolve()
  {
    List<ArmorData> _armors = new List<ArmorData>();
    foreach (var item in m_resolveSelDic)
    {
      if (item.Value)
      {
        // The dictionary key is the child index that the slot reported, so the ArmorData is read
        // back from that same cell.
        ArmorBagSlot slot = m_list.GetChildAt(item.Key) as ArmorBagSlot;
        _armors.Add(slot.Data);
        GameUtils.BattleUi.m_activityflag.visible = false;
      }
    }

    if (_armors.Count > 0)
    {
      // Cancel resets the slots and the dictionary before the manager call, and _armors already
      // holds the collected data. The list reloads afterwards when "ArmorResolveRefresh" arrives.
      Cancel();

      GameUtils.GetModule<ArmorManager>().BatchResolve(_armors);
    }
    else
    {
      GameUtils.ShowTips("没有选择任何可以分解的装备！");
    }
  }

  /// <summary>
  /// The callback given to each armor slot. It records the slot's state, then recounts.
  /// </summary>
  private void ResolveNumCalc(int index, bool selected)
  {
    GameUtils.AddOrSet(m_resolveSelDic, index, selected);
    ResolveNumCalc();
  }

  /// <summary>
  /// Counts the true entries and turns btnCtrl to ResSelect if any are selected, or to ResUnselect
  /// if none are.
  /// </summary>
  private void ResolveNumCalc(bool changeBtnStatus = true)
  {
    int _resolveNum     = 0;
    foreach (var item in m_resolveSelDic)
    {
      if (item.Value)
      {
        _resolveNum++;
      }
    }
    m_btnCtrl.SetSelectedIndex(_resolveNum > 0 ? (int)BtnType.ResSelect : (int)BtnType.ResUnselect);

    if (changeBtnStatus)
    {
      // The select-all box is checked once every armor is selected. SwitchAllSelect passes false:
      // with 5 armors of which 1 is locked, select-all records 4, and 4 >= 5 fails, which would
      // uncheck the box.
      m_allBtn.selected = _resolveNum >= m_bagArmors.Count;
    }
  }

  private void ResolveRefresh(int _point)
  {
    // Shows the points gained, colored green, then reloads the armor tab, which also drops any
    // selection.
    GameUtils.ShowUiTxt(string.Format("洗炼尘+{0}", GameUtils.uiToColor(StringTool.toString(_point), "#22CA2F")));
    RefreshArmorData();
  }

  /// <summary>
  /// By the time this click handler runs, m_allBtn.selected has already taken its new state, and
  /// every unlocked slot copies it.
  /// </summary>
  private void SwitchAllSelect()
  {
    m_resolveSelDic.Clear();
    for (int i = 0; i < m_bagArmors.Count; i++)
    {
      ArmorBagSlot slot     = m_list.GetChildAt(i) as ArmorBagSlot;

      // Locked armor gets no entry in the dictionary, so it is never counted or resolved.
      if (slot.Data.IsLock)
      {
        continue;
      }

      slot.SwitchResolveSelect(m_allBtn.selected);
      GameUtils.AddOrSet(m_resolveSelDic, i, m_allBtn.selected);
    }

    ResolveNumCalc(false);
  }

  private bool BagShowType(int _type)
  {
    ItemType _itemType  = (ItemType)_type;
    return _itemType != ItemType.Currency 
      && _itemType != ItemType.Consumables 
      && _itemType != ItemType.Special;
  }
}

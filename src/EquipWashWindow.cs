/*
 * Drives an armor rebuild screen. RebuildPanel fills a virtual list of RebuildSlot cells from the
 * bag's armors, shows the picked armor's attributes with their current and maximum values, and
 * lets the player pick one attribute to rebuild. Clicking an armor cell calls back into the panel,
 * which stores that slot's ArmorData in m_data, redraws the large preview slot and fills the
 * attribute list. Picking an attribute sets m_selectAttrIndex and the cost text. The rebuild
 * button then compares the count of item 10005 with the armor's rebuild cost, opens RebuildWindow
 * and spends the items.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

/// <summary>
/// Keeps the current selection in m_data, m_lastSelect and m_selectAttrIndex, and Refresh resets
/// all three together.
/// </summary>
public class RebuildPanel : UISubPanel
{
    private Controller m_showCtrl;
    private Controller m_btnCtrl;
    private GComponent m_showSlot;
    private GLoader m_showSlotTag;
    private GList m_armorList;
    private GList m_attrList;
    private GObject m_cost;
    private GObject m_pointNum;
    private GObject m_slotNum;
    private GObject m_rebuildBtn;

    /// <summary>
    /// Snapshot taken in Refresh. The "SlotRefreshed" event redraws the list from this same
    /// snapshot without reading the bag again.
    /// </summary>
    private List<ArmorData> m_bagArmors;
    private ArmorData m_data;
    /// <summary>
    /// Item index of the armor cell last shown as selected, or -1 when there is none;
    /// DoLastUnselect uses it to put that cell back to the plain armor look.
    /// </summary>
    private int m_lastSelect;
    /// <summary>
    /// Row of m_attrList picked for rebuilding, set from the list's selectedIndex;
    /// ResumeRebuildBtnState sets it back to -1.
    /// </summary>
    private int m_selectAttrIndex;
    private static Action<bool> amw;
    /// <summary>
    /// Looked up through GameUtils.GetModule on every access rather than stored.
    /// </summary>
    private ArmorManager m_mgr
    {
        get
        {
            return GameUtils.GetModule<ArmorManager>();
        }
    }

    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);
        m_showCtrl = GetController("showCtrl");
        m_btnCtrl = GetController("btnCtrl");
        m_showSlot = GetChild("showSlot").asCom;
        m_armorList = GetChild("armorList").asList;
        m_attrList = GetChild("attrList").asList;
        m_cost = GetChild("cost");
        m_pointNum = GetChild("pointNum");
        m_slotNum = GetChild("slotNum");
        m_rebuildBtn = GetChild("rebuildBtn");

        // A virtual list creates cells only for visible rows and reuses them, so item index and
        // child index differ; SwitchInfo and DoLastUnselect convert with ItemIndexToChildIndex.
        m_armorList.SetVirtual();
    }

    public override void RegisterAllMessages()
    {
        m_rebuildBtn.onClick.Add(StartRebuild);
        // Unregister must be given these same method groups to remove the handlers.
        vp_GlobalEvent.Register("SlotRefreshed", RefreshSlot);
        vp_GlobalEvent.Register("ArmorRebuildRefresh", ShowInfo);
    }

    public override void UnregisterAllMessages()
    {
        m_rebuildBtn.onClick.Clear();
        vp_GlobalEvent.Unregister("SlotRefreshed", RefreshSlot);
        vp_GlobalEvent.Unregister("ArmorRebuildRefresh", ShowInfo);
    }

    public override void Init<T>(T _parent)
    {
        // The base always receives a null parent, whatever _parent is passed in.
        base.Init<UIBase>(null);
        Refresh();
    }

    public override void Reset(object _obj = null)
    {
        Refresh();
    }

    public override void Refresh()
    {
        m_bagArmors = Singleton<BagMgr>.Instance.GetBagArmors();
        // m_data is cleared before SwitchSlotIconState runs, so the preview slot and its tag are
        // blanked; showCtrl and btnCtrl go back to page 0.
        m_data = null;
        m_lastSelect = -1;
        m_showCtrl.selectedIndex = 0;
        m_btnCtrl.selectedIndex = 0;

        SwitchSlotIconState();
        RefreshSlot();
        RefreshPointNum();
        ResumeRebuildBtnState();
    }

    //刷新洗炼装备背包列表，每次状态改变都需要刷新
    private void RefreshSlot()
    {
        int ownedNum = Singleton<BagMgr>.Instance.OwnedSlotNum;
        m_slotNum.text = string.Format("{0}/{1}", m_bagArmors.Count, ownedNum);
        // Example: 3 armors, OwnedSlotNum 5, MaxSlotNum 8 gives rows 0-2 as armor, rows 3-4 empty
        // and rows 5-7 locked.
        m_armorList.itemRenderer = delegate (int index, GObject obj)
        {
            RebuildSlot _slot = (RebuildSlot)obj;
            if (index < m_bagArmors.Count)
            {
                // Order matters: SwitchInfo loads the new armor, DoLastUnselect then resets the
                // old cell while m_lastSelect still holds its index, and only after that is
                // m_lastSelect moved to the new index.
                _slot.SetData(m_bagArmors[index], index, i =>
                {
                    SwitchInfo(i);
                    DoLastUnselect();
                    m_lastSelect = i;
                });
            }
            else if (index < ownedNum)
            {
                _slot.SetEmty();
            }
            else
            {
                _slot.SetLock();
            }
        };
        // The row count is the bag maximum, not the armor count; rows past ownedNum render as
        // locked.
        m_armorList.numItems = Singleton<BagMgr>.Instance.MaxSlotNum;
        m_armorList.ScrollToView(0);
    }
    
    //选择备选装备
    private void SwitchInfo(int _index)
    {
        // Reads the armor back from the clicked cell rather than from m_bagArmors.
        var _slot = (RebuildSlot)m_armorList.GetChildAt(m_armorList.ItemIndexToChildIndex(_index));
        m_data = _slot.Data;
        SwitchSlotIconState();
        ShowInfo();
    }
    
    //选择备选装备后刷新
    private void ShowInfo()
    {
        // Each row is unselected and its "show" controller set to page 0. Rows at or past
        // Attrs.Count are disabled and their texts blanked.
        for (int i = 0; i < m_attrList.numChildren; i++)
        {
            var _child = m_attrList.GetChildAt(i).asButton;
            var _name = _child.GetChild("name");
            var _curValue = _child.GetChild("curValue");
            var _maxValue = _child.GetChild("maxValue");
            _child.selected = false;
            _child.GetController("show").selectedIndex = 0;
            if (i >= m_data.Attrs.Count)
            {
                _child.enabled = false;
                _name.text = string.Empty;
                _curValue.text = string.Empty;
                _maxValue.text = string.Empty;
            }
            else
            {
                _child.enabled = true;
                int index;
                CSV.ArrayFloat _values;
                // Fixed attributes read the column fixSector{row+1} by position. Random ones read
                // randSector{attr enum value+1} and are tinted by quality. For example, fixed row
                // 0 reads fixSector1, and a random attribute whose enum value is 2 reads
                // randSector3. Element [1] of the read array is shown after MAX.
                if (m_data.Attrs[i].isFix)
                {
                    _name.text = Attr.TypeGetName(m_data.Attrs[i].attr);
                    _curValue.text = string.Format("+{0}",
                        Attr.TypeGetValueName(m_data.Attrs[i].attr, m_data.Attrs[i].value));
                    index = i + 1;
                    _values = CSV.Equip.Instance().getArrayFloatById(m_data.Id.toString(),
                        string.Format("fixSector{0}", index));
                    _maxValue.text =
                        string.Format("MAX+{0}", Attr.TypeGetValueName(m_data.Attrs[i].attr, _values[1]));
                }
                else
                {
                    _name.text = GameUtils.uiToQuaColor(Attr.TypeGetName(m_data.Attrs[i].attr), m_data.Quality);
                    _curValue.text = GameUtils.uiToQuaColor(
                        string.Format("+{0}", Attr.TypeGetValueName(m_data.Attrs[i].attr, m_data.Attrs[i].value)),
                        m_data.Quality);
                    index = (int) m_data.Attrs[i].attr + 1;
                    _values = CSV.Equip.Instance().getArrayFloatById(m_data.Id.toString(),
                        string.Format("randSector{0}", index));
                    _maxValue.text = string.Format("MAX+{0}",
                        Attr.TypeGetValueName(m_data.Attrs[i].attr, _values[1]));
                }
            }
        }

        // Set replaces any earlier handler, so repeated ShowInfo calls do not stack click
        // handlers.
        m_attrList.onClickItem.Set(__clickItem);
        // Simulates a click on row 0 after the handler has been set.
        m_attrList.GetChildAt(0).asButton.FireClick(true);
        m_attrList.GetChildAt(0).asButton.onClick.Call();
        // Page 1 of showCtrl shows the attribute area. The tag icon is redrawn last, after m_data
        // has been used.
        m_showCtrl.selectedIndex = 1;
        SwitchSlotTagIconState();
    }

    //每次切换洗练装备显示状态
    void SwitchSlotIconState()
    {
        var _slotIcon = m_showSlot.GetChild("icon").asLoader;
        var _slotBgIcon = m_showSlot.GetChild("bgIcon").asLoader;
        var _slotQuaIcon = m_showSlot.GetChild("quaIcon").asLoader;
        // m_showSlotTag is stored here. SwitchSlotTagIconState does nothing while that field is
        // null, so this assignment comes before the call.
        m_showSlotTag = m_showSlot.GetChild("tag").asLoader;
        SwitchSlotTagIconState();
        if (m_data == null)
        {
            _slotIcon.url = string.Empty;
            _slotBgIcon.url = string.Empty;
            _slotQuaIcon.url = string.Empty;
        }
        else
        {
            _slotIcon.url = IconManager.GetUrlByFairyAtals("EquipUiIcon", m_data.Icon + "_UI");
            _slotBgIcon.url = IconManager.GetEquipQualityBg(m_data.Quality);
            _slotQuaIcon.url = IconManager.GetQualityFrame(m_data.Quality);
        }
    }

    void SwitchSlotTagIconState()
    {
        // Clears the tag when no armor is chosen.
        if (m_showSlotTag != null)
        {
            if (m_data != null)
            {
                m_showSlotTag.url = IconManager.GetQualityTag(m_data.QualityTag());
            }
            else
            {
                m_showSlotTag.url = string.Empty;
            }
        }
    }

    //选择要洗炼的属性
    private void __clickItem(EventContext context)
    {
        var btn = ((GObject)context.data).asButton;
        if (btn != null)
        {
            // The cost text is white when the owned count of item 10005 covers the rebuild cost
            // and red otherwise; btnCtrl page 1 switches the button area.
            m_selectAttrIndex = m_attrList.selectedIndex;
            m_cost.text = GameUtils.uiToColor(m_data.CsvData.rebuild.toString(),
                GameUtils.ItemMgr.GetItemCount(10005) >= m_data.CsvData.rebuild ? "#ffffff" : "#ff0000");
            m_btnCtrl.selectedIndex = 1;
        }
    }
    
    //开始洗练
    private void StartRebuild()
    {
        // When the items are short, a tip is shown and then a confirm box. Choosing confirm opens
        // EquipGambleUI and closes WeaponUI.
        if (GameUtils.ItemMgr.GetItemCount(10005) < m_data.CsvData.rebuild)
        {
            GameUtils.ShowTips("洗炼尘不足！");
            GameUtils.ShowConfirmBox(string.Format("洗练尘不足，请分解装备获得，\n 是否前往神秘小屋获得装备"), result =>
            {
                if (result) //确定
                {
                    GameUtils.UiMgr.LoadSubPanel(UiType.EquipGambleUI,0);
                    GameUtils.UiMgr.CloseUI<WeaponUI>();
                }
            },"确定","取消");
        }
        else
        {
            // Rejects an index at or past the armor's attribute count before anything is spent.
            if (m_selectAttrIndex >= m_data.Attrs.Count)
            {
                debug.log("选择属性的索引错误！");
                return ;
            }

            // The cost is taken right after LoadUI is requested, not inside its callback. The dust
            // count and button state are then reset, so another attribute must be picked before
            // the next rebuild.
            GameUtils.UiMgr.LoadUI<RebuildWindow>((ui) => 
            { 
                ui.Show(m_data, m_selectAttrIndex);
            });
            
            GameUtils.ItemMgr.CostItem(10005, m_data.CsvData.rebuild);
            RefreshPointNum();
            ResumeRebuildBtnState();
        }
    }

    //选择备选列表后将之前装备的显示恢复默认
    private void DoLastUnselect()
    {
        // Nothing to undo when no cell was selected before, or when that cell has scrolled out and
        // has no child (negative child index).
        if (m_lastSelect < 0)
        {
            return;
        }
        int _childIndex = m_armorList.ItemIndexToChildIndex(m_lastSelect);
        if (_childIndex < 0)
        {
            return;
        }
        var _slot = (RebuildSlot) m_armorList.GetChildAt(_childIndex);
        _slot.SetUnSelect();
    }

    /// <summary>
    /// Clears the attribute choice, the cost text and every row's selected flag, and sets btnCtrl
    /// back to page 0.
    /// </summary>
    private void ResumeRebuildBtnState()
    {
        m_btnCtrl.selectedIndex = 0;
        m_cost.text = "0";
        m_selectAttrIndex = -1;
        for (int i = 0; i < m_attrList.numChildren; i++)
        {
            m_attrList.GetChildAt(i).asButton.selected = false;
        }
    }

    private void RefreshPointNum()
    {
        // Shows the current count of item 10005.
        m_pointNum.text = string.Format("当前洗炼尘数量: {0}", GameUtils.ItemMgr.GetItemCount(10005));
    }
}

/// <summary>
/// One cell of the armor list. The numeric values of ShowType double as showCtrl page indexes.
/// </summary>
public class RebuildSlot : UISubPanel
{
    private Controller m_showCtrl;
    private GObject m_btn;
    private GLoader m_icon;
    private GLoader m_quaIcon;
    private GLoader m_bgIcon;
    private ShowType m_curType;
    private GLoader m_TagIcon;
    private enum ShowType
    {
        Empty = 0,
        Armor = 1,
        Lock = 2,
        Select = 3
    }

    private ArmorData m_data;
    public ArmorData Data
    {
        get { return m_data; }
    }

    private int m_index;
    private Action<int> m_clickAct;
    
    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);
        m_showCtrl = GetController("showCtrl");
        m_btn = GetChild("btn");
        m_icon = GetChild("icon").asLoader;
        m_quaIcon = GetChild("quaIcon").asLoader;
        m_bgIcon = GetChild("bgIcon").asLoader;
        m_TagIcon = GetChild("tag").asLoader;
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_btn.onClick.Add(DoClickAct);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_btn.onClick.Clear();
    }

    /// <summary>
    /// Stores the item index and callback that DoClickAct hands back to the panel, loads the icons,
    /// then shows the armor state.
    /// </summary>
    public void SetData(ArmorData _data, int _index, Action<int> _clickAct)
    {
        m_data = _data;
        m_index = _index;
        m_clickAct = _clickAct;
        m_icon.url = IconManager.GetUrlByFairyAtals("EquipUiIcon", m_data.Icon + "_UI");
        m_quaIcon.url = IconManager.GetQualityFrame(m_data.Quality);
        m_bgIcon.url = IconManager.GetEquipQualityBg(m_data.Quality);
        m_TagIcon.url = IconManager.GetQualityTag(m_data.QualityTag());
        SetType(ShowType.Armor);
    }

    /// <summary>
    /// Leaves m_data as it was and changes only the shown state.
    /// </summary>
    public void SetEmty()
    {
        SetType(ShowType.Empty);
    }

    public void SetLock()
    {
        SetType(ShowType.Lock);
    }

    /// <summary>
    /// Returns a selected cell to the Armor state, so it reacts to clicks again.
    /// </summary>
    public void SetUnSelect()
    {
        SetType(ShowType.Armor);
    }

    void DoClickAct()
    {
        // Only the Armor state reacts to clicks. The callback runs first and the cell then
        // switches to Select, so further clicks are ignored until SetUnSelect runs.
        switch (m_curType)
        {
            case ShowType.Armor:
                m_clickAct(m_index);
                SetType(ShowType.Select);
                break;
            case ShowType.Empty:
            case ShowType.Lock:
            case ShowType.Select:
            default:
                break;
        }
    }

    void SetType(ShowType _type)
    {
        m_curType = _type;
        // The cast relies on the enum values matching the controller's page order.
        m_showCtrl.selectedIndex = (int) _type;
        // The tag is refreshed from m_data on every state change, and blanked when no data has
        // ever been set.
        if (m_data != null)
        {
            m_TagIcon.url = IconManager.GetQualityTag(m_data.QualityTag());
        }
        else
        {
            m_TagIcon.url = string.Empty;
        }

    }
}

/*
 * Renders one cell of the talent grid and turns clicks and drags on it into selection state.
 * SetData must run before anything else: it stores the data, grid index and owner callback, hides
 * every direction graphic, then either shows only the connectors of a blank cell or sets the
 * level, icon, lock-dependent background and drag permission of a real one. DoSelect, wired to the
 * button, and SelfSelect both switch to a selected page and derive an action button type from lock
 * state and level. UnSelect goes back to the unselected page, and OnUpgrade has the weapon manager
 * update the data and then redraws the cell.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using FairyGUI;

public class TalentItem : UISubPanel
{
    /// <summary>
    /// Pages of the "show" controller; the values are cast to int for SetSelectedIndex, so their
    /// order must match the controller's pages.
    /// </summary>
    enum ShowType
    {
        PassiveUnselect,
        ActiveUnselect,
        PassiveSelect,
        ActiveSelect,
        NotShow
    }

    Controller m_showCtrl;
    GLoader m_icon;
    GObject m_level;
    GObject m_btn;
    /// <summary>
    /// Indexed by ActiveType cast to int, so ActiveType must be 0 or 1 and match this order:
    /// pasLoader first, actLoader second.
    /// </summary>
    GLoader[] m_bgLoaders;

    /// <summary>
    /// Both groups are walked with the same index and indexed by the keys of Dirs, so conGroup
    /// needs at least as many entries as bgGroup.
    /// </summary>
    List<GObject> m_bgGroup;
    List<GObject> m_conGroup;

    TalentItemData m_data;
    public TalentItemData Data { get { return m_data; } }
    TalentItemData m_proData;
    WeaponManager m_mgr;
    /// <summary>
    /// Row and column of this cell in the panel's list; handed back unchanged to m_clickAct so the
    /// owner knows which cell was clicked.
    /// </summary>
    UniRx.Tuple<int, int> m_index;
    Action<UniRx.Tuple<int, int>, TalentBtnType> m_clickAct;
    /// <summary>
    /// Set by DoSelect and SelfSelect and cleared by SetData and UnSelect; DoSelect returns early
    /// while it is set.
    /// </summary>
    bool m_selected;

    public TalentItem() { }

    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);

        m_showCtrl = GetController("show");
        m_level = GetChild("level");
        m_btn = GetChild("btn");
        m_icon = GetChild("icon").asLoader;
        m_bgLoaders = new GLoader[] { GetChild("pasLoader").asLoader, GetChild("actLoader").asLoader };

        m_bgGroup = GameUtils.GetGroup(this, "bgGroup");
        m_conGroup = GameUtils.GetGroup(this, "conGroup");
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();

        this.onDragStart.Add(context =>
        {
            // PreventDefault stops the built-in drag of the cell itself, so only the
            // DragDropManager agent moves, carrying the icon and the skill id with its url as
            // payload; context.data is the touch id.
            context.PreventDefault();

            DragDropManager.inst.StartDrag(this, m_icon.url, new UniRx.Tuple<int, string>(m_data.SkillId, m_icon.url), (int)context.data);
        });
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();

        onDragStart.Clear();
    }

    public void SetData(WeaponManager _mgr, TalentItemData _data, UniRx.Tuple<int, int> _index, TalentItemData _proData, Action<UniRx.Tuple<int, int>, TalentBtnType> _clickAct)
    {
        m_mgr = _mgr;
        m_data = _data;
        m_index = _index;
        m_proData = _proData;
        m_clickAct = _clickAct;
        m_selected = false;

        // Cells are reused when the list re-renders, so every direction graphic is hidden first
        // and only those named in Dirs are shown again below.
        for (int i = 0; i < m_bgGroup.Count; i++)
        {
            m_bgGroup[i].visible = false;
            m_conGroup[i].visible = false;
        }

        // Blank cells show the NotShow page but still draw the connectors that pass through them;
        // clearing the click handler makes a click do nothing.
        if (!_data.Valid)
        {
            m_showCtrl.SetSelectedIndex((int)ShowType.NotShow);

            // Each Dirs entry maps a direction index to whether its connector is drawn; the
            // background is shown either way. For example {2: false} shows only bgGroup[2], while
            // {2: true} also shows conGroup[2].
            foreach (var data in _data.Dirs)
            {
                m_bgGroup[data.Key].visible = true;
                if (data.Value)
                {
                    m_conGroup[data.Key].visible = true;
                }
            }
            m_btn.onClick.Clear();
        }
        else
        {
            m_level.text = m_data.CurLevel.ToString();
            m_showCtrl.SetSelectedIndex(m_data.ActiveType == (int)TalentType.Passive ? (int)ShowType.PassiveUnselect : (int)ShowType.ActiveUnselect);
            m_icon.url = IconManager.GetUrlByFairyAtals(m_data.Atlas, m_data.Icon);
            // Unlocked cells use a background keyed by active type and weapon type; locked cells
            // use the lock background and grey out icon and level.
            if (m_data.Unlocked)
            {
                m_bgLoaders[(int)m_data.ActiveType].url = IconManager.GetUrlByFairyAtals("TalentUI", string.Format("bg_{0}_{1}", m_data.ActiveType, m_data.WpnType));
                m_icon.grayed = false;
                m_level.grayed = false;
            }
            else
            {
                m_bgLoaders[(int)m_data.ActiveType].url = IconManager.GetUrlByFairyAtals("TalentUI", string.Format("bg_{0}_lock", m_data.ActiveType));
                m_icon.grayed = true;
                m_level.grayed = true;
            }
            foreach (var data in _data.Dirs)
            {
                m_bgGroup[data.Key].visible = true;
                if (data.Value)
                {
                    m_conGroup[data.Key].visible = true;
                }
            }

            // Only unlocked active talents with a level above zero can be dragged out.
            draggable = m_data.ActiveType == (int)TalentType.Active && m_data.Unlocked && m_data.CurLevel > 0;
            // Set replaces any earlier handler, so a reused cell still fires once per click.
            m_btn.onClick.Set(DoSelect);
        }

    }

    public void DoSelect()
    {
        if (!m_data.Valid)
        {
            return;
        }
        // A second click on the selected cell is ignored, so m_clickAct fires once until UnSelect
        // or SetData clears the flag.
        if (m_selected)
        {
            return;
        }

        m_selected = true;
        m_showCtrl.SetSelectedIndex(m_data.ActiveType == (int)TalentType.Passive ? (int)ShowType.PassiveSelect : (int)ShowType.ActiveSelect);
        // Locked gives Lock; unlocked with CurLevel below the LevelData count gives an upgrade
        // type, otherwise a max type. With 5 entries, CurLevel 3 gives PassiveUpgrade or
        // ActiveUpgrade and CurLevel 5 gives PassiveMax or ActiveMax.
        var btnType = TalentBtnType.Lock;
        if (m_data.Unlocked)
        {
            if(m_data.CurLevel < m_data.LevelData.Count)
            {
                btnType = m_data.ActiveType == (int)TalentType.Passive ? TalentBtnType.PassiveUpgrade : TalentBtnType.ActiveUpgrade;
            }
            else
            {
                btnType = m_data.ActiveType == (int)TalentType.Passive ? TalentBtnType.PassiveMax : TalentBtnType.ActiveMax;
            }
            m_bgLoaders[(int)m_data.ActiveType].url = IconManager.GetUrlByFairyAtals("TalentUI", string.Format("bg_{0}_{1}", m_data.ActiveType, m_data.WpnType));
        }
        else
        {
            m_bgLoaders[(int)m_data.ActiveType].url = IconManager.GetUrlByFairyAtals("TalentUI", string.Format("bg_{0}_lock", m_data.ActiveType));
        }

        // The owner receives this cell's index so it can unselect its previous cell.
        if (null != m_clickAct)
            m_clickAct(m_index, btnType);
    }

    /// <summary>
    /// Called by the owner on the previously selected cell; restores the unselected page and the
    /// background for the current lock state.
    /// </summary>
    public void UnSelect()
    {
        m_selected = false;
        m_showCtrl.SetSelectedIndex(m_data.ActiveType == (int)TalentType.Passive ? (int)ShowType.PassiveUnselect : (int)ShowType.ActiveUnselect);
        if (m_data.Unlocked)
        {
            m_bgLoaders[(int)m_data.ActiveType].url = IconManager.GetUrlByFairyAtals("TalentUI", string.Format("bg_{0}_{1}", m_data.ActiveType, m_data.WpnType));
        }
        else
        {
            m_bgLoaders[(int)m_data.ActiveType].url = IconManager.GetUrlByFairyAtals("TalentUI", string.Format("bg_{0}_lock", m_data.ActiveType));
        }
    }

    /// <summary>
    /// Same page and button logic as DoSelect but without the Valid and already-selected checks,
    /// and the result goes to the given callback instead of m_clickAct; the panel uses it for the
    /// initial selection.
    /// </summary>
    public void SelfSelect(Action<TalentBtnType> _cb)
    {
        m_selected = true;
        m_showCtrl.SetSelectedIndex(m_data.ActiveType == (int)TalentType.Passive ? (int)ShowType.PassiveSelect : (int)ShowType.ActiveSelect);
        var btnType = TalentBtnType.Lock;
        if (m_data.Unlocked)
        {
            if (m_data.CurLevel < m_data.LevelData.Count)
            {
                btnType = m_data.ActiveType == (int)TalentType.Passive ? TalentBtnType.PassiveUpgrade : TalentBtnType.ActiveUpgrade;
            }
            else
            {
                btnType = m_data.ActiveType == (int)TalentType.Passive ? TalentBtnType.PassiveMax : TalentBtnType.ActiveMax;
            }
            m_bgLoaders[(int)m_data.ActiveType].url = IconManager.GetUrlByFairyAtals("TalentUI", string.Format("bg_{0}_{1}", m_data.ActiveType, m_data.WpnType));
        }
        else
        {
            m_bgLoaders[(int)m_data.ActiveType].url = IconManager.GetUrlByFairyAtals("TalentUI", string.Format("bg_{0}_lock", m_data.ActiveType));
        }

        if (null != _cb)
            _cb(btnType);
    }

    /// <summary>
    /// Clears any grey from icon and level and sets draggable from the active type alone, without
    /// the lock or level checks SetData applies.
    /// </summary>
    private void RefreshUI()
    {
        m_level.text = m_data.CurLevel.ToString();
        draggable = m_data.ActiveType == (int)TalentType.Active;

        if(m_icon.grayed)
        {
            m_icon.grayed = false;
        }
        if (m_level.grayed)
        {
            m_level.grayed = false;
        }
    }


    public void OnUpgrade(Action<TalentBtnType> _cb)
    {
        // Nothing happens at max level, when CurLevel is at or past the LevelData count.
        if (m_data.CurLevel >= m_data.LevelData.Count)
        {
            return;
        }
        m_mgr.UpdateTalentData(m_data);
        RefreshUI();

        if (null != _cb)
        {
            var btnType = TalentBtnType.Lock;
            // The button type is recomputed from the level after the manager's update, so reaching
            // the last entry turns an upgrade type into a max type, for example going from 4 to 5
            // with 5 entries.
            if (m_data.CurLevel < m_data.LevelData.Count)
            {
                btnType = m_data.ActiveType == (int)TalentType.Passive ? TalentBtnType.PassiveUpgrade : TalentBtnType.ActiveUpgrade;
            }
            else
            {
                btnType = m_data.ActiveType == (int)TalentType.Passive ? TalentBtnType.PassiveMax : TalentBtnType.ActiveMax;
            }
            _cb(btnType);
        }
    }

    private void SetUnlock(string _id)
    {
        // Only acts on a valid cell still at level 0 whose KeyId equals the given id; if the data
        // then reports Unlocked, the cell shows its unselected page and unlocked background and
        // loses its grey.
        if (!m_data.Valid || m_data.CurLevel > 0)
        {
            return;
        }
        if(StringTool.StringSame(m_data.KeyId, _id))
        {
            debug.log("自身: " + m_data.KeyId + "前置: " + _id, 0);
            if(m_data.Unlocked)
            {
                m_showCtrl.SetSelectedIndex(m_data.ActiveType == (int)TalentType.Passive ? (int)ShowType.PassiveUnselect : (int)ShowType.ActiveUnselect);
                m_bgLoaders[(int)m_data.ActiveType].url = IconManager.GetUrlByFairyAtals("TalentUI", string.Format("bg_{0}_{1}", m_data.ActiveType, m_data.WpnType));
                if (m_icon.grayed)
                {
                    m_icon.grayed = false;
                }
                if (m_level.grayed)
                {
                    m_level.grayed = false;
                }
            }
        }
    }

    /// <summary>
    /// For valid cells, returns to the unselected page and sets the lock background whatever the
    /// Unlocked flag says.
    /// </summary>
    private void Reset()
    {
        if(!m_data.Valid)
        {
            return;
        }
        m_showCtrl.SetSelectedIndex(m_data.ActiveType == (int)TalentType.Passive ? (int)ShowType.PassiveUnselect : (int)ShowType.ActiveUnselect);
        m_bgLoaders[(int)m_data.ActiveType].url = IconManager.GetUrlByFairyAtals("TalentUI", string.Format("bg_{0}_lock", m_data.ActiveType));
    }
}

/*
 * Shows the genres defined for each weapon type in the GenreMaster table. Owned weapons are listed
 * first. Picking a weapon fills the genre list, and picking a genre fills its texts, core talents
 * and attribute chain. ConstructFromXML groups the table rows by weapon type once. Refresh
 * rebuilds the weapon list and opens the current weapon. RefreshPanel and RefreshGenre then narrow
 * the selection, and each skips its work when the choice has not changed. The item renderers read
 * m_curSelWpn and m_curSelGnere, so those fields must be set before the matching list's numItems
 * is assigned.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using UniRx;
using System;

public class GenrePanel : UISubPanel
{
    Controller m_showCtrl;

    GObject m_advantageTxt;
    GObject m_disadvantageTxt;
    GObject m_descTxt;
    GObject m_pointTxt;

    GList m_wpnList;
    GList m_talentList;
    GList m_attrList;
    GList m_genreList;
    GList m_arrowList;

    GObject m_mapBtn;

    /// <summary>
    /// Genre rows keyed by weapon type, in the order the table enumerates them. A row's position in
    /// its list is the genre index used by the genre buttons and by RefreshGenre.
    /// </summary>
    Dictionary<int, List<CSV.GenreMaster.line>> m_genreDic = new Dictionary<int, List<CSV.GenreMaster.line>>();
    /// <summary>
    /// Each entry pairs a weapon type with whether the player owns it. Owned types come first, then
    /// unowned ones, and each group is in ascending type order.
    /// </summary>
    List<UniRx.Tuple<int, bool>> m_wpns = new List<UniRx.Tuple<int, bool>>();

    /// <summary>
    /// A value of -1 means nothing is selected, which forces the next RefreshPanel or RefreshGenre
    /// call to redraw.
    /// </summary>
    int m_curSelWpn;
    int m_curSelGnere;
    /// <summary>
    /// Position in m_wpns of the weapon that opens on Refresh and shows as selected in the weapon
    /// list.
    /// </summary>
    int m_showIndex;

    /// <summary>
    /// The module is looked up on every access rather than cached.
    /// </summary>
    WeaponManager m_mgr
    {
        get
        {
            return GameUtils.GetModule<WeaponManager>();
        }
    }

    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);
        m_showCtrl = GetController("showCtrl");
        m_advantageTxt = GetChild("advantage");
        m_disadvantageTxt = GetChild("disadvantage");
        m_descTxt = GetChild("desc");
        m_pointTxt = GetChild("point");

        m_wpnList = GetChild("wpnList").asList;
        m_talentList = GetChild("talentList").asList;
        m_attrList = GetChild("attrList").asList;
        m_genreList = GetChild("genreList").asList;
        m_arrowList = GetChild("arrowList").asList;
        m_mapBtn = GetChild("mapBtn");

        // Runs once at construction, and every later lookup into m_genreDic relies on it.
        foreach (var data in CSV.GenreMaster.Instance().Datadic)
        {
            var lineData = CSV.GenreMaster.getline(data.Key);
            if (!m_genreDic.ContainsKey(lineData.wpnType))
                m_genreDic.Add(lineData.wpnType, new List<CSV.GenreMaster.line>());
            m_genreDic[lineData.wpnType].Add(lineData);
        }
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_mapBtn.onClick.Add(TalentMap);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_mapBtn.onClick.Clear();
    }

    public override void Init<T>(T _parent)
    {
        // The panel is set up with a null GameObject and then filled by Refresh.
        base.Init((GameObject)null);
        Refresh();
    }

    public override void Refresh()
    {
        m_wpns.Clear();
        List<int> downWpn = new List<int>();
        // Types 1 through count-1 are listed, so enum value 0 never appears. For example, with
        // four enum values and only type 2 owned and equipped, m_wpns becomes
        // (2,true),(1,false),(3,false) and m_showIndex is 0.
        for (int i = 1; i <= GameUtils.GetEnumCount<WeaponType>() - 1; i++)
        {
            if (Singleton<PlayerEquipMgr>.Instance.OwnedWpns.ContainsKey(i))
            {
                m_wpns.Add(new UniRx.Tuple<int, bool>(i, true));
                // If the current weapon type is not owned, m_showIndex keeps its earlier value.
                if (m_mgr.CurWpnType == i)
                    m_showIndex = m_wpns.Count - 1;
            }
            else
            {
                downWpn.Add(i);
            }
        }

        for (int i = 0; i < downWpn.Count; i++)
        {
            m_wpns.Add(new UniRx.Tuple<int, bool>(downWpn[i], false));
        }

        m_wpnList.itemRenderer = RenderWpnButtons;
        m_wpnList.numItems = m_wpns.Count;
        m_wpnList.ScrollToView(0);

        // Reset so that RefreshPanel below cannot skip the weapon it is asked to show.
        m_curSelWpn = -1;
        m_curSelGnere = -1;

        RefreshPanel(m_wpns[m_showIndex]);
    }

    public override void OnRemoved()
    {
        for (int i = 0; i < m_wpnList.numChildren; i++)
        {
            m_wpnList.GetChildAt(i).asButton.onClick.Clear();
        }
        for (int i = 0; i < m_genreList.numChildren; i++)
        {
            m_genreList.GetChildAt(i).asButton.onClick.Clear();
        }
        base.OnRemoved();
    }

    void RefreshPanel(UniRx.Tuple<int, bool> _data)
    {
        // Page 0 is used for an owned weapon and page 1 for an unowned one.
        m_showCtrl.SetSelectedIndex(_data.Item2 ? 0 : 1);

        // For an unowned weapon only the page switches; the genre data and the selection stay as
        // they were.
        if (!_data.Item2) 
            return;

        if (_data.Item1 == m_curSelWpn)
            return;

        // Set before numItems because RenderGenreButtons reads m_genreDic[m_curSelWpn].
        // m_curSelGnere is cleared so that RefreshGenre(0) is not skipped.
        m_curSelWpn = _data.Item1;
        m_curSelGnere = -1;
        m_genreList.itemRenderer = RenderGenreButtons;
        // Every owned weapon type needs at least one genre row, because this dictionary lookup and
        // RefreshGenre(0) have no fallback.
        m_genreList.numItems = m_genreDic[_data.Item1].Count;
        RefreshGenre(0);
    }

    void RefreshGenre(int _index)
    {
        if (m_curSelGnere == _index)
            return;
        // Stored before the list counts are set, because RenderTalents and RenderAttrs read it.
        m_curSelGnere = _index;
        var data = m_genreDic[m_curSelWpn][m_curSelGnere];
        m_advantageTxt.text = data.adv;
        m_disadvantageTxt.text = data.disadv;
        m_descTxt.text = data.desc;
        m_pointTxt.text = string.Format("成型所需天赋点: {0}", data.point);

        m_talentList.itemRenderer = RenderTalents;
        m_talentList.numItems = data.core.Count;

        m_attrList.itemRenderer = RenderAttrs;
        m_attrList.numItems = data.attrs.toList().Count;

        // One arrow sits between each pair of adjacent attributes, so three attributes give two
        // arrows.
        m_arrowList.numItems = data.attrs.toList().Count - 1;
    }

    void RenderWpnButtons(int index, GObject obj)
    {
        var item = obj.asButton;
        // Icons are named after the weapon type number plus a suffix for each state; for example,
        // type 3 uses 3_u, 3_l and 3_s.
        item.GetChild("unlock").asLoader.url = IconManager.GetUrlByFairyAtals("TalentUI", string.Format("{0}_u", m_wpns[index].Item1));
        item.GetChild("lock").asLoader.url = IconManager.GetUrlByFairyAtals("TalentUI", string.Format("{0}_l", m_wpns[index].Item1));
        item.GetChild("select").asLoader.url = IconManager.GetUrlByFairyAtals("TalentUI", string.Format("{0}_s", m_wpns[index].Item1));

        // Unowned weapons are only grayed and still take clicks, and RefreshPanel then shows page
        // 1.
        item.grayed = !m_wpns[index].Item2;
        item.selected = index == m_showIndex;
        // The lambda captures this render's index. OnRemoved clears these handlers.
        item.onClick.Add(() =>
        {
            RefreshPanel(m_wpns[index]);
        });
    }

    void RenderGenreButtons(int index, GObject obj)
    {
        var item = obj.asButton;
        item.title = m_genreDic[m_curSelWpn][index].genre;

        // Matches RefreshPanel, which always opens genre 0 after a weapon change.
        item.selected = index == 0;
        item.onClick.Add(() =>
        {
            RefreshGenre(index);
        });
    }

    void RenderTalents(int index, GObject obj)
    {
        var item = obj.asLabel;
        // Core entries are converted to strings to key the selected weapon's talent table.
        string id = StringTool.toString(m_genreDic[m_curSelWpn][m_curSelGnere].core[index]);
        var talentData = m_mgr.AllTalentData[m_curSelWpn][id];
        item.title = talentData.Name;
        // ActiveType 1 selects page 1 of the item's active controller and fills the active icon
        // loader. Any other value uses page 0 and the inactive loader.
        bool isActive = talentData.ActiveType == 1;
        item.GetController("active").SetSelectedIndex(isActive ? 1 : 0);
        if (isActive)
            item.GetChild("activeLoader").asLoader.url = IconManager.GetUrlByFairyAtals(talentData.Atlas, talentData.Icon);
        else
            item.GetChild("inactiveLoader").asLoader.url = IconManager.GetUrlByFairyAtals(talentData.Atlas, talentData.Icon);
    }

    void RenderAttrs(int index, GObject obj)
    {
        var item = obj.asLabel;
        var attr = new Attr();
        // Each attribute entry holds the attribute type at [0] and an icon number at [1]. The icon
        // number names a TalentUI icon such as attr2.
        var attrType = m_genreDic[m_curSelWpn][m_curSelGnere].attrs.toList()[index];
        item.title = attr.GetName((AttrType)attrType[0]);

        item.icon = IconManager.GetUrlByFairyAtals("TalentUI", string.Format("attr{0}", attrType[1]));
    }

    void TalentMap()
    {
        CSV.TalentMap.line talentMapData = CSV.TalentMap.getline((int)m_genreDic[m_curSelWpn][m_curSelGnere].mapID);
        // The mapping is refused with a tip when the map row's weapon type differs from the type
        // of the equipped weapon.
        if (talentMapData.wpnType != Singleton<PlayerEquipMgr>.Instance.CurWpn.Type)
        {
            GameUtils.ShowTips("天赋映射失败，未装备当前天赋武器");
            return;
        }
        m_mgr.TalentMap((int)m_genreDic[m_curSelWpn][m_curSelGnere].mapID);
    }
}

/*
 * Shows the genres available for each weapon type. OnGetComp groups every GenreMaster row by
 * wpnType once. Init lists owned weapons first and then unowned ones, and shows the first entry.
 * Clicking a weapon calls RefreshPanel, which rebuilds the genre buttons. Clicking a genre calls
 * RefreshGenre, which fills the texts and the talent and attribute lists. m_curSelWpn and
 * m_curSelGnere hold the current selection so repeat clicks are skipped.
 */
using System.Collections.Generic;
using FairyGUI;
using UniRx;
using CSV;

public class GenreUI : UIBase
{
    private Controller m_showCtrl;
    private GObject m_advantageTxt;
    private GObject m_disadvantageTxt;
    private GObject m_descTxt;
    private GObject m_pointTxt;
    private GList m_wpnList;
    private GList m_talentList;
    private GList m_attrList;
    private GList m_genreList;
    private GList m_arrowList;

    /// <summary>
    /// Rows are keyed by wpnType and kept in the enumeration order of GenreMaster's Datadic, so
    /// list index N is the Nth row found for that weapon.
    /// </summary>
    private Dictionary<int, List<CSV.GenreMaster.line>> m_genreDic = new Dictionary<int, List<CSV.GenreMaster.line>>();
    private int m_curSelWpn;
    private int m_curSelGnere;
    /// <summary>
    /// Each entry pairs a weapon id with whether OwnedWpns contains it.
    /// </summary>
    private List<Tuple<int, bool>> m_wpns = new List<Tuple<int, bool>>();

    public override void OnGetComp()
    {
        base.OnGetComp();

        m_showCtrl = mainComp.GetController("showCtrl");
        m_advantageTxt = mainComp.GetChild("advantage");
        m_disadvantageTxt = mainComp.GetChild("disadvantage");
        m_descTxt = mainComp.GetChild("desc");
        m_pointTxt = mainComp.GetChild("point");

        m_wpnList = mainComp.GetChild("wpnList").asList;
        m_talentList = mainComp.GetChild("talentList").asList;
        m_attrList = mainComp.GetChild("attrList").asList;
        m_genreList = mainComp.GetChild("genreList").asList;
        m_arrowList = mainComp.GetChild("arrowList").asList;

        var enMaster = CSV.GenreMaster.Instance().Datadic.GetEnumerator();
        while (enMaster.MoveNext())
        {
            var line = CSV.GenreMaster.getline(enMaster.Current.Key);
            if (!m_genreDic.ContainsKey(line.wpnType))
            {
                m_genreDic.Add(line.wpnType, new List<CSV.GenreMaster.line>());
            }
            m_genreDic[line.wpnType].Add(line);
        }
    }

    public override void Init()
    {
        base.Init();

        m_wpns.Clear();
        var unpickWpns = new List<int>();
        // Ids run from 1 to the enum count minus one, so value 0 is never listed. For example,
        // five WeaponType members give ids 1 to 4.
        for (int i = 1; i <= GameUtils.GetEnumCount<WeaponType>() - 1; i++)
        {
            if (Singleton<PlayerEquipMgr>.Instance.OwnedWpns.ContainsKey(i))
            {
                m_wpns.Add(new Tuple<int, bool>(i, true));
            }
            else
            {
                unpickWpns.Add(i);
            }
        }
        // Unowned weapons go after the owned ones, and each group keeps ascending id order.
        for (int i = 0; i < unpickWpns.Count; i++)
        {
            m_wpns.Add(new Tuple<int, bool>(unpickWpns[i], false));
        }
        m_wpnList.itemRenderer = RenderWpnButtons;
        m_wpnList.numItems = m_wpns.Count;
        m_wpnList.ScrollToView(0);

        // Setting both values to -1 means the equality guards in RefreshPanel and RefreshGenre
        // cannot skip the first refresh.
        m_curSelWpn = -1;
        m_curSelGnere = -1;
        // m_wpns must hold at least one entry. If no weapon is owned, this only switches showCtrl
        // to page 1.
        RefreshPanel(m_wpns[0]);
    }

    public override void OnRemoved()
    {
        // Each render call adds another click listener. Clearing them here stops handlers from
        // stacking across openings.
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

    private void RefreshPanel(Tuple<int, bool> _data)
    {
        // Owned weapons show page 0 and unowned weapons show page 1. For unowned weapons the genre
        // content stays as it was.
        m_showCtrl.SetSelectedIndex(_data.Item2 ? 0 : 1);

        if (!_data.Item2) return;
        if (_data.Item1 == m_curSelWpn) return;

        m_curSelWpn = _data.Item1;
        // Resetting the genre selection lets RefreshGenre(0) run even if genre 0 was selected for
        // the previous weapon.
        m_curSelGnere = -1;
        m_genreList.itemRenderer = RenderGenreButtons;
        // The lookup throws if no GenreMaster row has this wpnType.
        int count = m_genreDic[_data.Item1].Count;
        m_genreList.numItems = count;
        RefreshGenre(0);
    }

    private void RefreshGenre(int _index)
    {
        // Clicking the genre that is already selected does nothing.
        if (m_curSelGnere == _index) return;

        m_curSelGnere = _index;
        var dd = m_genreDic[m_curSelWpn][m_curSelGnere];
        m_advantageTxt.text = dd.adv;
        m_disadvantageTxt.text = dd.disadv;
        m_descTxt.text = dd.desc;
        m_pointTxt.text = string.Format("成型所需天赋点: {0}", dd.point);
        m_talentList.itemRenderer = RenderTalents;
        m_talentList.numItems = dd.core.Count;
        m_attrList.itemRenderer = RenderAttrs;
        m_attrList.numItems = dd.attrs.toList().Count;
        // One arrow goes between each pair of consecutive attributes, so 3 attributes give 2
        // arrows.
        m_arrowList.numItems = dd.attrs.toList().Count - 1;
    }

    private void RenderWpnButtons(int index, GObject obj)
    {
        var button = obj.asButton;
        // Icon names join the weapon id with a suffix, so weapon 3 gives "3_u", "3_l" and "3_s".
        button.GetChild("unlock").asLoader.url = IconManager.GetUrlByFairyAtals("GenreUI", string.Format("{0}_u", m_wpns[index].Item1));
        button.GetChild("lock").asLoader.url = IconManager.GetUrlByFairyAtals("GenreUI", string.Format("{0}_l", m_wpns[index].Item1));
        button.GetChild("select").asLoader.url = IconManager.GetUrlByFairyAtals("GenreUI", string.Format("{0}_s", m_wpns[index].Item1));

        button.grayed = !m_wpns[index].Item2;
        // Only index 0 starts selected, which matches Init showing m_wpns[0].
        button.selected = (index == 0);
        // The lambda captures index. Each call adds one more listener, and OnRemoved clears them.
        button.onClick.Add(() => {
            RefreshPanel(m_wpns[index]);
        });
    }

    private void RenderGenreButtons(int index, GObject obj)
    {
        var button = obj.asButton;
        button.title = m_genreDic[m_curSelWpn][index].genre;
        // Genre 0 starts selected, which matches RefreshPanel calling RefreshGenre(0).
        button.selected = (index == 0);
        button.onClick.Add(() => {
            RefreshGenre(index);
        });
    }

    private void RenderTalents(int index, GObject obj)
    {
        var label = obj.asLabel;
        // The core entry becomes a string key into the selected weapon's talent dictionary.
        string key = StringTool.toString(m_genreDic[m_curSelWpn][m_curSelGnere].core[index]);
        var data = GameUtils.GetModule<WeaponManager>().AllTalentData[m_curSelWpn][key];
        label.title = data.Name;
        // When ActiveType is 1, controller page 1 is used and activeLoader gets the icon.
        // Otherwise page 0 is used and inactiveLoader gets it.
        bool isActice = data.ActiveType == 1;
        label.GetController("active").SetSelectedIndex(isActice ? 1 : 0);
        if (isActice)
        {
            label.GetChild("activeLoader").asLoader.url = IconManager.GetUrlByFairyAtals(data.Atlas, data.Icon);
        }
        else
        {
            label.GetChild("inactiveLoader").asLoader.url = IconManager.GetUrlByFairyAtals(data.Atlas, data.Icon);
        }
    }

    private void RenderAttrs(int index, GObject obj)
    {
        var label = obj.asLabel;
        var dd = new Attr();
        // Element 0 of each attribute entry is cast to AttrType for the name. Element 1 chooses
        // the icon, so 2 gives "attr2".
        var temp = m_genreDic[m_curSelWpn][m_curSelGnere].attrs.toList()[index];
        label.title = dd.GetName((AttrType)temp[0]);
        label.icon = IconManager.GetUrlByFairyAtals("GenreUI", string.Format("attr{0}", temp[1]));
    }
}

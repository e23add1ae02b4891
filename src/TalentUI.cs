/*
 * Hosts two sub-panels, talent and genre, switched by the typeCtrl controller whose selected index
 * also indexes m_panels. LoadSubPanel copies the weapon manager's current weapon type, selects the
 * page and initialises the panel on its first show or resets it afterwards; switching pages goes
 * through the same path via OnPanelRefresh. A ResetTalent event refreshes the talent panel only
 * once it has been initialised.
 */
using UniRx;
using FairyGUI;

public class TalentUI:UIBase
{
    enum ShowType
    {
        Talent,
        Genre
    }

    Controller m_typeCtrl;

    /// <summary>
    /// Weapon type the talent panel shows; copied from the manager in LoadSubPanel and compared by
    /// TalentPanel.Reset to decide on a rebuild.
    /// </summary>
    public int CurWpnType { get { return m_wpnType; } set { m_wpnType = value; } }
    private int m_wpnType;


    /// <summary>
    /// Looked up through GameUtils on each access rather than stored.
    /// </summary>
    public WeaponManager Mgr
    {
        get
        {
            return GameUtils.GetModule<WeaponManager>();
        }
    }

    UISubPanel[] m_panels;

    public TalentUI() { }

    public override void SetPackageItemExtension()
    {
        GameUtils.SetPackageItemExtension<TalentUI, TalentPanel>(this);
        GameUtils.SetPackageItemExtension<TalentUI, TalentInfo>(this);
        GameUtils.SetPackageItemExtension<TalentUI, TalentItem>(this);
        GameUtils.SetPackageItemExtension<TalentUI, GenrePanel>(this);
    }

    public override void OnGetComp()
    {
        var ifhasanim = EffectsMgr.ins.ShowAnimUI;
        var loadingtime = EffectsMgr.ins.UILoadingTime;
        SetParameters(true, true, true, false, ifhasanim, false, false, loadingtime);
        base.OnGetComp();

        m_typeCtrl = mainComp.GetController("typeCtrl");

        // Order must match ShowType and the typeCtrl pages: index 0 talent, 1 genre.
        m_panels = new UISubPanel[] { (TalentPanel)mainComp.GetChild("talentPanel"), (GenrePanel)mainComp.GetChild("genrePanel") };
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();

        m_typeCtrl.onChanged.Add(OnPanelRefresh);

        vp_GlobalEvent.Register("ResetTalent", OnResetTalent);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();

        m_typeCtrl.onChanged.Clear();

        vp_GlobalEvent.Unregister("ResetTalent", OnResetTalent);
    }

    public override void Init()
    {
        base.Init();

    }

    public override void Uninit()
    {
        base.Uninit();

        for (int i = 0; i < m_panels.Length; i++)
        {
            m_panels[i].Uninit();
        }
    }

    public override void OnRemoved()
    {
        // Sub-panels are removed before the base removal.
        for (int i = 0; i < m_panels.Length; i++)
        {
            m_panels[i].OnRemoved();
        }
        base.OnRemoved();
    }

    public override void LoadSubPanel(int _index)
    {
        base.LoadSubPanel(_index);

        CurWpnType = Mgr.CurWpnType;
        m_typeCtrl.SetSelectedIndex(_index);
        DoRefresh(_index);
    }

    void OnPanelRefresh()
    {
        DoRefresh(m_typeCtrl.selectedIndex);
    }

    private void OnResetTalent()
    {
        RefreshPanel(ShowType.Talent);
    }

    /// <summary>
    /// The first visit calls Init with this UI as parent; later visits call Reset, which for the
    /// talent panel rebuilds only when the weapon type changed.
    /// </summary>
    private void DoRefresh(int _type)
    {
        if (!m_panels[_type].Initialized)
        {
            m_panels[_type].Init(this);
        }
        else
        {
            m_panels[_type].Reset();
        }
    }

    /// <summary>
    /// Panels not yet initialised are skipped.
    /// </summary>
    private void RefreshPanel(ShowType _type)
    {
        var index = (int)_type;
        if (m_panels[index].Initialized)
        {
            m_panels[index].Refresh();
        }
    }
}

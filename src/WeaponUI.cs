/*
 * Weapon screen that hosts three sub-panels (smithy, rebuild, compound) switched by the "typeCtrl"
 * controller. It holds CurWpnType for the panels to share, starting from WeaponManager's value in
 * LoadSubPanel. A panel is Init'ed with this screen on its first visit and Reset on later ones.
 * Uninit and OnRemoved are passed on to all three panels.
 */
using FairyGUI;

public class WeaponUI : UIBase
{
    public int CurWpnType
    {
        get { return m_wpnType; }

        set { m_wpnType = value; }
    }

    public WeaponManager Mgr
    {
        get { return GameUtils.GetModule<WeaponManager>(); }
    }
    public override void SetPackageItemExtension()
    {
        // Registers the sub-panel component classes; the casts in OnGetComp depend on these types.
        GameUtils.SetPackageItemExtension<WeaponUI, SmithyPanel>(this);
        GameUtils.SetPackageItemExtension<WeaponUI, RebuildPanel>(this);
        GameUtils.SetPackageItemExtension<WeaponUI, RebuildSlot>(this);
        GameUtils.SetPackageItemExtension<WeaponUI, CompoundPanel>(this);
    }

    public override void OnGetComp()
    {
        bool showAnim = EffectsMgr.ins.ShowAnimUI;
        float hideTime = EffectsMgr.ins.UILoadingTime;
        // Screen parameters must be set before base.OnGetComp runs.
        SetParameters(true, true, true, false, showAnim, false, false, hideTime, UiBgType.Big, string.Empty);
        base.OnGetComp();

        m_typeCtrl = mainComp.GetController("typeCtrl");
        m_effobj = mainComp.GetChild("effect").asGraph;
        m_effect = new FguiWrapper(m_effobj, "vfx_ui_kuang_c_01");

        // Array slots follow ShowType, matching typeCtrl's page indices.
        m_panels = new UISubPanel[3];
        m_panels[(int) ShowType.Smithy] = (SmithyPanel) mainComp.GetChild("smithyPanel");
        m_panels[(int) ShowType.Rebuild] = (RebuildPanel) mainComp.GetChild("rebuildPanel");
        m_panels[(int) ShowType.Compound] = (CompoundPanel) mainComp.GetChild("compoundPanel");

        // The frame effect is started, then its holder graph is hidden.
        GameUtils.PlayUiEffect(ref m_effect);
        m_effobj.visible = false;
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_typeCtrl.onChanged.Add(OnPanelRefresh);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_typeCtrl.onChanged.Clear();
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
        // Panels release their effects before the base removal, and the frame effect is destroyed
        // last.
        for (int i = 0; i < m_panels.Length; i++)
        {
            m_panels[i].OnRemoved();
        }

        base.OnRemoved();
        GameUtils.DestroyUiEffect(ref m_effect, false);
    }

    public override void LoadSubPanel(int _index)
    {
        base.LoadSubPanel(_index);
        InitData(Mgr.CurWpnType, _index);
    }

    void InitData(int _type, int _index)
    {
        // DoRefresh runs before the controller moves. If that move changes the page, onChanged
        // calls DoRefresh again, and this time it Resets the already initialized panel.
        CurWpnType = _type;
        DoRefresh(_index);
        m_typeCtrl.SetSelectedIndex(_index);
    }

    void OnPanelRefresh()
    {
        DoRefresh(m_typeCtrl.selectedIndex);
    }

    void DoRefresh(int _type)
    {
        // The first visit calls Init with this screen as parent; later visits call Reset, which
        // reloads the panel.
        if (!m_panels[_type].Initialized)
        {
            m_panels[_type].Init(this);
        }
        else
        {
            m_panels[_type].Reset();
        }
    }

    void RefreshPanel(ShowType _type)
    {
        int idx = (int) _type;

        if (m_panels[idx].Initialized)
        {
            m_panels[idx].Refresh();
        }
    }

    Controller m_typeCtrl;

    private FguiWrapper m_effect;
    private GGraph m_effobj;

    private int m_wpnType;

    private UISubPanel[] m_panels;

    enum ShowType
    {
        Smithy = 0,
        Rebuild = 1,
        Compound = 2,
    }
}

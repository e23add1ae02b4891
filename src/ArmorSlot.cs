/*
 * A clickable equipment slot widget that shows one of three states, Empty, Armor or Lock, through
 * its showCtrl controller. SetData stores the armor and loads its icon, frame, background and tag
 * before switching to the Armor state. Clicking in the Armor state opens EquipPanel with that
 * armor, while the other two states ignore clicks.
 */
using FairyGUI;

public class ArmorSlot : UISubPanel {

    /// <summary>
    /// Values double as showCtrl page indices, so their order must match the controller's pages.
    /// </summary>
    private enum ShowType
	{
        Empty = 0,
        Armor = 1,
        Lock = 2
	}

    private Controller m_showCtrl;
    private GObject m_btn;
    private GLoader m_icon;
    private GLoader m_quaIcon;
    private GLoader m_bgIcon;
    private ArmorSlot.ShowType m_curType;

    private GLoader m_TagIcon;

    /// <summary>
    /// The last armor passed to SetData. SetEmty and SetLock leave it unchanged.
    /// </summary>
    public ArmorData Data { get { return m_data; } }
	private ArmorData m_data;

	public override void ConstructFromXML (FairyGUI.Utils.XML cxml)
	{
		base.ConstructFromXML (cxml);

        m_showCtrl = GetController("showCtrl");

        m_btn = GetChild("btn");

        m_icon = GetChild("icon").asLoader;
        m_quaIcon = GetChild("quaIcon").asLoader;
        m_bgIcon = GetChild("bgIcon").asLoader;
        m_TagIcon = GetChild("tag").asLoader;
	}

	public override void RegisterAllMessages ()
	{
		base.RegisterAllMessages();

        m_btn.onClick.Add(DoClickAct);
	}

	public override void UnregisterAllMessages ()
	{
		base.UnregisterAllMessages();

        m_btn.onClick.Clear();
	}

	public void SetData(ArmorData _data) {
        m_data = _data;
        m_icon.url = IconManager.GetUrlByFairyAtals("EquipUiIcon", m_data.Icon + "_UI");
        m_quaIcon.url = IconManager.GetQualityFrame(m_data.Quality);
        m_bgIcon.url = IconManager.GetEquipQualityBg(m_data.Quality);
        
		m_TagIcon.url = IconManager.GetQualityTag(m_data.QualityTag());

        SetType(ArmorSlot.ShowType.Armor);
    }

    public void SetEmty()
    {
        SetType(ArmorSlot.ShowType.Empty);
    }

	public void SetLock()
	{
		SetType(ArmorSlot.ShowType.Lock);
	}

    /// <summary>
    /// Returns to the Armor page and keeps the current m_data.
    /// </summary>
    public void SetUnSelect() {
        SetType(ArmorSlot.ShowType.Armor);
    }

    void DoClickAct() {
        switch (m_curType)
        {
            case ArmorSlot.ShowType.Armor:
                GameUtils.UiMgr.LoadUI<EquipPanel>((ui) =>
                {
                    ui.Show(m_data, true, false);
                });
                break;
            case ArmorSlot.ShowType.Empty:
				break;
			case ArmorSlot.ShowType.Lock:
				break;
		}
    }

    /// <summary>
    /// Keeps m_curType in step with the visible page so DoClickAct reacts to what is shown.
    /// </summary>
    void SetType(ArmorSlot.ShowType _type) {
        m_curType = _type;
        m_showCtrl.SetSelectedIndex((int)_type);
    }
}

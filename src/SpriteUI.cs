/*
 * Hosts three sub-panels (list, fight, adventure) that share index positions 0 to 2 in m_panels,
 * the "panel" controller and the "btnc" controller. OnGetComp binds the children and starts a
 * server time fetch. When TimeNet raises doneSaveTime, LoadAdventureList initializes the adventure
 * panel once and unsubscribes. Init refreshes all three panels, then selects the list panel. Later
 * panel switches refresh the chosen panel, either initializing it on first use or resetting or
 * refreshing it. Close sets the battle UI sprite flag from the two child flags.
 */
using UnityEngine;
using FairyGUI;

public class SpriteUI : UIBase
{
	private SpritePanel SpriteListPanel;
	private FightPanel SpriteFightPanel;
	private AdventurePanel SpriteAdventurePanel;

	// 精灵的ViewType（主界面、战斗界面、探险界面）
	private FairyGUI.Controller PanelController;
	// 精灵的左侧按钮的ButtonType
	private FairyGUI.Controller PanelBtnController;

	public FairyGUI.GObject filghtflag;
	public FairyGUI.GObject advenflag;

	/// <summary>
	/// Slot order must match the controller page indices, because every lookup here indexes by the
	/// selected page.
	/// </summary>
	private UISubPanel[] m_panels;

	public override void SetPackageItemExtension()
	{
		GameUtils.SetPackageItemExtension<SpriteUI, SpritePanel>(this);
		GameUtils.SetPackageItemExtension<SpriteUI, FightPanel>(this);
		GameUtils.SetPackageItemExtension<SpriteUI, AdventurePanel>(this);
		GameUtils.SetPackageItemExtension<SpriteUI, SpriteItem>(this);
		GameUtils.SetPackageItemExtension<SpriteUI, FightSpriteItem>(this);
		GameUtils.SetPackageItemExtension<SpriteUI, AdventureItem>(this);
		GameUtils.SetPackageItemExtension<SpriteUI, SendSpriteItem>(this);
		GameUtils.SetPackageItemExtension<SpriteUI, AttrItem>(this);
	}

	public override void OnGetComp()
	{
		bool isShowAnimUI = EffectsMgr.ins.ShowAnimUI;
		float LoadingTime = EffectsMgr.ins.UILoadingTime;
		SetParameters(true, true, true, false, isShowAnimUI, false, false, LoadingTime, UiBgType.Big);
		base.OnGetComp();

		PanelController = mainComp.GetController("panel");
		PanelBtnController = mainComp.GetController("btnc");

		SpriteListPanel = (SpritePanel)mainComp.GetChild("SpritePanel");
		SpriteFightPanel = (FightPanel)mainComp.GetChild("FightPanel");
		SpriteAdventurePanel = (AdventurePanel)mainComp.GetChild("AdvebturePanel");
		filghtflag = mainComp.GetChild("filghtflag");
		advenflag = mainComp.GetChild("advenflag");
		m_panels = new UISubPanel[3];
		m_panels[0] = SpriteListPanel;
		m_panels[1] = SpriteFightPanel;
		m_panels[2] = SpriteAdventurePanel;

		// 保存“进入探险模式”的初始时间
		TimeNet.ins.GetTimeData();
		// doneSaveTime is also raised by SaveStartTime through Compare, so whichever save
		// completes first triggers LoadAdventureList.
		TimeNet.ins.doneSaveTime += LoadAdventureList;
	}

	public override void RegisterAllMessages()
	{
		base.RegisterAllMessages();
		// Switching pages through the controller runs both RefreshData and DoRefresh for the new
		// page.
		PanelController.onChanged.Add(OnPanelRefresh);
	}

	public override void UnregisterAllMessages()
	{
		base.UnregisterAllMessages();
		// Clear drops every onChanged handler on this controller.
		PanelController.onChanged.Clear();
	}

	public void LoadAdventureList()
	{
		m_panels[2].Init(null);
		// The handler removes itself, so one subscription initializes the adventure panel at most
		// once.
		TimeNet.ins.doneSaveTime -= LoadAdventureList;
	}

	public override void Init()
	{
		base.Init();
		// Each call selects its own page on both controllers, so the final SetSelectedIndex(0) is
		// needed to land on the list panel.
		RefreshData(0);
		RefreshData(1);
		RefreshData(2);
		PanelController.SetSelectedIndex(0);
	}

	public override void Close(float time = 10)
	{
		base.Close();
		GameUtils.GetModule<WeaponManager>().ResetTrigger();
		SpriteManager mgr = GameUtils.GetModule<SpriteManager>();
		// Before the flag check, weapon triggers are reset and the sprite manager recreates
		// sprites.
		mgr.CreateSprite();

		// The battle sprite flag is shown if either the fight flag or the adventure flag is
		// visible.
		if (filghtflag.visible == true || advenflag.visible == true)
		{
			GameUtils.BattleUi.m_spiritflag.visible = true;
		}
		else
		{
			GameUtils.BattleUi.m_spiritflag.visible = false;
		}
	}

	public override void LoadSubPanel(int _index)
	{
		base.LoadSubPanel(_index);
		DoRefresh(_index);
		PanelController.SetSelectedIndex(_index);
	}

	private void OnPanelRefresh()
	{
		RefreshData(PanelController.selectedIndex);
		DoRefresh(PanelController.selectedIndex);
	}

	private void DoRefresh(int _type)
	{
		// Unlike RefreshData, a panel is initialized here with this UI as parent, and an
		// initialized panel is Reset rather than Refreshed.
		if (!m_panels[_type].Initialized)
		{
			m_panels[_type].Init(this);
		}
		else
		{
			m_panels[_type].Reset(null);
		}
	}

	/// <summary>
	/// 刷新精灵面板数据
	/// </summary>
	/// <param name="panelIndex">
	/// panelIndex:0 列表界面
	///            1 出战界面
	///            2 探险界面
	/// </param>
	public void RefreshData(int panelIndex)
	{
		if (!m_panels[panelIndex].Initialized)
		{
			m_panels[panelIndex].Init(null);
		}
		else
		{
			m_panels[panelIndex].Refresh();
		}
		// Both controllers get the same index, so the shown view and the highlighted side button
		// stay in step.
		PanelController.SetSelectedIndex((int)panelIndex);
		PanelBtnController.SetSelectedIndex((int)panelIndex);
	}
}

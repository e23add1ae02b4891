/*
 * Shows the equipment gamble screen: the bag armor grid, a row of GambleSlot entries, the
 * free-gamble count with a refill countdown, and a bonus progress bar. RefreshData runs the
 * refresh chain on Init and, through the GambleRefresh event, after each gamble; SlotRefreshed
 * repaints only the counter and the armor grid. The countdown's per-frame subscription is held in
 * m_dispose and disposed when the screen is uninitialized.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using UniRx;
public class EquipGambleUI : UIBase
{
	private GList m_armorList;
	private GList m_gambleList;
	private GProgressBar m_progress;
	private GObject m_freeNum;
	private GObject m_countDown;
	private GObject m_mortalMultiplier;
	private Controller m_discountCtrl;
	private GObject m_discountNum;
	private GObject m_bonusBtn;
	private FguiWrapper m_bonusWrapper;

	private List<ArmorData> m_bagArmors;
	/// <summary>
	/// 显示的装备的等级
	/// </summary>
	private int m_showLv;
	private CompositeDisposable m_dispose;

	/// <summary>
	/// Looked up on every access rather than cached.
	/// </summary>
	private ArmorManager m_mgr { get { return GameUtils.GetModule<ArmorManager>(); } }
	private GambleCongfig m_config { get { return CustomVars.Instance.GAMBLE_CONFIG; } }

	public override void SetPackageItemExtension ()
	{
		GameUtils.SetPackageItemExtension<EquipGambleUI, ArmorSlot>(this);
		GameUtils.SetPackageItemExtension<EquipGambleUI, GambleSlot>(this);
	}

	public override void OnGetComp ()
	{
		float _loadTime = EffectsMgr.ins.UILoadingTime;
		SetParameters(true, true, true, false, false, false, false, _loadTime, UiBgType.Big);

		base.OnGetComp ();
		m_armorList = mainComp.GetChild("armorList").asList;
		m_gambleList = mainComp.GetChild("gambleList").asList;
		m_progress = mainComp.GetChild("progress").asProgress;
		m_freeNum = mainComp.GetChild("freeNum");
		m_countDown = mainComp.GetChild("countDown");
		m_mortalMultiplier = mainComp.GetChild("mortalMultiplier");
		m_discountCtrl = mainComp.GetController("discountCtrl");
		m_discountNum = mainComp.GetChild("discountNum");
		m_bonusBtn = mainComp.GetChild("bonusBtn");
		m_bonusWrapper = new FguiWrapper(mainComp.GetChild("bonusHolder").asGraph, "VFX_UI_FangKuang_lan");
		m_armorList.SetVirtual();


	}

	public override void RegisterAllMessages ()
	{
		base.RegisterAllMessages ();

		vp_GlobalEvent.Register("SlotRefreshed", RefreshSlot);
		vp_GlobalEvent.Register("GambleRefresh", AfterGambleRefresh);
	}

	public override void UnregisterAllMessages ()
	{
		base.UnregisterAllMessages ();

		vp_GlobalEvent.Unregister("SlotRefreshed", RefreshSlot);
		vp_GlobalEvent.Unregister("GambleRefresh", AfterGambleRefresh);
	}

	public override void Init ()
	{
		base.Init ();

		RefreshData ();
	}

		 
	public override void Uninit ()
	{
		base.Uninit ();
		if(m_dispose != null)
			m_dispose.Dispose();
	}

	public override void OnRemoved ()
	{
		base.OnRemoved ();

		m_bonusWrapper.Dispose();
	}

	void AfterGambleRefresh()
	{
		// The countdown is restarted only when the free count sits one below the maximum: with
		// MaxFreeNum 5 that is when GambleFree is 4; otherwise the running countdown is kept.
		RefreshData (m_mgr.GambleFree == m_config.MaxFreeNum - 1);
	}
		

	void RefreshData(bool refreshTime = true)
	{
		m_bagArmors = Singleton<BagMgr>.Instance.GetBagArmors ();
		m_progress.max = CustomVars.Instance.GAMBLE_CONFIG.BonusDelta;

		RefreshInfo (refreshTime);
		GetGamebleSlotsData ();
		RefreshSlot ();
		RefreshBonus ();
	}

	/// <summary>
	/// 更新文本数据
	/// </summary>
	void RefreshInfo(bool refreshTime)
	{
		// Index 0 is shown while free gambles remain; at zero, index 1 shows how many of item
		// 63001 the player holds.
		m_discountCtrl.SetSelectedIndex (m_mgr.GambleFree > 0 ? 0 : 1);
		if(m_mgr.GambleFree <= 0)
		{
			m_discountNum.text = "X" + GameUtils.ItemMgr.GetItemCount(63001);
		}

		if(!refreshTime) return;

		debug.log("开始倒计时");
		if(m_mgr.NeedGambleCountDown())
		{
			double countDown = m_mgr.GambleTime.TotalSeconds;
		
			// Any previous countdown is disposed first, so only one per-frame subscription updates
			// the text.
			if(m_dispose != null)
				m_dispose.Dispose();
			m_dispose = new CompositeDisposable();
			Observable.EveryUpdate().Subscribe(_ => {
				countDown -= Time.deltaTime;
				m_countDown.text = TimeTool.FormatTime((int)countDown) + "后免费次数+1";
				// At zero RefreshInfo re-enters itself, reads the manager's state again and
				// replaces this subscription.
				if(countDown <= 0)
				{
					RefreshInfo(true);
				}
			}).AddTo(m_dispose);
		}
		else
		{
			m_countDown.text = string.Empty;
			if(m_dispose != null)
				m_dispose.Dispose();
		}
	}

	void GetGamebleSlotsData()
	{
		int maxSlotLv = GameUtils.GetMaxSuccessLv();
		// A maximum level of 0 falls back to level 1 for the slots and the bonus armor.
		m_showLv = maxSlotLv == 0 ? 1 : maxSlotLv;

		RefreshGambleSlots();
	}

	void RefreshGambleSlots()
	{
		for(int i = 0; i < m_gambleList.numChildren; i++)
		{
			GambleSlot slot = (GambleSlot)m_gambleList.GetChildAt(i);
			// Slots are numbered from 1 in list order, and all are marked free while any free
			// gamble is left.
			slot.SetData(new GambleData(i + 1, m_showLv, m_mgr.GambleFree > 0));
		}
	}

	void RefreshSlot()
	{
		int ownedNum = Singleton<BagMgr>.Instance.OwnedSlotNum;
		m_freeNum.text = string.Format ("{0}/{1}", m_mgr.GambleFree, m_config.MaxFreeNum);

		m_armorList.itemRenderer = (int index, GObject obj) => {
			ArmorSlot slot = (ArmorSlot)obj;
			// Cells fill in order: bag armors, then empty owned slots, then locked slots up to
			// MaxSlotNum. With 3 armors, 10 owned and 20 max, cells 0-2 show armors, 3-9 are empty
			// and 10-19 are locked.
			if(index < m_bagArmors.Count)
 			{
				slot.SetData(m_bagArmors[index]);
			}
			else if(index < ownedNum)	
			{
				slot.SetEmty();
			}
			else
			{
				slot.SetLock();
			}
		};
		m_armorList.numItems = Singleton<BagMgr>.Instance.MaxSlotNum;
		m_armorList.ScrollToView(0);
	}

	void RefreshBonus()
	{
		// Each full BonusDelta of GambleMortal is one bonus armor, and the remainder fills the
		// bar: 250 with a delta of 100 shows "X 2" and a bar at 50.
		int bonusNum = m_mgr.GambleMortal / m_config.BonusDelta;
		m_progress.value = m_mgr.GambleMortal % m_config.BonusDelta;
		m_mortalMultiplier.text = bonusNum < 1 ? string.Empty : string.Format ("X {0}", bonusNum);

		if(bonusNum > 0)
		{
			GameUtils.PlayUiEffect(ref m_bonusWrapper);
			m_bonusBtn.onClick.Set(GetBonusArmor);
		}
		else
		{
			m_bonusWrapper.HideEffect();
			m_bonusBtn.onClick.Clear();
		}
	}

	void GetBonusArmor()
	{
		if(Singleton<BagMgr>.Instance.IsBagFull())
		{
			GameUtils.ShowTips("获得装备失败！背包已满！");
			return;
		}

		int slot = GameUtils.Range(1, 7);
		ArmorData bonusArmor = m_mgr.GambleArmor(slot, m_showLv, true);
		m_mgr.ObtainArmor(bonusArmor);
		// Spends one bonus worth of progress, then sends GambleRefresh, which triggers
		// AfterGambleRefresh and a full RefreshData.
		m_mgr.GambleMortal -= m_config.BonusDelta;
		debug.log("获得额外装备: " + bonusArmor.Id);
		GameUtils.UiMgr.LoadUI<EquipPanel>((EquipPanel ui) => ui.Show(bonusArmor, false, true));
		RefreshBonus();

		vp_GlobalEvent.Send("GambleRefresh");
	}
}

/*
 * Runs the death screen: a dead player model, a free or diamond-priced revive button, an extra
 * button that opens the strengthen panel, and a return button that counts down to leaving
 * automatically. OnGetComp builds the model view once, then Init reads the saved revive count,
 * prices the revive and starts the pause timer and countdown in one CompositeDisposable that
 * Uninit or the countdown's end disposes. Return, revive and strengthen clicks route to
 * DoReturnCamp, DoDiamondRevive and GetStrengthen, and both exit paths report the level from the
 * saved difficulty pair.
 */
using FairyGUI;
using System;
using UniRx;
using UnityEngine;

public class DeadUI : UIBase
{
	private GButton m_returnBtn;

	private GButton m_diReviveBtn;

	private GButton m_strengthen;

	private GGraph m_plyerm;

	/// <summary>
	/// Saved count of revives already used; 0 means the next one is free and 4 disables the diamond
	/// button.
	/// </summary>
	private int m_revivedNum;

	/// <summary>
	/// Base diamond price, doubled for each revive after the first.
	/// </summary>
	private int m_diamondCost;

	private int m_adRestNum;

	private GameObject model;

	private Animator modelAnimator;

	private GoWrapper wrapper;

	private CompositeDisposable m_dispose;

	private Controller m_reviveCtrl;

	private Controller m_ctrl;

	/// <summary>
	/// While true the countdown runs; the shop and strengthen panels set it false, which freezes
	/// the countdown.
	/// </summary>
	public static bool stop = true;

	public override void OnGetComp()
	{
		this.SetParameters(true, true, true, false, false, false, false, 0f, UiBgType.Custom, "FairyGUI/Bg/deadBg");
		base.OnGetComp();
		this.m_returnBtn = this.mainComp.GetChild("returnBtn").asButton;
		this.m_diReviveBtn = this.mainComp.GetChild("diReviveBtn").asButton;
		this.m_reviveCtrl = this.m_diReviveBtn.GetController("revive");
		this.m_strengthen = this.mainComp.GetChild("adReviveBtn").asButton;
		this.m_ctrl = this.m_strengthen.GetController("ctrl");
		this.m_plyerm = this.mainComp.GetChild("player").asGraph;
		// The model is created only when none exists yet, but a new GoWrapper is still made on
		// every call.
		if (!this.model)
		{
			this.model = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/SpineMecanimGameObject")) as GameObject;
			this.modelAnimator = this.model.GetComponent<Animator>();
		}
		this.wrapper = new GoWrapper(this.model);
		this.model.transform.position = new Vector3(20f, -112f, 0f);
		this.model.transform.localScale = new Vector3(130f, 150f, 0f);
		this.m_plyerm.asGraph.SetNativeObject(this.wrapper);
	}

	public override void Init()
	{
		base.Init();
		this.m_revivedNum = Singleton<SaveManager>.Instance.GetMapData<int>(SaveManager.MapSaveKey.ReviveNum);
		this.m_adRestNum = Singleton<SaveManager>.Instance.GetMapData<int>(SaveManager.MapSaveKey.AdReviveRest);
		this.m_diamondCost = CustomVars.Instance.REVIVE_CONFIG.DiamondInitNum;
		if (this.m_revivedNum == 0)
		{
			this.m_reviveCtrl.SetSelectedIndex(0);
		}
		else
		{
			this.m_reviveCtrl.SetSelectedIndex(1);
			// Price is base × 2^(count−1): with a base of 10, counts 1, 2 and 3 show 10, 20 and
			// 40.
			this.m_diReviveBtn.title = string.Format("{0}", (double)this.m_diamondCost * Math.Pow(2.0, (double)(this.m_revivedNum - 1)));
			if (this.m_revivedNum == 4)
			{
				this.m_diReviveBtn.title = string.Format("200", new object[0]);
			}
		}
		this.m_diReviveBtn.enabled = (this.m_revivedNum != 4);
		this.m_dispose = new CompositeDisposable();
		// The death pose gets one second of normal time before the game is paused through
		// GameUtils.Times(0f), unless the screen has closed by then.
		Observable.Timer(TimeSpan.FromSeconds(1.0)).Subscribe(delegate(long _)
		{
			GameUtils.Times(0f);
		}).AddTo(this.m_dispose);
		float countDown = CustomVars.Instance.REVIVE_CONFIG.CountDown;
		// Runs each LateUpdate on unscaled time, because the timer above sets time scale to zero.
		Observable.EveryLateUpdate().Subscribe(delegate(long _)
		{
			if (DeadUI.stop)
			{
				countDown -= Time.unscaledDeltaTime;
			}
			// The cast truncates, so 4.7 seconds left shows as "(4s)".
			this.m_returnBtn.title = string.Format("({0}s)", (int)countDown);
			if (countDown <= 0f)
			{
				// Disposing first stops this callback from calling DoReturnCamp again on later
				// frames.
				this.m_dispose.Dispose();
				this.DoReturnCamp();
			}
			// Once three seconds have passed, the strengthen button's "ctrl" controller moves to
			// state 1.
			if (countDown <= CustomVars.Instance.REVIVE_CONFIG.CountDown - 3f)
			{
				this.m_ctrl.SetSelectedIndex(1);
			}
		}).AddTo(this.m_dispose);
		this.Ain();
	}

	/// <summary>
	/// Picks the death animation from the equipped weapon; any type not listed plays none.
	/// </summary>
	public void Ain()
	{
		if (!this.modelAnimator)
		{
			return;
		}
		WeaponType weaponType = (WeaponType)Singleton<PlayerEquipMgr>.Instance.CurWpn.Type;
		debug.log(weaponType, 0);
		switch (weaponType)
		{
		case WeaponType.OneHandSword:
			this.modelAnimator.Play("die2");
			return;
		case WeaponType.Dagger:
			this.modelAnimator.Play("die2@dagger");
			return;
		case WeaponType.TwoHandSword:
			this.modelAnimator.Play("die2");
			return;
		case WeaponType.Bow:
			this.modelAnimator.Play("die2@bow");
			return;
		case WeaponType.Hammer:
			this.modelAnimator.Play("die2@hammer");
			return;
		default:
			return;
		}
	}

	public override void Uninit()
	{
		base.Uninit();
		// Disposing stops the pause timer and countdown if the screen closes before they finish.
		if (this.m_dispose != null)
		{
			this.m_dispose.Dispose();
		}
	}

	public override void RegisterAllMessages()
	{
		base.RegisterAllMessages();
		this.m_returnBtn.onClick.Add(new EventCallback0(this.DoReturnCamp));
		this.m_diReviveBtn.onClick.Add(new EventCallback0(this.DoDiamondRevive));
		this.m_strengthen.onClick.Add(new EventCallback0(this.GetStrengthen));
	}

	public override void UnregisterAllMessages()
	{
		base.UnregisterAllMessages();
		this.m_returnBtn.onClick.Clear();
		this.m_diReviveBtn.onClick.Clear();
		this.m_strengthen.onClick.Clear();
	}

	private void DoReturnCamp()
	{
		base.Close(10f);
		// Restores normal time, which the one-second timer in Init set to zero.
		GameUtils.Times(1f);
		vp_GlobalEvent.Send("DeadUIReturnBtn");
		UniRx.Tuple<int, int> mapData = Singleton<SaveManager>.Instance.GetMapData<UniRx.Tuple<int, int>>(SaveManager.MapSaveKey.Diff);
		MonoSingleton<GameManager>.Instance.platformGateway.SendEvent("LevelUse", new object[]
		{
			"failed",
			string.Format("{0}_{1}", mapData?.Item1, mapData?.Item2 + 1)
		});
		// Outside battle the return button revives instead of leaving.
		if (GameUtils.InBattle)
		{
			// A tower run quits the tower and closes its panel; any other battle quits the room.
			if (GameUtils.InTower)
			{
				Singleton<TowerSys>.Instance.Quit();
				GameUtils.UiMgr.CloseUI<TowerPanel>(10f);
				return;
			}
			GameUtils.GetModule<RoomManager>().Quit();
			return;
		}
		else
		{
			this.DoRevive();
		}
	}

	private void DoDiamondRevive()
	{
		if (!GameUtils.InBattle)
		{
			this.DoRevive();
			base.Close(10f);
			return;
		}
		// The first revive in battle is free and only increments the saved count.
		if (this.m_revivedNum == 0)
		{
			Singleton<SaveManager>.Instance.SaveMapData<int>(SaveManager.MapSaveKey.ReviveNum, ++this.m_revivedNum);
			this.DoRevive();
			base.Close(10f);
			return;
		}
		if (this.m_revivedNum <= 4)
		{
			int currency = GameUtils.GetCurrency(AssetType.DIAMOND);
			// The same price formula as the button title: with base 10 and count 2, this needs at
			// least 20 diamonds.
			if ((double)currency >= (double)this.m_diamondCost * Math.Pow(2.0, (double)(this.m_revivedNum - 1)))
			{
				// The price is passed as a negative amount to deduct it.
				GameUtils.SetCurrency(AssetType.DIAMOND, -(int)((double)this.m_diamondCost * Math.Pow(2.0, (double)(this.m_revivedNum - 1))));
				Singleton<SaveManager>.Instance.SaveMapData<int>(SaveManager.MapSaveKey.ReviveNum, ++this.m_revivedNum);
				this.DoRevive();
				base.Close(10f);
			}
			else
			{
				// Without enough diamonds, the countdown freezes and shop panel 6 opens; nothing
				// is deducted.
				DeadUI.stop = false;
				GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 6);
			}
			// Reaching the fourth revive disables further diamond revives.
			if (this.m_revivedNum == 4)
			{
				this.m_diReviveBtn.enabled = false;
			}
		}
	}

	private void GetStrengthen()
	{
		DeadUI.stop = false;
		GameUtils.UiMgr.LoadSubPanel(UiType.StrengthenUI, 0);
	}

	private void DoRevive()
	{
		// Broadcasts the revive, records a statistic, and reports the revive with the same level
		// key as DoReturnCamp.
		vp_GlobalEvent.Send("OnPlayerRelive");
		Singleton<StatisticsMgr>.Instance.AddData(new StatisticsBase[]
		{
			new StatisticsPlayer("Sta_Pla_Re")
		});
		UniRx.Tuple<int, int> mapData = Singleton<SaveManager>.Instance.GetMapData<UniRx.Tuple<int, int>>(SaveManager.MapSaveKey.Diff);
		MonoSingleton<GameManager>.Instance.platformGateway.SendEvent("PlayerRevive", new object[]
		{
			string.Format("{0}_{1}", mapData?.Item1, mapData?.Item2 + 1)
		});
	}
}

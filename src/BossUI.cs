/*
 * Shows the health panel for a boss or elite monster, choosing the layout through the type
 * controller. init routes each monster: in a two-boss fight the first goes to this panel's boss
 * layout and the second to a separately loaded BossTwo. Otherwise Princes_3 gets the segmented
 * boss bar and Elite_2 a plain bar scaled to MaxHp. Both layouts subscribe to HP changes and close
 * the panel through CloseUi on death or a matching EnemKilled event.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using FairyGUI;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 进入boss战ui。
/// </summary>
public class BossUI : UIBase
{
	Monster m_monster;
	MonsterType monsterType;
	CompositeDisposable m_disposable;
	Controller m_type;
	Controller m_Attrexp;
	GComponent m_BossUI;
	Controller m_TypeCtrl;
	Controller m_ColorCtrl;
	Controller m_ColorBgCtrl;
	GProgressBar m_Bar;
	GProgressBar m_BarBai;
	GObject m_BarBg;
	GObject m_BarNum;
	GComponent m_EliteUI;
	bool isOver;
	Controller m_bossSan;
	Transition m_BossRock;
	Transition m_BossTwinkle;
	bool isTwinkle;
	bool isRock;
	State m_state = State.Stage_1;
	int LMax = 500;
	private float Stage_2_v = 0.75f;
	private float Stage_3_v = 0.4f;
	/// <summary>
	/// Counts the bosses taken by this panel in a two-boss fight; the subscription's local num
	/// shadows it.
	/// </summary>
	private int num = 0;
	private bool isTwoBoss;

	public override void OnGetComp()
	{
		SetParameters(true, false, false, true, false, false, false, 0);
		base.OnGetComp();
		m_BossUI = mainComp.GetChild("Boss").asCom;
		m_EliteUI = mainComp.GetChild("Elite").asCom;
		m_type = mainComp.GetController("type");
		m_Attrexp = mainComp.GetController("Attrexp");
		m_BossRock = mainComp.GetTransition("rock");
		m_BossTwinkle = m_BossUI.GetTransition("twinkle");
		m_bossSan = m_BossUI.GetController("shan");
		m_type.SetSelectedIndex(0);
		vp_GlobalEvent<int>.Register("EnemKilled", OnEnemKilled);
	}

	public override void Init()
	{
		base.Init();
		isTwoBoss = Singleton<EnemyMgr>.Instance.IsTwoBoss();
	}

	void OnEnemKilled(int id)
	{
		MonsterType Type = CSV.EnemAttr.getline(id).Type.toEnum<MonsterType>();
		if (Type == monsterType && m_monster.ID == id)
		{
			CloseUi();
		}
	}

	void InitCom(GComponent ui)
	{
		m_TypeCtrl = ui.GetController("Icon");
		m_BarNum = ui.GetChild("Num");
		m_Bar = ui.GetChild("bar").asProgress;
		m_ColorCtrl = m_Bar.asCom.GetController("color");
	}

	public void init(Monster monster)
	{
		if (isTwoBoss)
		{
			// Alternates: at count 0 the monster binds here and the count goes up, at count 1 it
			// goes to BossTwo and the count resets, so a third boss would come back here.
			if (num >= 1)
			{
				num = 0;
				GameUtils.UiMgr.LoadUI<BossTwo>(ui =>
				{
					ui.init(monster);
				});
			}
			else
			{
				isOver = false;
				debug.log("特殊怪物", monster.name, monster.ID, monster.monsterType);
				m_monster = monster;
				monsterType = m_monster.monsterType;
				initBossUi();
				num++;
			}
		}
		else
		{
			isOver = false;
			debug.log("特殊怪物", monster.name, monster.ID, monster.monsterType);
			m_monster = monster;
			monsterType = m_monster.monsterType;
			// Other monster types are bound but get neither layout.
			if (m_monster.monsterType == MonsterType.Princes_3)
			{
				initBossUi();
			}
			else if (m_monster.monsterType == MonsterType.Elite_2)
			{
				initEliteUi();
			}
		}
	}

	void initBossUi()
	{
		if (m_monster.ID == 10302211 || m_monster.ID == 10303211)
		{
			m_Attrexp.SetSelectedIndex(1);
		}
		// type page 2 is the boss layout and page 1 the elite one; page 0 is set at start and on
		// close.
		m_type.SetSelectedIndex(2);
		m_BossUI.visible = true;
		InitCom(m_BossUI);
		m_Bar.asCom.GetChild("bg").visible = false;
		m_BarBai = m_BossUI.GetChild("baid").asProgress;
		m_BarBg = m_BarBai.asCom.GetChild("bg");
		m_BarBai.asCom.GetController("color").SetSelectedIndex(5);
		m_ColorBgCtrl = m_BarBai.asCom.GetController("colorbg");
		int icon = m_monster.monsterData.Icon.toInt();
		m_BossUI.asLabel.title = m_monster.monsterData.Name;
		int curHp = m_monster.GetCurAttr().Hp.toInt();
		int maxHp = m_monster.GetCurAttr().MaxHp.toInt();
		m_TypeCtrl.SetSelectedIndex(icon);
		BossTwinkleStop();
		m_Bar.max = LMax;
		m_Bar.TweenValue(LMax, 0.1f);
		m_BarBai.max = LMax;
		m_BarBai.TweenValue(LMax, 0.1f);
		m_disposable = new CompositeDisposable();
		List<int> clist = new List<int>()
		{
			0,
			1,
			2,
			3
		};
		// Shuffled once per init, so each fight steps through the four colors 0 to 3 in a random
		// but fixed order.
		Utilitys.RandomizeList(clist);
		int upNum = 999;
		int cid = 0;
		m_monster.ObserveEveryValueChanged(b => b.GetCurAttr().Hp).Subscribe(hp =>
		{
			float showHp = hp % LMax;
			int num = (int)(hp / LMax);
			if (upNum != num)
			{
				upNum = num;
				int c1 = clist[cid % clist.Count];
				int c2 = clist[(cid + 1) % clist.Count];
				if (num == 0)
				{
					// Last segment: color page 4, outside the shuffled 0 to 3, and the underlay
					// hidden; with exactly one segment left, the underlay shows page 4 instead.
					m_ColorCtrl.SetSelectedIndex(4);
					m_BarBg.visible = false;
					m_BarNum.text = string.Empty;
				}
				else if (num == 1)
				{
					m_ColorCtrl.SetSelectedIndex(c1);
					m_ColorBgCtrl.SetSelectedIndex(4);
					m_BarNum.text = string.Empty;
				}
				else
				{
					m_ColorCtrl.SetSelectedIndex(c1);
					m_ColorBgCtrl.SetSelectedIndex(c2);
					m_BarNum.text = $"X{num}";
				}
				cid++;
				m_Bar.TweenValue(LMax, 0);
				m_BarBai.TweenValue(LMax, 0.1f);
				Timer.Instance.Add(0.1f, 1, () =>
				{
					m_Bar.TweenValue(showHp, 0);
					m_BarBai.TweenValue(showHp, 0.3f);
				});
			}
			else
			{
				// Within one segment the front bar jumps and baid catches up over one second,
				// leaving a trailing strip of lost HP.
				m_Bar.TweenValue(showHp, 0);
				m_BarBai.TweenValue(showHp, 1);
			}
			BossUiEff();
			// Death is checked on each HP change as well as through EnemKilled; CloseUi's guard
			// absorbs the double trigger.
			if (m_monster.m_AttrStrategy.IsDie())
			{
				CloseUi();
			}
		}).AddTo(m_disposable);
	}

	void initEliteUi()
	{
		m_type.SetSelectedIndex(1);
		m_EliteUI.visible = true;
		InitCom(m_EliteUI);
		m_BarBg = m_Bar.asCom.GetChild("bg");
		m_BarBg.visible = false;
		m_ColorCtrl.SetSelectedIndex(4);
		m_EliteUI.asLabel.title = m_monster.monsterData.Name;
		int curHp = m_monster.GetCurAttr().Hp.toInt();
		int maxHp = m_monster.GetCurAttr().MaxHp.toInt();
		// The elite bar is not segmented: its max is the full MaxHp, and it has no stage effects.
		m_Bar.max = maxHp;
		// ShowAnimBar picks a 0.1 s tween or an instant set, here and on every HP change.
		if (EffectsMgr.ins.ShowAnimBar)
		{
			m_Bar.TweenValue(curHp, 0.1f);
		}
		else
			m_Bar.value = curHp;
		m_disposable = new CompositeDisposable();
		m_monster.ObserveEveryValueChanged(b => b.GetCurAttr().Hp).Subscribe(hp =>
		{
			if (EffectsMgr.ins.ShowAnimBar)
			{
				m_Bar.TweenValue(hp, 0.1f);
			}
			else
				m_Bar.value = hp;
			if (m_monster.m_AttrStrategy.IsDie())
			{
				CloseUi();
			}
		}).AddTo(m_disposable);
	}

	public void CloseUi()
	{
		if (isOver)
			return;
		isOver = true;
		if (m_disposable != null)
		{
			m_disposable.Dispose();
		}
		m_type.SetSelectedIndex(0);
		if (m_disposable != null)
		{
			m_disposable.Dispose();
		}
		// Nameplate parts are checked one by one, since any of them may be missing; m_tfl goes
		// back to page 0.
		if (m_monster != null)
		{
			if (m_monster.Nameplate != null)
			{
				if (m_monster.Nameplate.m_tfl != null)
				{
					m_monster.Nameplate.m_tfl.SetSelectedIndex(0);
				}
			}
		}
		Close(10f);
	}

	/// <summary>
	/// The stage is recomputed from CurHp each time, so HP rising above 0.75 returns to Stage_1,
	/// and a later drop fires Rage again.
	/// </summary>
	private void BossUiEff()
	{
		State TempState = State.Stage_1;
		if (m_monster.GetCurAttr().CurHp <= Stage_2_v)
		{
			TempState = State.Stage_2;
			if (m_monster.GetCurAttr().CurHp <= Stage_3_v)
			{
				TempState = State.Stage_3;
			}
		}
		if (TempState != m_state)
		{
			m_state = TempState;
			if (m_state == State.Stage_2)
			{
				m_monster.Nameplate.Rage();
			}
			else if (m_state == State.Stage_3)
			{
				BossTwinkle();
			}
		}
		if (m_state == State.Stage_3)
		{
			BossRock();
		}
	}

	public void BossTwinkle()
	{
		// isTwinkle keeps the looping flash from restarting; only BossTwinkleStop, called during
		// setup, clears it.
		if (!isTwinkle)
		{
			isTwinkle = true;
			m_bossSan.SetSelectedIndex(1);
			m_BossTwinkle.Play(-1);
		}
	}

	public void BossTwinkleStop()
	{
		isTwinkle = false;
		m_bossSan.SetSelectedIndex(0);
		m_BossTwinkle.Stop();
	}

	public void BossRock()
	{
		// isRock stays set until the shake transition completes, so hits during a shake request
		// nothing extra.
		if (!isRock)
		{
			isRock = true;
			m_BossRock.Play(() => { isRock = false; });
		}
	}

	/// <summary>
	/// Hides or shows the whole panel without unbinding the monster or its subscription.
	/// </summary>
	public void SetShow(bool isv)
	{
		this.mainComp.visible = isv;
	}

	public enum State
	{
		Stage_1,
		Stage_2,
		Stage_3,
		Stage_4
	}
}

/*
 * Shows a boss health panel, the one BossUI loads for the second boss of a two-boss fight. init
 * binds a Monster, and initBossUi subscribes to its HP so each change redraws a bar cut into
 * 500-point segments with shuffled colors and a slower baid bar. BossUiEff then adds rage,
 * flashing and shaking as HP falls. Death or a matching EnemKilled event closes the panel through
 * CloseUi.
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
public class BossTwo : UIBase
{
	Monster m_monster;
	MonsterType monsterType;
	CompositeDisposable m_disposable;
	GComponent m_BossUI;
	Controller m_TypeCtrl;
	Controller m_ColorCtrl;
	Controller m_ColorBgCtrl;
	GProgressBar m_Bar;
	GProgressBar m_BarBai;
	GObject m_BarBg;
	GObject m_BarNum;
	bool isOver;
	Controller m_bossSan;
	Transition m_BossRock;
	Transition m_BossTwinkle;
	bool isTwinkle;
	bool isRock;
	State m_state = State.Stage_1;
	/// <summary>
	/// HP per bar segment; the bar shows HP modulo this, and the segment count is HP divided by it.
	/// </summary>
	int LMax = 500;
	private float Stage_2_v = 0.75f;
	private float Stage_3_v = 0.4f;

	public override void OnGetComp()
	{
		SetParameters(true, false, false, true, false, false, false, 0);
		base.OnGetComp();
		m_BossUI = mainComp.GetChild("Boss").asCom;
		m_BossRock = mainComp.GetTransition("rock");
		m_BossTwinkle = m_BossUI.GetTransition("twinkle");
		m_bossSan = m_BossUI.GetController("shan");
		vp_GlobalEvent<int>.Register("EnemKilled", OnEnemKilled);
	}

	public override void Init()
	{
		base.Init();
	}

	/// <summary>
	/// Needs init to have run, since it reads m_monster; it closes only if both the table type of
	/// the id and the id itself match the bound monster.
	/// </summary>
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
		isOver = false;
		debug.log("特殊怪物", monster.name, monster.ID, monster.monsterType);
		m_monster = monster;
		monsterType = m_monster.monsterType;
		initBossUi();
	}

	void initBossUi()
	{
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
		Utilitys.RandomizeList(clist);
		// Starts at 999 so the first HP value, unless it spans exactly 999 segments, takes the
		// segment-change branch.
		int upNum = 999;
		int cid = 0;
		m_monster.ObserveEveryValueChanged(b => b.GetCurAttr().Hp).Subscribe(hp =>
		{
			// Example: hp 1234 gives showHp 234 and num 2, so the bar shows 234 of 500 with X2; hp
			// 734 gives num 1 and no count text.
			float showHp = hp % LMax;
			int num = (int)(hp / LMax);
			if (upNum != num)
			{
				upNum = num;
				// This change's c2 is the next change's c1, so the underlay shows the color the
				// next segment will take: order [2,0,3,1] gives 2 over 0, then 0 over 3.
				int c1 = clist[cid % clist.Count];
				int c2 = clist[(cid + 1) % clist.Count];
				if (num == 0)
				{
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
				// On a new segment both bars refill to 500, then after 0.1 s the front bar jumps
				// to the remainder while baid slides there over 0.3 s.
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
				m_Bar.TweenValue(showHp, 0);
				m_BarBai.TweenValue(showHp, 1);
			}
			BossUiEff();
			if (m_monster.m_AttrStrategy.IsDie())
			{
				CloseUi();
			}
		}).AddTo(m_disposable);
	}

	/// <summary>
	/// isOver makes repeat calls return at once, so death and EnemKilled cannot both close the
	/// panel.
	/// </summary>
	public void CloseUi()
	{
		if (isOver)
			return;
		isOver = true;
		if (m_disposable != null)
		{
			m_disposable.Dispose();
		}
		if (m_disposable != null)
		{
			m_disposable.Dispose();
		}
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
	/// Rage fires once on entering Stage_2 and the endless flash on entering Stage_3; while in
	/// Stage_3, every HP change also requests a shake.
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
		if (!isRock)
		{
			isRock = true;
			m_BossRock.Play(() => { isRock = false; });
		}
	}

	public enum State
	{
		Stage_1,
		Stage_2,
		Stage_3,
		Stage_4
	}
}

/*
 * Shows a timed wave defense: Show takes a list of (wave number, countdown seconds, icon name)
 * entries and spawns the first. A per-frame ticker then counts down and moves to the next wave at
 * zero, or sooner when WaveClear reports the current wave. After the last wave the ticker stops
 * and show page 1 is selected. RefreshData moves a progress mask on the first effect's material,
 * and ShowLoadEff2 swaps to the second effect and closes the panel.
 */
using System;
using System.Collections.Generic;
using UniRx;
using FairyGUI;
using UnityEngine;

public class DefendUI : UIBase
{
	private GObject m_wave;
	private GObject m_time;
	private GProgressBar m_progress;
	private GLoader m_icon;
	private Controller m_showCtrl;
	private FguiWrapper m_loadEff1;
	private FguiWrapper m_loadEff2;
	private Material m_effMat;
	private const float minRendOffset = 0.5f;
	private const float maxRendOffset = -0.5f;
	private int m_index;
	private int m_totalWave;
	private float m_curOffset;
	private Action <int> m_spawnCb;
	private List<UniRx.Tuple<int,float,string>> m_spawnList = new List<UniRx.Tuple<int, float, string>>();
	private float m_countDown;
	private CompositeDisposable m_dispose;

	public override void OnGetComp()
	{
		SetParameters(true, false, false, true, false, false, false, 0);
		base.OnGetComp ();
		m_wave = mainComp.GetChild("wave");
		m_time = mainComp.GetChild("time");
		m_progress = mainComp.GetChild("progress").asProgress;
		m_icon = mainComp.GetChild("icon").asLoader;
		m_showCtrl = mainComp.GetController("show");
		m_loadEff1 = new FguiWrapper(mainComp.GetChild("effect1").asGraph, "VFX_UI_JinDuTiao_a");
		m_loadEff2 = new FguiWrapper(mainComp.GetChild("effect2").asGraph, "VFX_UI_JinDuTiao_b");
	}

	public override void Uninit()
	{
		base.Uninit ();
		if(m_dispose != null){
			m_dispose.Dispose();
		}
	}

	public override void RegisterAllMessages()
	{
		base.RegisterAllMessages();
		vp_GlobalEvent<int>.Register("WaveClear", CurWaveSkip);
	}

	public override void UnregisterAllMessages()
	{
		base.UnregisterAllMessages();
		vp_GlobalEvent<int>.Unregister("WaveClear", CurWaveSkip);
	}

	public override UiLayerType GetUiLayer()
	{
		return UiLayerType.MiddleLayer;
	}

	public override void OnRemoved()
	{
		base.OnRemoved ();
		if(m_loadEff2.Wrapper != null)
			m_loadEff2.Dispose();
	}

	public void Show(List<UniRx.Tuple<int,float,string>> _spawnList, int _totalEnemy, int _totalWave, Action<int> _spawnCb){
		m_spawnList = _spawnList;
		m_totalWave = _totalWave;
		m_spawnCb = _spawnCb;
		m_index = 0;
		m_progress.value = 0;
		m_progress.max = _totalEnemy;
		m_curOffset = 0.5f;
		GameUtils.PlayUiEffect(ref m_loadEff1);
		// sharedMaterial is edited, so every renderer using that material sees the mask offset.
		m_effMat = m_loadEff1.Wrapper.wrapTarget.transform.Find("uv").GetComponent<ParticleSystem>().GetComponent<Renderer>().sharedMaterial;
		m_effMat.SetTextureOffset("_masktex", new Vector2(0, m_curOffset));
		DoSpawn();
		m_dispose = new CompositeDisposable();
		Observable.EveryUpdate().Subscribe(_ =>{
			m_countDown -= Time.deltaTime;
			// The text shows the truncated seconds and turns red once six or fewer remain.
			m_time.text = GameUtils.uiToColor(TimeTool.FormatTime((int)m_countDown), m_countDown <= 6 ? "#ff0000" : "#ffffff");
			if(m_countDown <= 0){
				DoNextWave();
			}
		}).AddTo(m_dispose);
	}

	private void CurWaveSkip(int _wave){
		if (m_index < m_spawnList.Count) {
			// Only a clear of the wave now counting down advances; after the last wave m_index
			// equals the count, and further events are ignored.
			if(_wave == m_spawnList[m_index].Item1){
				DoNextWave();
			}
		}
	}

	private void DoNextWave(){
		// m_index is advanced before the check, so the last entry's countdown or clear ends the
		// sequence.
		if (++m_index >= m_spawnList.Count) {
			m_dispose.Dispose();
			m_showCtrl.SetSelectedIndex(1);
			return;
		}
		DoSpawn();
	}

	private void DoSpawn(){
		m_countDown = m_spawnList[m_index].Item2;
		m_wave.text = string.Format("{0}/{1}", m_spawnList[m_index].Item1, m_totalWave);
		m_icon.url =  IconManager.GetUrlByFairyAtals("DefendUI", m_spawnList[m_index].Item3);
		if(m_spawnCb != null)
			m_spawnCb(m_spawnList[m_index].Item1);
	}

	/// <summary>
	/// The offset is 0.5 minus the killed share of max: 10 of 40 gives 0.25, and all killed gives
	/// -0.5.
	/// </summary>
	public void RefreshData(int _killNum){
		float per = (float)(_killNum / m_progress.max);
		float scale = -1 * per;
		m_curOffset = 0.5f + scale;
		m_effMat.SetTextureOffset("_masktex", new Vector2(0, m_curOffset));
	}

	public void ShowLoadEff2(){
		m_effMat.SetTextureOffset("_masktex", new Vector2(0, 0.5f));
		m_loadEff1.Dispose();
		GameUtils.PlayUiEffect(ref m_loadEff2);
		// The panel closes one second after the second effect starts.
		Timer.Instance.Add(1f, 0, ()=>{
			Close(1f);
		});
	}
}

/*
 * Control panel for a Crossbow: InitData binds the bow and exit callback and returns BtnAnalyze,
 * which the caller uses to report whether up, down and shooting are allowed. Up and down disable
 * both move buttons until BtnAnalyze re-enables them. A shot starts a cooldown counted per frame
 * against ArrowCd. Uninit ends the ticker and runs the exit callback.
 */
using System;
using FairyGUI;
using UniRx;
using UnityEngine;

public class CrossbowUI : UIBase
{
	private Controller m_showCtrl;
	private GProgressBar m_progress;
	private GList m_list;
	private GObject m_upBtn;
	private GObject m_downBtn;
	private GObject m_shootBtn;
	private Crossbow m_bow;
	private bool m_inCd;
	private bool m_canShoot;
	private float m_timer;
	private CompositeDisposable m_dispose;
	private Action m_exitCb;

	//组件初始化
	public override void OnGetComp()
	{
		SetParameters(true, true, false, false, false, false, false, 0);
		base.OnGetComp ();
		m_showCtrl = mainComp.GetController("show");
		m_progress = mainComp.GetChild("progress").asProgress;
		m_list = mainComp.GetChild("list").asList;
		m_upBtn = mainComp.GetChild("upBtn");
		m_downBtn = mainComp.GetChild("downBtn");
		m_shootBtn = mainComp.GetChild("shootBtn");
	}

	public override void RegisterAllMessages()
	{
		base.RegisterAllMessages();
		m_upBtn.onClick.Add(()=>{OnMove(true);});
		m_downBtn.onClick.Add(()=>{OnMove(false);});
		m_shootBtn.onClick.Add(OnShoot);
	}

	public override void UnregisterAllMessages()
	{
		base.UnregisterAllMessages();
		m_upBtn.onClick.Clear();
		m_downBtn.onClick.Clear();
		m_shootBtn.onClick.Clear();
	}

	public override void Uninit()
	{
		base.Uninit();
		if (m_dispose != null) {
			m_dispose.Dispose ();
		}
		if (m_exitCb != null) {
			m_exitCb ();
		}
	}

	public Action<bool, bool, bool> InitData(Crossbow _obj, Action _exitCb){
		m_bow = _obj;
		m_exitCb = _exitCb;
		m_showCtrl.SetSelectedIndex(0);
		m_inCd = false;
		m_canShoot = true;
		m_timer = 0;
		RefreshItems();
		m_dispose = new CompositeDisposable();
		// Counts only while m_inCd; after ArrowCd seconds the cooldown ends and the timer restarts
		// at zero.
		Observable.EveryUpdate().Subscribe(_ =>{
			if(m_inCd){
				m_timer += Time.deltaTime;
				if(m_timer >= m_bow.ArrowCd){
					m_inCd = false;
					m_timer = 0;
				}
			}
		}).AddTo(m_dispose);
		return BtnAnalyze;
	}

	/// <summary>
	/// Only _totalNum is used, as the bar max, and the bar restarts at zero.
	/// </summary>
	public void InitData(int _killNum, int _totalNum){
		m_progress.value = 0;
		m_progress.max = _totalNum;
	}

	public void RefreshData(int _killNum, int _totalNum){
		m_progress.value = _killNum;
	}

	private void RefreshItems(){
		for (int i = 0; i < m_list.numChildren; i++) {
			GComponent tempObj = m_list.GetChildAt(i).asCom;
			Controller tempCtrl = tempObj.GetController("ctrl");
			tempCtrl.SetSelectedIndex(0);
			// Each slot first resets to page 0, then takes the icon of any entry whose Pos matches
			// its index; when two entries share a Pos, the last one wins.
			if(m_bow.Icons.Length > 0){
				for (int j = 0; j < m_bow.Icons.Length; j++) {
					if(m_bow.Icons[j].Pos == i){
						tempCtrl.SetSelectedIndex(m_bow.Icons[j].icon);
					}
				}
			}
		}
	}

	private void OnMove(bool _up){
		m_upBtn.enabled = false;
		m_downBtn.enabled = false;
		m_bow.DoMove(_up);
	}

	private void OnShoot(){
		// Both the cooldown and the last BtnAnalyze verdict must allow the shot; otherwise a click
		// does nothing.
		if(m_inCd || !m_canShoot)
			return;
		m_inCd = true;
		m_bow.DoShoot();
	}

	private void BtnAnalyze(bool _canUp, bool _canDown, bool _canShoot){
		m_upBtn.enabled = _canUp;
		m_downBtn.enabled = _canDown;
		m_canShoot = _canShoot;
	}

	/// <summary>
	/// show page 1 is selected here and page 2 by ShowFail; InitData resets it to 0.
	/// </summary>
	public void ShowSuccess(){
		m_showCtrl.SetSelectedIndex(1);
	}

	public void ShowFail () {
		m_showCtrl.SetSelectedIndex(2);
	}
}

/*
 * TaskItem shows one slot of TaskManager.PoolTasks and runs its buttons; TaskUI binds list child i
 * to slot i on open and disposes every item's timer on close. Init stores manager, slot and
 * callbacks, starts a per-frame subscription and draws the slot. While the slot reports
 * CanCountDown, the subscription shows the refresh page and counts CountDownTimer down, asking the
 * manager to refill the slot at zero; otherwise RefreshStatus picks a page from the Acquired,
 * Finished and Tracked flags. Button handlers call the manager for the slot and redraw, and
 * tracking changes make TaskUI refresh every item's page.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TaskItem : UISubPanel
{
    /// <summary>
    /// Pages of showCtrl, cast to int, so the order must match the controller.
    /// </summary>
    enum ShowType
    {
        Acquire,
        Acquired,
        Tracked,
        Reward,
        Refresh
    }

    Controller m_showCtrl;
    GProgressBar m_progess;
    GLoader m_icon;
    GObject m_desc;
    GObject m_refresh;
    GObject m_num;
    GObject m_refreshBtn;
    GObject m_acquireBtn;
    GObject m_trackBtn;
    GObject m_rewardBtn;
    GButton m_acceBtn;

    int m_slot;
    TaskPool m_data;
    TaskManager m_mgr;
    Action m_untrackCb;
    Action<List<ItemInfo>> m_rewardCb;

    /// <summary>
    /// Holds the per-frame timer subscription; created in Init and disposed by DisposeTimer.
    /// </summary>
    UniRx.CompositeDisposable m_dispose;

    public TaskItem() { }

    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);

        m_showCtrl = GetController("showCtrl");
        m_progess = GetChild("progress").asProgress;
        m_icon = GetChild("icon").asLoader;
        m_desc = GetChild("desc");
        m_refresh = GetChild("refresh");
        m_num = GetChild("num");
        m_refreshBtn = GetChild("refreshBtn");
        m_acquireBtn = GetChild("acquireBtn");
        m_trackBtn = GetChild("trackBtn");
        m_rewardBtn = GetChild("rewardBtn");
        m_acceBtn = GetChild("acceBtn").asButton;
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();

        m_refreshBtn.onClick.Add(RefreshTask);
        m_acquireBtn.onClick.Add(AcquireTask);
        m_trackBtn.onClick.Add(TrackTask);
        m_rewardBtn.onClick.Add(FinishTask);
        m_acceBtn.onClick.Add(AcceRefresh);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();

        m_refreshBtn.onClick.Clear();
        m_acquireBtn.onClick.Clear();
        m_trackBtn.onClick.Clear();
        m_rewardBtn.onClick.Clear();
        m_acceBtn.onClick.Clear();
        m_data = null;
        m_mgr = null;
        m_untrackCb = null;
        m_rewardCb = null;

        // Disposal stops the subscription, so no later frame reads the references dropped above.
        DisposeTimer();
    }

    public void DisposeTimer()
    {
        m_dispose.Dispose();
    }

    public void Init(TaskManager _mgr, int _index, Action _untrackCb, Action<List<ItemInfo>> _rewardCb)
    {
        m_mgr = _mgr;
        m_slot = _index;
        // Later redraws read this same object rather than looking the slot up again.
        m_data = m_mgr.PoolTasks[m_slot];
        m_untrackCb = _untrackCb;
        m_rewardCb = _rewardCb;
        m_dispose = new UniRx.CompositeDisposable();
        //Timer
        UniRx.Observable.EveryLateUpdate()
        .Subscribe(_ =>
        {
            if (m_data.CanCountDown)
            {
                m_showCtrl.SetSelectedIndex((int)ShowType.Refresh);
                m_data.CountDownTimer -= Time.deltaTime;
                m_refresh.text = string.Format("下一个任务委托于 {0} 后刷新", TimeTool.FormatTime((int)m_data.CountDownTimer).uiToColor("#22CA2F"));
                if (m_data.CountDownTimer <= 0)
                {
                    m_mgr.CountdownRefresh(m_slot);
                    RefreshData();
                }
            }
        }).AddTo(m_dispose);
        RefreshData();

    }

    void RefreshData()
    {
        // During a countdown only the speed-up button is updated, since the timer sets the page
        // and text.
        if(m_data.CanCountDown)
        {
            RefreshAcce();
            return;
        }
        m_desc.text = m_data.Data.CsvData.Desc;
        var item = CSV.Items.getline(m_data.Data.Reward.itemId.ToString());
        m_icon.url = IconManager.GetUrlByFairyAtals(item.atlas, item.icon);
        m_num.text = m_data.Data.Reward.count.ToString();

        // A MaxCount of 0 hides the progress bar.
        if (m_data.Data.MaxCount == 0)
        {
            m_progess.visible = false;
        }
        else
        {
            m_progess.visible = true;
            m_progess.value = m_data.Data.Count;
            m_progess.max = m_data.Data.MaxCount;
        }

        RefreshStatus();
    }

    /// <summary>
    /// Not acquired gives Acquire; acquired and finished gives Reward; acquired but unfinished
    /// gives Tracked or Acquired by the Tracked flag.
    /// </summary>
    public void RefreshStatus()
    {
        if(m_data.CanCountDown)
        {
            return;
        }

        if (m_data.Data.Acquired)
        {
            if(m_data.Data.Finished)
            {
                m_showCtrl.SetSelectedIndex((int)ShowType.Reward);
            }
            else
            {
                if (m_data.Data.Tracked)
                {
                    m_showCtrl.SetSelectedIndex((int)ShowType.Tracked);
                }
                else
                {
                    m_showCtrl.SetSelectedIndex((int)ShowType.Acquired);
                }
            }
        }
        else
        {
            m_showCtrl.SetSelectedIndex((int)ShowType.Acquire);
        }
    }

    /// <summary>
    /// The button is disabled when AcceCount is 0. Its label uses half of CurInterval: 300 gives
    /// 150, which is 60 or more, so it shows 150 / 60 minutes; 90 gives 45, shown in seconds.
    /// </summary>
    void RefreshAcce()
    {
        m_acceBtn.enabled = m_data.AcceCount == 0 ? false : true;
        var total = m_data.CurInterval / 2;
        if (total >= 60)
        {
            m_acceBtn.title = string.Format("加快{0}分钟", total / 60);
        }
        else
        {
            m_acceBtn.title = string.Format("加快{0}秒", total);
        }
    }

    void RefreshTask()
    {
        m_mgr.RefreshTask(m_slot);
        RefreshData();
    }

    void AcquireTask()
    {
        m_mgr.AcquireTask(m_slot);
        // The page is set directly here, not through RefreshStatus.
        m_showCtrl.SetSelectedIndex((int)ShowType.Acquired);
    }

    void TrackTask()
    {
        // Toggles tracking; TaskUI's callback then refreshes every item's page, this one included.
        m_mgr.TrackTask(m_slot, !m_data.Data.Tracked);
        if (null != m_untrackCb)
        {
            m_untrackCb();
        }
    }

    void FinishTask()
    {
        // The reward list is built from Data.Reward before the manager finishes the task;
        // afterwards a TaskFinish event goes to the platform gateway and the slot is redrawn.
        if (null != m_rewardCb)
        {
            List<ItemInfo> rewards = new List<ItemInfo>();
            rewards.Add(m_data.Data.Reward);
            m_rewardCb(rewards);
        }
        m_mgr.FinishTask(m_slot);
        MonoSingleton<GameManager>.Instance.platformGateway.SendEvent("TaskFinish");
        RefreshData();
    }

    void AcceRefresh()
    {
        m_mgr.AcceTask(m_slot);
        // If the slot is still counting down only the button is redrawn; otherwise the whole slot.
        if (m_data.CanCountDown)
        {
            RefreshAcce();
        }
        else
        {
            RefreshData();
        }
    }
}

public class TaskUI : UIBase
{
    GList m_list;

    TaskManager m_mgr;

    public TaskUI()
    {

    }

    public override void SetPackageItemExtension()
    {
        GameUtils.SetPackageItemExtension<TaskUI, TaskItem>(this);
    }

    public override void OnGetComp()
    {
        var ifhasanim = EffectsMgr.ins.ShowAnimUI;
        SetParameters(true, true, true, false, ifhasanim, false, false, 0f, UiBgType.Small);
        base.OnGetComp();

        m_list = mainComp.GetChild("list").asList;
    }

    public override void Init()
    {
        base.Init();

        m_mgr = GameUtils.GetModule<TaskManager>();
        // The manager's OnOpenUI runs before any item reads its slot.
        m_mgr.OnOpenUI();
        InitData();
    }

    public override UiLayerType GetUiLayer() { return UiLayerType.MiddleLayer; }

    public override void Close(float time = 10f)
    {
        base.Close(time);

        // Every item's timer is disposed on close so no subscription keeps running.
        for (int i = 0; i < m_list.numChildren; i++)
        {
            TaskItem item = (TaskItem)m_list.GetChildAt(i);
            item.DisposeTimer();
        }
    }

    void InitData()
    {
        // List child i is bound to slot i, so PoolTasks needs at least as many slots as the list
        // has children.
        for (int i = 0; i < m_list.numChildren; i++)
        {
            TaskItem item = (TaskItem)m_list.GetChildAt(i);
            item.Init(m_mgr, i, UntrackRefresh, (_rewards) =>
            {
                GameUtils.ShowRewardPanel(_rewards);
            });
        }
    }

    void UntrackRefresh()
    {
        for (int i = 0; i < m_list.numChildren; i++)
        {
            TaskItem item = (TaskItem)m_list.GetChildAt(i);
            item.RefreshStatus();
        }
    }
}

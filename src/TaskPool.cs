/*
 * Represents one task slot: its current task and type, plus the refresh timing for that slot.
 * Values that must outlive a session are stored in SaveManager under the slot number: last refresh
 * time, finish count, acceleration count, task IDs and last day. Accmulation, CountDownTimer and
 * CanCountDown live only in memory. The refresh interval is RefreshTime × (FinishCount + 1)
 * seconds, measured from LastSaveTime. When it elapses, Reset marks a pending reward and the
 * callback lets TaskManager draw a new task. FinishCount goes back to zero each day, with days
 * counted from 06:00.
 */
using UnityEngine;
using System;

public class TaskPool
{
    public int Slot;
    /// <summary>
    /// 1 after Reset, meaning a reward is pending; FinishTask sets it back to 0. FinishTask uses it
    /// to decide whether to draw a new task at once.
    /// </summary>
    public int Accmulation;
    public int CurInterval;
    public float CountDownTimer;
    public bool CanCountDown;

    public TaskType Type;
    public TaskItemData Data;

    /// <summary>
    /// Bound by TaskManager to RefreshTaskPoolData for this slot.
    /// </summary>
    private Action<int> RefreshCb;

    /// <summary>
    /// 初始化任务栏 读取存档的任务数据
    /// </summary>
    public TaskPool(int _slot, Action<int> _cb)
    {
        Slot = _slot;
        CountDownTimer = 0;
        CanCountDown = false;
        Accmulation = 0;
        CurInterval = 0;
        RefreshCb = _cb;
        Type = TaskType.Null;
        Data = null;
        // A non-empty saved DataID rebuilds the task and takes its type from the data. Otherwise
        // the slot starts empty with type Null.
        string id = Singleton<SaveManager>.Instance.GetTaskData<string>(SaveManager.TaskSaveKey.DataID, Slot);
        if (!string.IsNullOrEmpty(id))
        {
            Data = new TaskItemData(id, Slot);
            Type = Data.SelfType;
        }

        DateTime now = System.DateTime.Now;
        DateTime lastDay = Singleton<SaveManager>.Instance.GetTaskData<DateTime>(SaveManager.TaskSaveKey.LastDay, Slot);
        // Before 06:00, the daily reset happens only when TimeTool reports LastSaveTime as a new
        // day at least one day behind. The period is then dated yesterday at 06:00. From 06:00 on,
        // the reset dates the period today at 06:00.
        if (!TimeTool.IsSameDay(now, lastDay))
        {
            if (now.Hour < 6)
            {
                if (TimeTool.isNewDay(now, LastSaveTime) && TimeTool.GetDayDelta(now, LastSaveTime) >= 1)
                {
                    DateTime yes = now.AddDays(-1);
                    FinishCount = 0;
                    LastSaveTime = new DateTime(yes.Year, yes.Month, yes.Day, 6, 0, 0);
                    Singleton<SaveManager>.Instance.SaveTaskData(SaveManager.TaskSaveKey.LastDay, Slot, yes);
                }
            }
            else
            {
                FinishCount = 0;
                LastSaveTime = new DateTime(now.Year, now.Month, now.Day, 6, 0, 0);
                Singleton<SaveManager>.Instance.SaveTaskData(SaveManager.TaskSaveKey.LastDay, Slot, now);
            }
        }
    }

    /// <summary>
    /// Each access goes straight to SaveManager, so an expression like ++FinishCount is a load
    /// followed by a save.
    /// </summary>
    public DateTime LastSaveTime
    {
        get { return Singleton<SaveManager>.Instance.GetTaskData<DateTime>(SaveManager.TaskSaveKey.LastTime, Slot); }
        set { Singleton<SaveManager>.Instance.SaveTaskData<DateTime>(SaveManager.TaskSaveKey.LastTime, Slot, value); }
    }

    public int FinishCount
    {
        get { return Singleton<SaveManager>.Instance.GetTaskData<int>(SaveManager.TaskSaveKey.FinishCount, Slot); }
        set { Singleton<SaveManager>.Instance.SaveTaskData<int>(SaveManager.TaskSaveKey.FinishCount, Slot, value); }
    }

    public int AcceCount
    {
        get { return Singleton<SaveManager>.Instance.GetTaskData<int>(SaveManager.TaskSaveKey.AcceCount, Slot); }
        set { Singleton<SaveManager>.Instance.SaveTaskData(SaveManager.TaskSaveKey.AcceCount, Slot, value); }
    }
    
    public void OnOpenUI()
    {
        TimeSpan calc = DateTime.Now.Subtract(LastSaveTime);
        // Example: RefreshTime 600 and FinishCount 2 give an 1800 s interval. With 2000 s elapsed,
        // the slot resets and, if empty, draws a task.
        CurInterval = CustomVars.Instance.TASK_REFRESH.RefreshTime * (FinishCount + 1);
        if (calc.TotalSeconds >= CurInterval)
        {
            Reset();
            if (Type == TaskType.Null)
            {
                RefreshCb.Invoke(Slot);
            }
        }
        // Runs only when no reward is pending and the slot is empty. Example: 500 s elapsed of
        // 1800 gives CountDownTimer 1300.
        if (Accmulation == 0 && (int)Type == 0)
        {
            //如果计时器没有奖励可领且没有任务 剩余时间开启计时器倒计时
            CountDownTimer = CurInterval - (int)calc.TotalSeconds;
            CanCountDown = true;
        }
    }

    public void SetData(TaskType _type, TaskItemData _data = null)
    {
        Type = _type;
        Data = _data;

        // A task is saved as both DataID and LastID. Null deletes the slot's saved task data.
        if (_data != null)
        {
            Singleton<SaveManager>.Instance.SaveTaskData(SaveManager.TaskSaveKey.DataID, Slot, Data.Id);
            Singleton<SaveManager>.Instance.SaveTaskData(SaveManager.TaskSaveKey.LastID, Slot, Data.Id);
        }
        else
        {
            Singleton<SaveManager>.Instance.DeleteSingleTaskData(Slot);
        }
    }

    /// <summary>
    /// 完成任务 若加速过 下次刷新时间设为0  未加速过  出现完成中标识
    /// </summary>
    public bool FinishTask()
    {
        if (Data.Tracked)
        {
            GameUtils.BattleUi.ShowTask(false, null);
        }

        // The slot is emptied before the timing decision, so TaskManager's redraw sees no type
        // here.
        SetData(TaskType.Null);

        Singleton<StatisticsMgr>.Instance.AddData(new StatisticsTask("Sta_Tsk_Fi"));
        // With a pending reward, FinishCount rises and lengthens the next interval; for example
        // RefreshTime 600 goes from 600 s to 1200 s. The period restarts now, and true asks the
        // caller to draw at once.
        if (Accmulation > 0)
        {
            ++FinishCount;
            Accmulation = 0;
            LastSaveTime = System.DateTime.Now;
            debug.log(CustomVars.Instance.TASK_REFRESH.RefreshTime * (FinishCount + 1));
            CanCountDown = false;
            return true;
        }

        // With no pending reward, the countdown covers what is left of the current period.
        TimeSpan calc = DateTime.Now.Subtract(LastSaveTime);
        CurInterval = CustomVars.Instance.TASK_REFRESH.RefreshTime * (FinishCount + 1);
        CountDownTimer = CurInterval - (int)calc.TotalSeconds;
        CanCountDown = true;
        return false;
    }

    /// <summary>
    /// 加速下次刷新
    /// </summary>
    public void Accelerate()
    {
        // AcceCount is restored only by Reset, so one acceleration is allowed per refresh.
        if (AcceCount <= 0)
        {
            return;
        }

        AcceCount = 0;
        CurInterval = CustomVars.Instance.TASK_REFRESH.RefreshTime * (FinishCount + 1);
        // Takes off half the interval using integer division. Example: a 1200 s interval and 500 s
        // left give -100, which triggers an immediate reset and draw.
        this.CountDownTimer = this.CountDownTimer - CurInterval / 2;
        if (this.CountDownTimer <= 0)
        {
            Reset();
            RefreshCb.Invoke(Slot);
        }
    }

    //更新后 刷新时间设置为原来的倒计时长 刷新时间:0时0分0秒
    public void Reset()
    {
        // Marks a pending reward, restores the acceleration and stops the countdown.
        Accmulation = 1;
        AcceCount = 1;
        CountDownTimer = 0;
        CanCountDown = false;
    }
}

/*
 * Binds one task table row to a save slot. The two-argument constructor derives the task type,
 * unlock rule, completion condition, monitor kind, reward and target count from the row. The
 * progress flags and counter are read and written through the save manager under that slot. The
 * one-argument constructor loads only the row and unlock rule, leaving Slot at 0 and the other
 * fields at their defaults.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using CSV;
using System;

public class TaskItemData
{
    public string Id;
    public int Slot;
    public Task.line CsvData;
    public TaskType SelfType;
    public TaskMonitorType Monitor;
    public TaskUnlockCon Unlock;
    public TaskCon Condition;
    public int MaxCount;
    public ItemInfo Reward;

    public TaskItemData(string _id, int _slot)
    {
        Id = _id;
        Slot = _slot;
        CsvData = Task.getline(_id);
        SelfType = CsvData.Type.toEnum<TaskType>();
        Unlock = CsvData.UnlockCon.toEnum<TaskUnlockCon>();
        Condition = CsvData.Con.toEnum<TaskCon>();
        // Condition is set first because GetMonitor and GetMaxCount both depend on it.
        Monitor = GetMonitor(Condition);
        Reward = new ItemInfo((int)CsvData.RewardID, (int)CsvData.RewardNum);
        MaxCount = GetMaxCount();
    }

    public TaskItemData(string _id)
    {
        CsvData = Task.getline(_id);
        Unlock = CsvData.UnlockCon.toEnum<TaskUnlockCon>();
    }

    #region 获取状态
    /// <summary>
    /// Each state property goes to the save manager on every access and keeps no local copy, so two
    /// instances sharing a slot see each other's writes.
    /// </summary>
    public bool Finished
    {
        get { return Singleton<SaveManager>.Instance.GetTaskData<bool>(SaveManager.TaskSaveKey.DataFinish, Slot); }
        set { Singleton<SaveManager>.Instance.SaveTaskData(SaveManager.TaskSaveKey.DataFinish, Slot, value); }
    }

    public bool Failed
    {
        get { return Singleton<SaveManager>.Instance.GetTaskData<bool>(SaveManager.TaskSaveKey.DataFail, Slot); }
        set { Singleton<SaveManager>.Instance.SaveTaskData(SaveManager.TaskSaveKey.DataFail, Slot, value); }
    }

    public bool Acquired
    {
        get { return Singleton<SaveManager>.Instance.GetTaskData<bool>(SaveManager.TaskSaveKey.DataAcquire, Slot); }
        set { Singleton<SaveManager>.Instance.SaveTaskData(SaveManager.TaskSaveKey.DataAcquire, Slot, value); }
    }

    public bool Tracked
    {
        get { return Singleton<SaveManager>.Instance.GetTaskData<bool>(SaveManager.TaskSaveKey.DataTrack, Slot); }
        set { Singleton<SaveManager>.Instance.SaveTaskData(SaveManager.TaskSaveKey.DataTrack, Slot, value); }
    }

    public int Count
    {
        get { return Singleton<SaveManager>.Instance.GetTaskData<int>(SaveManager.TaskSaveKey.DataNum, Slot); }
        set { Singleton<SaveManager>.Instance.SaveTaskData(SaveManager.TaskSaveKey.DataNum, Slot, value); }
    }
    #endregion

    public void Acquire()
    {
        Acquired = true;
    }

    public void Finish()
    {
        Finished = true;
    }

    public void Track(bool _active)
    {
        // Returns early when the value is unchanged, which skips a save write.
        if (Tracked == _active)
        {
            return;
        }
        Tracked = _active;
    }

    public void Fail(bool _fail)
    {
        Failed = _fail;
    }

    private int GetMaxCount()
    {
        // Kill takes its target from ConArg[1], and Loot, HarmSuccess and DeadKill take it from
        // ConArg[0]. Meet, Success and any other condition use 0. For a Kill row with ConArg {7,
        // 5}, MaxCount is 5.
        switch (Condition)
        {
            case TaskCon.Kill:
                return CsvData.ConArg[1];
            case TaskCon.Meet:
                return 0;
            case TaskCon.Loot:
                return CsvData.ConArg[0];
            case TaskCon.Success:
                return 0;
            case TaskCon.HarmSuccess:
                return CsvData.ConArg[0];
            case TaskCon.DeadKill:
                return CsvData.ConArg[0];
            default:
                return 0;
        }
    }

    private TaskMonitorType GetMonitor(TaskCon _con)
    {
        // Only HarmSuccess and DeadKill get a monitor, Hurt and Dead respectively. Every other
        // condition maps to Null.
        switch (_con)
        {
            case TaskCon.Kill:
            case TaskCon.Meet:
            case TaskCon.Loot:
            case TaskCon.Success:
                return TaskMonitorType.Null;
            case TaskCon.HarmSuccess:
                return TaskMonitorType.Hurt;
            case TaskCon.DeadKill:
                return TaskMonitorType.Dead;
            default:
                return TaskMonitorType.Null;
        }
    }
}

/*
 * Manages three task slots, each a TaskPool, plus the list of tasks the player has accepted from
 * them. Setup reads per-type weights from configuration and creates the pools. Each pool's refresh
 * callback leads back to RefreshTaskPoolData, which picks by weight a task type no pool holds and
 * then a random unlocked task of that type. StartObserveTask subscribes to StatisticsMgr values
 * for every accepted task, and the analysis methods update counts, finish or fail tasks, and
 * redraw the tracked task in the battle UI. OnModuleResetData clears per-run progress and disposes
 * those subscriptions, so observing has to be started again for the next run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BayatGames.SaveGamePro;
using FairyGUI;
using UniRx;

public class TaskManager : IGameModule
{

    /// <summary>
    /// The single pool task shown in the battle UI. TrackTask and InitSavedData set it, and it is
    /// null when nothing is tracked.
    /// </summary>
    private TaskItemData m_trackedTask;

    /// <summary>
    /// Weights copied from TASK_REFRESH.TypeRatio. RefreshTaskPoolData starts at enum value 1, so
    /// entry i-1 is the weight of the type whose value is i.
    /// </summary>
    private List<int> m_ratioGroup = new List<int>();
    /// <summary>
    /// One pool per slot, and the list index equals the slot number. Every method that takes a slot
    /// uses it directly as an index here.
    /// </summary>
    private List<TaskPool> m_taskPools = new List<TaskPool>();
    /// <summary>
    /// Holds the same TaskItemData instances that the pools hold, so progress written by the
    /// analyses is also visible through the pools.
    /// </summary>
    private List<TaskItemData> m_acquiredTasks = new List<TaskItemData>();

    /// <summary>
    /// Collects the subscriptions made by DoObserve. StartObserveTask creates it only when at least
    /// one task is accepted, and OnModuleResetData disposes it.
    /// </summary>
    private CompositeDisposable m_dispose;

    #region

    public List<TaskPool> PoolTasks
    {
        get { return m_taskPools; }
        set { m_taskPools = value; }
    }
    public List<TaskItemData> AcquiredTasks
    {
        get { return m_acquiredTasks; }
        set { m_acquiredTasks = value; }
    }

    #endregion

    #region 游戏Module

    public void OnModuleInit()
    {
        // The TaskPool constructors read each slot's saved task, so save data must be readable
        // before this runs.
        InitTaskPool();
    }

    public void OnModuleResetData()
    {
        // Monitored tasks keep their hurt or death count in Count, so that count is zeroed. The
        // failed flag is cleared because both analysis methods ignore failed tasks.
        for (int i = 0; i < m_acquiredTasks.Count; i++)
        {
            if (m_acquiredTasks[i].Monitor != 0)
            {
                m_acquiredTasks[i].Count = 0;
            }
            if (m_acquiredTasks[i].Failed)
            {
                m_acquiredTasks[i].Failed = false;
            }
            if (m_acquiredTasks[i].Tracked)
            {
                // The tracked task's battle text is redrawn so it shows the restored count and
                // state.
                GameUtils.BattleUi.UpdateTask(TaskShowDesc(m_acquiredTasks[i]));
            }
        }

        Singleton<StatisticsMgr>.Instance.Reset();
        // Subscriptions exist only after StartObserveTask found accepted tasks, which is why this
        // can be null.
        if (m_dispose != null)
        {
            m_dispose.Dispose();
        }
    }

    public void OnModuleInitComplete() { }
    public void OnModulePrepared() { }
    public void OnModuleUpdate() { }
    public void OnModuleQuit() { }

    #endregion

    #region

    private void InitTaskPool()
    {
        //初始化每个类型比率
        var ratio = CustomVars.Instance.TASK_REFRESH.TypeRatio;
        // Copied in configuration order, so position i-1 must hold the weight for TaskType value
        // i.
        for (int i = 0; i < ratio.Length; i++)
        {
            m_ratioGroup.Add(ratio[i]);
        }

        //设置只有三个任务栏
        for (int i = 0; i < 3; i++)
        {
            // Each pool gets a callback bound to its own slot. The pool calls it when its timing
            // allows a new task to be drawn.
            m_taskPools.Add(new TaskPool(i, slot =>
            {
                RefreshTaskPoolData(slot);
            }));
        }
    }

    /// <summary>
    /// 从m_taskPools中随机选出一个类型，根据比率
    /// 如果不符合任务池条件  将继续刷新
    /// </summary>
    /// <param name="_slot"></param>
    public void RefreshTaskPoolData(int _slot)
    {
        // Candidates are the non-zero types that no pool currently holds, including the slot being
        // refreshed. A type is only eligible again once its slot has been cleared. Example: with
        // pools holding Kill and Loot, only the remaining types are weighed, each with
        // m_ratioGroup[value - 1].
        List<TaskType> types = new List<TaskType>();
        List<int> typeRatios = new List<int>();
        for (int i = 1; i < GameUtils.GetEnumCount<TaskType>(); i++)
        {
            TaskType type = (TaskType)i;
            if (!IsTypeInPool(type))
            {
                //select currenttype iteration
                types.Add(type);
                typeRatios.Add(m_ratioGroup[i - 1]);
            }
        }
        TaskType newType;
        // With a single candidate the weighted pick is skipped. Otherwise CalcGroupWeight returns
        // an index into typeRatios, and that index lines up with types because both lists were
        // filled together.
        if (typeRatios.Count > 1)
        {
            int index = GameUtils.CalcGroupWeight(typeRatios);
            newType = types[index];
        }
        else
        {
            newType = types[0];
        }

        //再从这些类型的任务中随机出一个具体任务
        string taskID = RandTask((int)newType);
        // The drawn ID must differ from the slot's last saved ID and must not be the "empty"
        // marker from RandTask. If it fails either check, the method calls itself, redrawing both
        // the type and the task.
        string lastID = Singleton<SaveManager>.Instance.GetTaskData<string>(SaveManager.TaskSaveKey.LastID, _slot);
        if (StringTool.StringSame(taskID, lastID) || StringTool.StringSame(taskID, "empty"))
        {
            RefreshTaskPoolData(_slot);
        }
        else
        {
            Singleton<SaveManager>.Instance.DeleteTaskData(SaveManager.TaskSaveKey.LastID, _slot);
            // SetData writes the new ID back as both DataID and LastID, so the next draw for this
            // slot avoids it.
            m_taskPools[_slot].SetData(newType, new TaskItemData(taskID, _slot));
        }
    }

    private bool IsTypeInPool(TaskType _type)
    {
        // Also checks the slot being refreshed. A slot that still holds a type therefore cannot
        // draw that same type again.
        for (int i = 0; i < m_taskPools.Count; i++)
        {
            if (m_taskPools[i].Type == _type)
            {
                return true;
            }
        }
        return false;
    }

    private string RandTask(int _type)
    {
        List<string> acceQue = new List<string>();
        // TaskDic is indexed by the type's integer value. In debug mode every ID of the type is a
        // candidate; otherwise only IDs whose unlock condition passes.
        for (int i = 0; i < GenericDataHolder.TaskDic[_type].Count; i++)
        {
            if (MonoSingleton<GameManager>.Instance.isDebug)
            {
                acceQue.Add(GenericDataHolder.TaskDic[_type][i]);
            }
            else
            {
                TaskItemData dbData = new TaskItemData(GenericDataHolder.TaskDic[_type][i]);
                if (IsTaskUnlocked(dbData))
                {
                    acceQue.Add(GenericDataHolder.TaskDic[_type][i]);
                }
            }
        }
        // Random.Range with int bounds excludes the upper bound, so every index from 0 to Count-1
        // can be chosen. With no candidates, the "empty" marker tells RefreshTaskPoolData to draw
        // again.
        if (acceQue.Count > 1)
        {
            int index = UnityEngine.Random.Range(0, acceQue.Count);
            string id1 = acceQue[index];
            return id1;
        }
        else if (acceQue.Count == 1)
        {
            string id2 = acceQue[0];
            return id2;
        }
        else
        {
            return "empty";
        }
    }

    /// <summary>
    /// 检查任务是否解锁
    /// </summary>
    private bool IsTaskUnlocked(TaskItemData _data)
    {
        // Null always passes. Chapter passes when UnlockArg[0] exceeds the first value of
        // GetMaxSuccess, or equals it while UnlockArg[1] is at least the second. Example: with max
        // (2,3), args (3,0) and (2,3) pass and (2,2) fails. Weapon passes when the owned weapons
        // contain UnlockArg[0]. Any other value falls through to false.
        switch (_data.Unlock)
        {
            case TaskUnlockCon.Null:
                return true;
            case TaskUnlockCon.Chapter:
                UniRx.Tuple<int, int> tuple = Singleton<SaveManager>.Instance.GetMaxSuccess();
                if (_data.CsvData.UnlockArg[0] > tuple.Item1 ||
                    (_data.CsvData.UnlockArg[0] == tuple.Item1 && _data.CsvData.UnlockArg[1] >= tuple.Item2))
                {
                    return true;
                }
                break;
            case TaskUnlockCon.Weapon:
                if (Singleton<PlayerEquipMgr>.Instance.OwnedWpns.ContainsKey(_data.CsvData.UnlockArg[0]))
                {
                    return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// 打开菜单界面，完成倒计时刷新
    /// </summary>
    public void OnOpenUI()
    {
        // Each pool compares elapsed time with its interval and either refreshes or starts its
        // countdown.
        for (int i = 0; i < m_taskPools.Count; i++)
        {
            m_taskPools[i].OnOpenUI();
        }
    }

    /// <summary>
    /// 倒计时结束立即刷新 重置倒计时
    /// </summary>
    public void CountdownRefresh(int _slot)
    {
        // Reset marks a pending reward and restores acceleration. The slot's type is still set
        // during the draw, so the new task always has a different type from the old one.
        m_taskPools[_slot].Reset();
        RefreshTaskPoolData(_slot);
    }

    /// <summary>
    /// 领取任务
    /// </summary>
    public void AcquireTask(int _slot)
    {
        // The pool and the accepted list share this one instance, so progress recorded by
        // observation shows up in the pool's data.
        m_taskPools[_slot].Data.Acquired = true;
        m_acquiredTasks.Add(m_taskPools[_slot].Data);
    }

    /// <summary>
    /// 刷新任务
    /// </summary>
    /// <param name="_slot">要刷新的任务栏</param>
    public void RefreshTask(int _slot)
    {
        // Clearing to Null deletes the slot's saved task and removes its type from the excluded
        // set, so the old type can be drawn again. Only the exact previous ID is blocked.
        m_taskPools[_slot].SetData(TaskType.Null, null);
        RefreshTaskPoolData(_slot);
        Singleton<StatisticsMgr>.Instance.AddData(new StatisticsTask("Sta_Tsk_Re"));
    }

    public void TrackTask(int _slot, bool _track)
    {
        // Reads the chosen slot's Data without a null check, so the slot is expected to hold a
        // task.
        m_taskPools[_slot].Data.Track(_track);

        m_trackedTask = null;
        // Every other slot with data is untracked, and the chosen slot becomes m_trackedTask only
        // if it ended up tracked. Example: TrackTask(1, false) leaves nothing tracked and hides
        // the panel.
        for (int i = 0; i < m_taskPools.Count; i++)
        {
            if (_slot != i)
            {
                if (m_taskPools[i].Data != null)
                {
                    m_taskPools[i].Data.Track(false);
                }
            }
            else if (m_taskPools[i].Data.Tracked)
            {
                m_trackedTask = m_taskPools[i].Data;
            }
        }

        if (m_trackedTask != null)
        {
            GameUtils.BattleUi.ShowTask(true, TaskShowDesc(m_trackedTask));
        }
        else
        {
            GameUtils.BattleUi.ShowTask(false, null);
        }
    }

    private string TaskShowDesc(TaskItemData _data)
    {
        // Kill and Loot append either the finished suffix or a count such as " 3/10". Meet and
        // Success append only the finished suffix. HarmSuccess and DeadKill show finished, then
        // failed, then the count. Unknown conditions give an empty string.
        switch (_data.Condition)
        {
            case TaskCon.Kill:
            case TaskCon.Loot:
                return string.Format("{0}{1}", _data.CsvData.Desc, _data.Finished ? " 完成" : TaskCountDesc(_data));
            case TaskCon.Meet:
            case TaskCon.Success:
                return string.Format("{0}{1}", _data.CsvData.Desc, _data.Finished ? " 完成" : string.Empty);
            case TaskCon.HarmSuccess:
            case TaskCon.DeadKill:
                if (_data.Finished)
                {
                    return string.Format("{0}{1}", _data.CsvData.Desc, " 完成");
                }
                else if (_data.Failed)
                {
                    return string.Format("{0}{1}", _data.CsvData.Desc, " 失败");
                }
                else
                {
                    return string.Format("{0}{1}", _data.CsvData.Desc, TaskCountDesc(_data));
                }
            default:
                return string.Empty;
        }
    }

    private string TaskCountDesc(TaskItemData _data)
    {
        return string.Format(" {0}/{1}", _data.Count, _data.MaxCount);
    }

    public void InitSavedData()
    {
        // Rebuilds the accepted list and the tracked task from the pools, which loaded their saved
        // tasks in their constructors. If several slots are tracked, the last one wins.
        for (int i = 0; i < m_taskPools.Count; i++)
        {
            if (m_taskPools[i].Data != null)
            {
                if (m_taskPools[i].Data.Acquired)
                {
                    m_acquiredTasks.Add(m_taskPools[i].Data);
                }
                if (m_taskPools[i].Data.Tracked)
                {
                    m_trackedTask = m_taskPools[i].Data;
                }
            }
        }
        if (m_trackedTask != null)
        {
            GameUtils.BattleUi.ShowTask(true, TaskShowDesc(m_trackedTask));
        }
        else
        {
            GameUtils.BattleUi.ShowTask(false, null);
        }
    }

    /// <summary>
    /// 完成任务 若加速过 下次刷新时间设为0  未加速过  出现完成中标识
    /// </summary>
    /// <param name="_slot"></param>
    public void FinishTask(int _slot)
    {
        // The type is read before the pool's FinishTask, because that call clears the pool's type
        // to Null.
        TaskType type = m_taskPools[_slot].Type;
        // True means the pool had a pending reward and has restarted its period, so a new task is
        // drawn at once. False means a countdown was started instead.
        if (m_taskPools[_slot].FinishTask())
        {
            RefreshTaskPoolData(_slot);
        }
        if (m_acquiredTasks.Count > 0)
        {
            int index = 0;
            for (int i = 0; i < m_acquiredTasks.Count; i++)
            {
                // Matching by type is enough to find the task, because RefreshTaskPoolData never
                // gives two pools the same type.
                if (m_acquiredTasks[i].SelfType == type)
                {
                    index = i;
                    break;
                }
            }
            m_acquiredTasks.RemoveAt(index);
        }
    }

    /// <summary>
    /// 加速下次刷新
    /// </summary>
    /// <param name="_slot"></param>
    public void AcceTask(int _slot)
    {
        m_taskPools[_slot].Accelerate();
    }
    #endregion

    #region
    public void StartObserveTask()
    {
        debug.log("领取的任务数量: " + m_acquiredTasks.Count);
        if (m_acquiredTasks.Count > 0)
        {
            // A new container on every call. The previous one is only disposed in
            // OnModuleResetData.
            m_dispose = new CompositeDisposable();

            for (int i = 0; i < m_acquiredTasks.Count; i++)
            {
                DoObserve(m_acquiredTasks[i]);
            }
        }
    }

    private void DoObserve(TaskItemData _data)
    {
        // The first switch subscribes according to the task type, and Meet subscribes to nothing.
        // The second switch adds a failure monitor according to Monitor. Each subscription
        // captures its own _data.
        switch (_data.SelfType)
        {
            // ObserveEveryValueChanged polls each frame, and the handler analyses every entry
            // added since the previous change, so several items in one frame all count.
            case TaskType.Loot:
                // ObserveEveryValueChanged also emits the value present at subscription. Because
                // lastItem starts at 0, entries already in the list are analysed too. Example:
                // with 2 entries at subscription, indices 0 and 1 are processed.
                int lastItem = 0;
                Singleton<StatisticsMgr>.Instance
                    .ObserveEveryValueChanged(s => s.Items.Count)
                    .Subscribe(i =>
                    {
                        for (int n = lastItem; n < i; n++)
                        {
                            DoTaskAnalyses(_data, Singleton<StatisticsMgr>.Instance.Items[n]);
                        }
                        lastItem = i;
                    }).AddTo(m_dispose);
                break;
            case TaskType.Kill:
                int lastKill = 0;
                Singleton<StatisticsMgr>.Instance
                    .ObserveEveryValueChanged(s => s.Kills.Count)
                    .Subscribe(k =>
                    {
                        for (int n = lastKill; n < k; n++)
                        {
                            DoTaskAnalyses(_data, Singleton<StatisticsMgr>.Instance.Kills[n]);
                        }
                        lastKill = k;
                    }).AddTo(m_dispose);
                break;
            case TaskType.Success:
                Singleton<StatisticsMgr>.Instance
                    .ObserveEveryValueChanged(s => s.Success)
                    .Subscribe(s =>
                    {
                        // Only a change to true counts, and the Success analysis itself decides
                        // whether the map and weapon match.
                        if (s)
                        {
                            DoTaskAnalyses(_data);
                        }
                    }).AddTo(m_dispose);
                break;
            case TaskType.Meet:

                break;
        }

        switch (_data.Monitor)
        {
            case TaskMonitorType.Null:

                break;
            case TaskMonitorType.Hurt:
                Singleton<StatisticsMgr>.Instance
                    .ObserveEveryValueChanged(s => s.HurtCount)
                    .Subscribe(c =>
                    {
                        // HurtCount is passed along, but the Hurt branch of DoMonitorAnalyses
                        // ignores it and counts one step per emitted change.
                        if (c > 0)
                        {
                            DoMonitorAnalyses(_data, c);
                        }
                    }).AddTo(m_dispose);
                break;
            case TaskMonitorType.Dead:
                Singleton<StatisticsMgr>.Instance
                    .ObserveEveryValueChanged(s => s.DeadCount)
                    .Subscribe(c =>
                    {
                        if (c > 0)
                        {
                            // Passes KillMeMonster, which the Dead branch casts to Monster to read
                            // its spawn group.
                            DoMonitorAnalyses(_data, Singleton<StatisticsMgr>.Instance.KillMeMonster);
                        }
                    }).AddTo(m_dispose);
                break;
        }
    }

    private void DoTaskAnalyses(TaskItemData _data, object _arg = null)
    {
        // Finished and failed tasks never change again until OnModuleResetData clears the failed
        // flag.
        if (_data.Finished || _data.Failed)
        {
            return;
        }

        switch (_data.Condition)
        {
            case TaskCon.Kill:
                bool isKill = false;
                // A ConArg[0] of 0 accepts any weapon; any other value must equal the current
                // weapon type. The kill then counts only if the monster's spawn group equals
                // ConArg[2]. Example: with MaxCount 5, the fifth matching kill finishes the task.
                if (_data.CsvData.ConArg[0] == 0)
                {
                    isKill = true;
                }
                else
                {
                    int weaponType = GameUtils.GetModule<WeaponManager>().CurWpnType;
                    if (weaponType == _data.CsvData.ConArg[0])
                    {
                        isKill = true;
                    }
                }

                if (isKill)
                {
                    Monster monster = (Monster)_arg;
                    if ((int)monster.monsterData.SpawnGroup == _data.CsvData.ConArg[2])
                    {
                        _data.Count++;
                        if (_data.Count >= _data.MaxCount)
                        {
                            _data.Finish();
                            GameUtils.ShowTips(string.Format("{0} - 完成！", _data.CsvData.Desc));
                        }
                    }
                }
                break;
            case TaskCon.Meet:

                break;
            case TaskCon.Loot:
                // Adds the whole stack size, so one pickup can jump past MaxCount. Example: count
                // 4 plus a stack of 3 gives 7 and finishes a task of 6.
                ItemInfo iif = (ItemInfo)_arg;
                if (iif.itemId == _data.CsvData.ConArg[1])
                {
                    _data.Count += (int)iif.count;
                    if (_data.Count >= _data.MaxCount)
                    {
                        _data.Finish();
                        GameUtils.ShowTips(string.Format("{0} - 完成！", _data.CsvData.Desc));
                    }
                }
                break;
            case TaskCon.Success:
                bool isSuccess = false;
                if (_data.CsvData.ConArg[0] == 0)
                {
                    isSuccess = true;
                }
                else
                {
                    int weaponType = GameUtils.GetModule<WeaponManager>().CurWpnType;
                    if (weaponType == _data.CsvData.ConArg[0])
                    {
                        isSuccess = true;
                    }
                }

                if (isSuccess)
                {
                    UniRx.Tuple<int, int> tuple = Singleton<SaveManager>.Instance.GetMapData<UniRx.Tuple<int, int>>(SaveManager.MapSaveKey.Diff);
                    // The saved map Diff pair must equal (ConArg[1], ConArg[2] - 1). Example:
                    // ConArg {0, 2, 4} finishes when Diff is (2, 3).
                    if (tuple.Item1 == _data.CsvData.ConArg[1] && tuple.Item2 == _data.CsvData.ConArg[2] - 1)
                    {
                        _data.Finish();
                        GameUtils.ShowTips(string.Format("{0} - 完成！", _data.CsvData.Desc));
                    }
                }
                break;
            case TaskCon.HarmSuccess:
                UniRx.Tuple<int, int> tuple1 = Singleton<SaveManager>.Instance.GetMapData<UniRx.Tuple<int, int>>(SaveManager.MapSaveKey.Diff);
                // Count here is the hurt tally kept by DoMonitorAnalyses. The task finishes on the
                // matching map only while that tally stays below MaxCount.
                if (tuple1.Item1 == _data.CsvData.ConArg[1] && tuple1.Item2 == _data.CsvData.ConArg[2] - 1 && _data.Count < _data.MaxCount)
                {
                    _data.Finish();
                    GameUtils.ShowTips(string.Format("{0} - 完成！", _data.CsvData.Desc));
                }
                break;
            case TaskCon.DeadKill:
                Monster m = (Monster)_arg;
                // Count here is the death tally from the Dead monitor. The kill finishes the task
                // only while that tally is below MaxCount.
                if ((int)m.monsterData.SpawnGroup == _data.CsvData.ConArg[1] && _data.Count < _data.MaxCount)
                {
                    _data.Finish();
                    GameUtils.ShowTips(string.Format("{0} - 完成！", _data.CsvData.Desc));
                }
                break;
        }

        // Redrawn after every call, even when nothing changed.
        if (_data.Tracked)
        {
            GameUtils.BattleUi.UpdateTask(TaskShowDesc(_data));
        }
    }

    private void DoMonitorAnalyses(TaskItemData _data, object _arg = null)
    {
        if (_data.Finished || _data.Failed)
        {
            return;
        }

        // Counts events that lead to failure. Reaching MaxCount calls Fail(true), and the failed
        // flag then blocks further analysis.
        switch (_data.Monitor)
        {
            case TaskMonitorType.Null:

                break;

            case TaskMonitorType.Hurt:
                UniRx.Tuple<int, int> tuple2 = Singleton<SaveManager>.Instance.GetMapData<UniRx.Tuple<int, int>>(SaveManager.MapSaveKey.Diff);
                // A hurt counts only while the saved Diff pair matches the task's map. Each
                // emitted change adds one, so HurtCount going 0→1→3 adds two.
                if (tuple2.Item1 == _data.CsvData.ConArg[1] && tuple2.Item2 == _data.CsvData.ConArg[2] - 1)
                {
                    _data.Count++;
                    if (_data.Count >= _data.MaxCount)
                    {
                        _data.Fail(true);
                        GameUtils.ShowTips(string.Format("{0} - 失败！", _data.CsvData.Desc));
                    }
                }
                break;
            case TaskMonitorType.Dead:
                Monster m = (Monster)_arg;
                // A death counts only when the monster credited with the kill belongs to spawn
                // group ConArg[1].
                if ((int)m.monsterData.SpawnGroup == _data.CsvData.ConArg[1])
                {
                    _data.Count++;
                    if (_data.Count >= _data.MaxCount)
                    {
                        _data.Fail(true);
                        GameUtils.ShowTips(string.Format("{0} - 失败！", _data.CsvData.Desc));
                    }
                }
                break;
        }

        if (_data.Tracked)
        {
            GameUtils.BattleUi.UpdateTask(TaskShowDesc(_data));
        }
    }
    #endregion

    public void OnApplicationPause(bool isfocus)
    {

    }

    public void OnApplicationFocus(bool isfocus)
    {

    }
}

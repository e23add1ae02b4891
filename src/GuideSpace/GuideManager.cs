/*
 * Runs the game's tutorial guides. Once its GuideUI is loaded, the module reads the guide table
 * and saved progress, then creates and tracks guide step objects by id. GuideSave persists the
 * strong guide step reached, which saved guides are done, and which features are unlocked, under
 * keys built from the save key and a field index. Each Steps object runs its conditions, then its
 * executes and end conditions together, and when both finish it saves progress and asks the
 * manager for the next id. Next disposes the finished step and creates the following one on the
 * next frame, keeping at most one live step per id in StepsPool.
 */
using CSV;
using FairyGUI;
using FairyGUI.Utils;
using System;
using System.Collections.Generic;
using GuideSpace;
using UniRx;

public class GuideManager : IGameModule
{
    public GuideSpace.GuideSave m_save;
    public GuideUI m_ui;
    public ItemManager itemMgr;
    public UIManager uiMgr;

    /// <summary>
    /// Weak and repeatable guide ids queued by Init; StartGuide starts them alongside the strong
    /// guide.
    /// </summary>
    public List<int> weakIdlist = new List<int>();
    /// <summary>
    /// Live steps by id. Next, FSMSteps and BreakOvers add and remove entries, and Next will not
    /// create a step whose id is already here.
    /// </summary>
    public Dictionary<int, GuideSpace.Steps> StepsPool = new Dictionary<int, GuideSpace.Steps>();

    /// <summary>
    /// Mirrors the debug panel's guideManager switch; every step reads its isdebug flag from here.
    /// </summary>
    public static bool isdebugLog
    {
        get
        {
            return DebugUI.guideManager;
        }
    }

    public void OnModuleInit()
    { }
    public void OnModulePrepared()
    {
        uiMgr = GameUtils.UiMgr;
        itemMgr = GameUtils.ItemMgr;
        // Init runs in the LoadUI callback, so m_ui and m_save stay null until that callback
        // fires, and StartGuide depends on m_save.
        uiMgr.LoadUI<GuideUI>(
            (ui) => { m_ui = ui; Init(); }, null);
    }

    public void OnModuleInitComplete()
    { }

    //进入房间时保存引导关卡
    void Checkpoint(string id)
    {
        // Registered for EnterRoom in Init; only the room id "100" clears isGuidLevel and saves.
        if (id == "100")
        {
            m_save.SaveGuideLevel();
        }
    }

    public void OnModuleQuit()
    { }
    public void OnModuleResetData()
    { }
    public void OnModuleUpdate()
    { }

    /// <summary>
    /// Registers the EnterRoom listener, loads the save, then walks every guide table row to fill
    /// weakIdlist.
    /// </summary>
    void Init()
    {
        vp_GlobalEvent<string>.Register("EnterRoom", Checkpoint);

        m_save = GuideSave.Loads();

        for (int i = 0; i < GuideInfo.Instance().num(); i++)
        {
            int id = GuideInfo.Instance().getInt(i, "id");
            GuideInfo.line line = GuideInfo.getline(id);
            var type = ObscuredTool.toEnum<GuideType>(line.type);
            switch (type)
            {
                // Strong guides are not queued here; StartGuide starts them from the saved
                // stepsId.
                case GuideType.strong:

                    break;
                case GuideType.weak:
                    // A weak guide with save 1 is queued while its save value is 0. If the save
                    // has no entry yet, a 0 entry is added and the guide is queued. Weak guides
                    // with any other save value are never queued.
                    if (line.save == 1)
                    {
                        if (m_save.WeakGuide.ContainsKey(id))
                        {
                            if (m_save.WeakGuide[id] == 0)
                            {
                                weakIdlist.Add(id);
                            }
                        }
                        else
                        {
                            m_save.WeakGuide.Add(id, 0);
                            weakIdlist.Add(id);
                        }

                    }
                    break;
                case GuideType.repetition:
                    // Repeatable guides are queued when their Steps column is 1. Next still skips
                    // any id whose WeakGuide value is not 0.
                    if (line.Steps == 1)
                    {
                        weakIdlist.Add(id);
                    }
                    break;

                default:
                    break;
            }
        }
    }

    //开启主线引导
    public void StartGuide()
    {
        debug.log(isdebugLog, "开启强引导", m_save.stepsId);
        debug.log(isdebugLog, "开启弱和重复引导", weakIdlist);

        // In debug mode with SkipGuide, the strong guide is not started. Instead, indexes 0 to 22
        // set every Unlock value before Max, Null through Tower_1_4, to true, and the result is
        // saved.
        if (GameManager.Instance.isDebug && GameManager.Instance.SkipGuide)
        {
            debug.log("跳过强引导");
            for (int i = 0; i < 23; i++)
            {
                m_save.UnlockList[MathTool.toEnum<GuideSave.Unlock>(i)] = true;
            }
            m_save.Save();
        }
        else
        {
            Next(m_save.stepsId);
        }

        // Weak and repeatable guides start in both branches.
        for (int i = 0; i < weakIdlist.Count; i++)
        {
            Next(weakIdlist[i]);
        }
    }
    /// <summary>
    /// Called without steps to start a guide, or by a finished Steps passing itself to chain on.
    /// The finished step leaves the pool and is disposed first. If it was an FSM step, the chain
    /// continues only when the target row's type is 4.
    /// </summary>
    public void Next(int id, Steps steps = null)
    {
        if (steps != null)
        {
            bool conituction = false;
            if (steps.m_type == GuideType.FSM)
            {
                var line = CSV.GuideInfo.getline(id);
                conituction = line.type != 4;
            }
            StepsPool.Remove(steps.m_id);
            steps.Dispose();
            steps = null;
            if (conituction) return;
        }
        // Creation waits for the next Update frame. The id is skipped when its WeakGuide value is
        // not 0 (marked done by GuideSave.Save) or when a step with that id is already live.
        Observable.NextFrame(FrameCountType.Update).Subscribe(_ =>
        {
            bool next = true;
            if (m_save.WeakGuide.ContainsKey(id))
            {
                next = m_save.WeakGuide[id] == 0;
            }
            if (next && !StepsPool.ContainsKey(id))
            {
                Steps nextStep = GuideSpace.StepsPlant.CreateSteps(id, this);

                StepsPool.Add(nextStep.m_id, nextStep);
            }
        });

    }

    /// <summary>
    /// Pool entries are removed first, then each collected step is broken off and disposed. Ids not
    /// in the pool are ignored, and null entries are only removed.
    /// </summary>
    public void BreakOvers(params int[] id)
    {
        List<GuideSpace.Steps> tikelist = new List<GuideSpace.Steps>();
        for (int i = 0; i < id.Length; i++)
        {
            int lineID = id[i];
            if (StepsPool.ContainsKey(lineID))
            {
                if (StepsPool[lineID] != null)
                {
                    tikelist.Add(StepsPool[lineID]);
                }
                StepsPool.Remove(lineID);
            }
        }

        for (int i = 0; i < tikelist.Count; i++)
        {
            tikelist[i].BreakOvers();
            tikelist[i].Dispose();
        }
    }



    /// <summary>
    /// Creates a step at once, with no next-frame delay, and only for rows of type 4; other ids are
    /// logged and return null. Dictionary.Add throws if a step with that id is already live.
    /// </summary>
    public GuideSpace.Steps FSMSteps(int id)
    {
        CSV.GuideInfo.line line = CSV.GuideInfo.getline(id);
        if (line.type == 4)
        {
            GuideSpace.Steps nextStep = GuideSpace.StepsPlant.CreateSteps(id, this);

            StepsPool.Add(nextStep.m_id, nextStep);
            return nextStep;
        }
        else
        {
            debug.log("不是可以创建的类型!!!!!!!!!!!!!!!!!!!!!!!    ID:", id);
        }
        return null;
    }







    #region  unity生命周期


    public void OnApplicationPause(bool isfocus) { }
    public void OnApplicationFocus(bool isfocus) { }





    #endregion
}

namespace GuideSpace
{
    // 保存数据的地方
    public class GuideSave : SaveManager.SaveDate
    {
        /// <summary>
        /// Index of each persisted field, appended to the GuideSave save key to form that field's
        /// storage key.
        /// </summary>
        public enum SaveKey
        {
            WeakGuide,//弱引导次数
            stepsId,//存储强制引导完成到哪一步
            isGuidLevel,//是否是第一次
            UnlockList,//解锁序列
        }

        static SaveManager.SaveKey key = SaveManager.SaveKey.GuideSave;
        /// <summary>
        /// Each key is the SaveManager key number followed by the field index, so the WeakGuide key
        /// ends in 0 and the UnlockList key in 3.
        /// </summary>
        static string wk = string.Format("{0}{1}", (int)key, (int)SaveKey.WeakGuide);
        static string sk = string.Format("{0}{1}", (int)key, (int)SaveKey.stepsId);
        static string lk = string.Format("{0}{1}", (int)key, (int)SaveKey.isGuidLevel);
        static string ul = string.Format("{0}{1}", (int)key, (int)SaveKey.UnlockList);

        /// <summary>
        /// Guide id to state: 0 while a saved guide is pending, 1 once Save(type, id, upid) marks
        /// it done.
        /// </summary>
        public Dictionary<int, int> WeakGuide = new Dictionary<int, int>();//弱引导次数
        /// <summary>
        /// Next strong guide id: it starts at 1 and is moved to a finished strong step's UpId.
        /// </summary>
        public int stepsId = 1;//存储强制引导完成到哪一步
        public bool isGuidLevel = true;//是否是第一次

        public Dictionary<Unlock, bool> UnlockList = new Dictionary<Unlock, bool>();//解锁序列


        public static GuideSave Loads()
        {
            return Singleton<SaveManager>.Instance.GetSaveKey<GuideSave>(key);
        }
        public override void Load()
        {
            // Each field passes its current value as the default, so a missing key keeps the value
            // already in the field.
            WeakGuide = BayatGames.SaveGamePro.SaveGame.Load<Dictionary<int, int>>(wk, WeakGuide);
            stepsId = BayatGames.SaveGamePro.SaveGame.Load<int>(sk, stepsId);
            isGuidLevel = BayatGames.SaveGamePro.SaveGame.Load<bool>(lk, isGuidLevel);
            UnlockList = BayatGames.SaveGamePro.SaveGame.Load<Dictionary<Unlock, bool>>(ul, UnlockList);
        }

        public override void Save()
        {
            BayatGames.SaveGamePro.SaveGame.Save<Dictionary<int, int>>(wk, WeakGuide);
            BayatGames.SaveGamePro.SaveGame.Save<int>(sk, stepsId);
            BayatGames.SaveGamePro.SaveGame.Save<bool>(lk, isGuidLevel);
            BayatGames.SaveGamePro.SaveGame.Save<Dictionary<Unlock, bool>>(ul, UnlockList);
        }
        /// <summary>
        /// Resets to a fresh save and writes it. stepsId becomes 1, every guide row with save 1
        /// gets a 0 entry whatever its type, and every Unlock value below Max gets a false entry.
        /// </summary>
        public override void Init()
        {
            stepsId = 1;
            WeakGuide.Clear();
            UnlockList.Clear();

            for (int i = 0; i < GuideInfo.Instance().num(); i++)
            {
                string id = GuideInfo.Instance().get(i, "id");
                GuideInfo.line line = GuideInfo.getline(id);
                if (line.save == 1)
                {
                    WeakGuide.Add(StringTool.toInt(id), 0);
                }
            }

            // Seeding every Unlock value makes SetUnlock later take the branch that sends
            // GuidUnlock.
            for (int i = 0; i < (int)Unlock.Max; i++)
            {
                UnlockList.Add(MathTool.toEnum<Unlock>(i), false);
            }

            Save();
        }

        public void SaveGuideLevel()
        {
            isGuidLevel = false;
            Save();
        }



        /// <summary>
        /// Called when a step with save 1 ends. Strong steps move stepsId to upid, and any id
        /// present in WeakGuide is set to 1, whatever its type.
        /// </summary>
        public void Save(GuideType type, int _id, int upid)
        {
            if (type == GuideType.strong)
            {
                stepsId = upid;
            }
            if (WeakGuide.ContainsKey(_id))
            {
                WeakGuide[_id] = 1;
            }
            Save();
        }





        // 解锁
        //============================================================================

        /// <summary>
        /// 获取解锁状态 返回状态
        /// </summary>
        public bool GetUnlock(Unlock type)
        {
            // A key missing from UnlockList reads as locked.
            bool tk = false;
            if (UnlockList.ContainsKey(type))
            {
                tk = UnlockList[type];
            }
            return tk;
        }
        /// <summary>
        /// 获取解锁状态 返回状态
        /// </summary>
        public bool GetUnlock(int zj, int nd)
        {
            Unlock type = Unlock.Null;
            // Maps chapter and difficulty as (zj-1)*3+(nd+1). Chapter 1, difficulty 0 gives 1
            // (level_1_1); chapter 2, difficulty 2 gives 6 (level_2_3).
            type = MathTool.toEnum<Unlock>((zj - 1) * 3 + (nd + 1));
            return GetUnlock(type);
        }
        /// <summary>
        /// 设置解锁 没有返回
        /// <para>章节</para>
        /// <para>难度</para>
        /// </summary>
        public void SetUnlock(int zj, int nd)
        {
            Unlock type = Unlock.Null;
            // Same chapter and difficulty mapping as GetUnlock(zj, nd).
            type = MathTool.toEnum<Unlock>((zj - 1) * 3 + (nd + 1));
            SetUnlock(type);
        }

        void setUnlock(Unlock type)
        {
            // Sets the flag and broadcasts GuidUnlock with the value; the caller does the saving.
            debug.log("解锁引导锁", type);
            UnlockList[type] = true;
            vp_GlobalEvent<Unlock>.Send("GuidUnlock",type);
        }



        /// <summary>
        /// 设置解锁 没有返回
        /// </summary>
        public void SetUnlock(Unlock type)
        {
            // Only a pre-seeded key goes through setUnlock, with its GuidUnlock event and tips. An
            // unknown key is added as true with no event. Both paths save.
            if (UnlockList.ContainsKey(type))
            {
                setUnlock(type);
                switch (type)
                {
                    case Unlock.Recharge:
                        break;
                    case Unlock.store:
                        break;
                    case Unlock.spirit:
                        break;
                    case Unlock.level_1_1:
                        // Only level_1_1 and level_2_1 show a tip, built from chapter rows 3 and
                        // 6; the other cases do nothing extra.
                        GameUtils.ShowTips($"解锁{Chapter.getline(3).Name}{Chapter.getline(3).Difficulty}");
                        break;
                    case Unlock.level_1_2:
                        break;
                    case Unlock.level_1_3:
                        break;
                    case Unlock.level_2_1:
                        GameUtils.ShowTips($"解锁{Chapter.getline(6).Name}{Chapter.getline(6).Difficulty}");
                        break;
                    case Unlock.level_2_2:
                        break;
                    case Unlock.level_2_3:
                        break;
                    case Unlock.level_3_1:
                        break;
                    case Unlock.level_3_2:
                        break;
                    case Unlock.level_3_3:
                        break;
                    default:
                        break;
                }
            }
            else
            {
                UnlockList.Add(type, true);
            }
            Save();
        }


        //是否需要标记
        //=============================================================================
        public bool Refreshflag(NotifyMgr.NodeId _type)
        {
            // Each node is flagged when its unlock requirements hold and the listed SaveGame key
            // does not exist yet. Unlisted nodes are never flagged.
            bool flag = false;
            switch (_type)
            {
                case NotifyMgr.NodeId.LevelOne:
                    if (GetUnlock(Unlock.level_1_1) && !BayatGames.SaveGamePro.SaveGame.Exists("920001"))
                        flag = true;
                    break;
                case NotifyMgr.NodeId.LevelTwo:
                    if (GetUnlock(Unlock.level_1_2) && !BayatGames.SaveGamePro.SaveGame.Exists("920002"))
                        flag = true;
                    break;
                case NotifyMgr.NodeId.LevelThree:
                    if (GetUnlock(Unlock.level_2_1) && GetUnlock(Unlock.level_1_3) && !BayatGames.SaveGamePro.SaveGame.Exists("920005"))
                        flag = true;
                    break;
                case NotifyMgr.NodeId.LevelFour:
                    if (GetUnlock(Unlock.level_1_2) && GetUnlock(Unlock.level_2_1) && !BayatGames.SaveGamePro.SaveGame.Exists("920003"))
                        flag = true;
                    break;
                case NotifyMgr.NodeId.LevelFive:
                    if (GetUnlock(Unlock.level_1_3) && GetUnlock(Unlock.level_2_2) && !BayatGames.SaveGamePro.SaveGame.Exists("920004"))
                        flag = true;
                    break;
                case NotifyMgr.NodeId.LevelSix:
                    if (GetUnlock(Unlock.level_3_1) && GetUnlock(Unlock.level_2_3) && !BayatGames.SaveGamePro.SaveGame.Exists("920008"))
                        flag = true;
                    break;
                case NotifyMgr.NodeId.LevelSeven:
                    if (GetUnlock(Unlock.level_2_2) && GetUnlock(Unlock.level_3_1) && !BayatGames.SaveGamePro.SaveGame.Exists("920006"))
                        flag = true;
                    break;
                case NotifyMgr.NodeId.LevelEight:
                    if (GetUnlock(Unlock.level_2_3) && GetUnlock(Unlock.level_3_2) && !BayatGames.SaveGamePro.SaveGame.Exists("920007"))
                        flag = true;
                    break;
                case NotifyMgr.NodeId.LevelNine:
                    if (GetUnlock(Unlock.level_3_2) && GetUnlock(Unlock.level_3_3) && !BayatGames.SaveGamePro.SaveGame.Exists("920009"))
                        flag = true;
                    break;
                default:
                    break;
            }
            return flag;
        }
        void Flag()
        {
            if (GameUtils.UiMgr.GetUI<StrengthenUI>() != null)
            {

            }
        }
        /// <summary>
        /// Values depend on declaration order. GetUnlock(zj, nd) needs the level_x_y entries at 1
        /// to 9, Init seeds everything below Max, and StartGuide's debug skip covers indexes 0 to
        /// 22.
        /// </summary>
        public enum Unlock
        {
            Null,
            level_1_1,//解锁怪物关卡1
            level_1_2,//解锁怪物关卡2
            level_1_3,//解锁怪物关卡3

            level_2_1,//解锁精英关卡1
            level_2_2,//解锁精英关卡2
            level_2_3,//解锁精英关卡3

            level_3_1,//解锁boss关卡1
            level_3_2,//解锁boss关卡2
            level_3_3,//解锁boss关卡3


            level_1_0,//开启怪物关卡系统
            Recharge,//开启充值
            store,//开启商店

            spirit,//开启精灵

            level_2_0,//开启精英关卡系统

            spirit_0_1,//开启藏经阁
            EquipGamble_0_1,//打开神符炉
            talent_0_1,//打开神功神通
            Hard_2_1,//开启英豪殿
            Tower_1_1,//开启神魔塔
            Tower_1_2,//通关神魔塔1层

            Tower_1_3,//通关神魔塔2层

            Tower_1_4,//通关神魔塔3层






            Max
        }
    }

    // 引导关卡   
    // 阶段步
    // 判断  执行  判断结束
    public class Steps : IActions, System.IDisposable
    {
        public int m_id;
        public GuideType m_type;
        public GuideInfo.line m_data;

        public List<Condition> m_condition = new List<Condition>();
        public List<Execute> m_execute = new List<Execute>();

        /// <summary>
        /// True from Start until Overs or BreakOvers. ConditionOver does nothing while it is false,
        /// and Overs stops before saving or chaining.
        /// </summary>
        public bool IsUse = false;
        public GuideManager m_guide;

        /// <summary>
        /// Set by Skip or a skipped dialogue. Once set, every completion callback ends the step
        /// with Overs(0), and the manager moves to SkipUpId.
        /// </summary>
        public bool IsSkip = false;
        /// <summary>
        /// Conditions run first; end conditions and executes then run together.
        /// </summary>
        public ActionCluster Condition;
        public ActionCluster Execute;
        public ActionCluster ConditionEnd;

        //一步完成事件
        public System.Action ConditionOverEven;
        public System.Action ExecuteOverEven;
        /// <summary>
        /// Both must be true before the normal path reaches Overs.
        /// </summary>
        bool isExecuteOver;
        bool isConditionEndOver;



        public Steps(int id, GuideManager guide)
        {
            if (isdebug) { debug.lin(true); debug.lin(true); }
            m_guide = guide;
            m_id = id;
        }

        public bool isdebug
        {
            get
            {
                return GuideManager.isdebugLog;
            }
        }

        /// <summary>
        /// Must run before Start. It builds the three clusters with their completion callbacks and
        /// shows the skip button only when the row's SkipUpId is above 0.
        /// </summary>
        public void Init()
        {
            m_data = GuideInfo.getline(m_id);
            m_type = ObscuredTool.toEnum<GuideType>(m_data.type);

            Execute = new ActionCluster(this, ActionsType.execute, ExecuteOver);
            Condition = new ActionCluster(this, ActionsType.condition, ConditionOver);
            ConditionEnd = new ActionCluster(this, ActionsType.conditionEnd, ConditionEndOver);

            if (m_data.SkipUpId > 0)//如过有跳过 注册
            {
                m_guide.m_ui.SetSkip(true, Skip);
            }
            else
            {
                m_guide.m_ui.SetSkip(false);
            }

            Condition.Init();
            ConditionEnd.Init();
            Execute.Init();
        }



        /// <summary>
        /// Sends GuideSteps with phase 1 and starts the condition cluster; everything after that is
        /// driven by the cluster callbacks.
        /// </summary>
        public void Start()
        {
            IsUse = true;
            debug.log(isdebug, "引导步", m_id, "开始");
            vp_GlobalEvent<int, int, int>.Send("GuideSteps", m_id, 0, 1);
            //检查所有条件
            Condition.Start();
        }

        /// <summary>
        /// Hides the skip button and ends at once through Overs(0), which follows SkipUpId because
        /// IsSkip is set.
        /// </summary>
        public void Skip()
        {
            m_guide.m_ui.SetSkip(false);
            IsSkip = true;
            Overs(0);
        }


        /// <summary>
        /// Stops and disposes the execute and condition clusters without saving or chaining;
        /// ConditionEnd is left for Dispose.
        /// </summary>
        public void BreakOvers()
        {

            IsUse = false;
            if (Execute != null)
            {
                Execute.BreakOvers();
                Execute.Dispose();
            }
            if (Condition != null)
            {
                Condition.BreakOvers();
                Condition.Dispose();
            }
        }

        //------条件判断完成
        public void ConditionOver(int exId)
        {
            // Ignores a callback that arrives after the step has ended.
            if (!IsUse) return;
            if (ConditionOverEven != null)
                ConditionOverEven.Invoke();


            if (IsSkip) { Overs(0); return; }
            // Copies the condition cluster's selected id into Execute so the matching execute
            // branch runs, then starts end conditions before executes.
            Execute.SelectId = Condition.SelectId;
            ConditionEnd.Start();
            Execute.Start();
        }
        //------条件执行完成
        public void ExecuteOver(int exId)
        {
            isExecuteOver = true;

            if (IsSkip) { Overs(0); return; }

            // Ends only when end conditions are also done; the exId of whichever callback came
            // last is passed on.
            if (isConditionEndOver)
            {
                Overs(exId);
            }
        }
        public void ConditionEndOver(int exId)
        {
            isConditionEndOver = true;

            if (IsSkip) { Overs(0); return; }

            if (isExecuteOver)
            {
                Overs(exId);
            }
        }

        public void Overs(int exId)
        {
            // The skip button, ExecuteOverEven and the phase-2 GuideSteps event come before the
            // IsUse check, so they run on every call; saving and chaining happen once.
            m_guide.m_ui.SetSkip(false);
            if (ExecuteOverEven != null)
                ExecuteOverEven.Invoke();

            vp_GlobalEvent<int, int, int>.Send("GuideSteps", m_id, 0, 2);
            debug.log(isdebug, "引导步", m_id, "结束 下一步", m_data.UpId);
            if (!IsUse) return;
            IsUse = false;

            if (m_data.save == 1)//如果保存 调用存档接口
            {
                m_guide.m_save.Save(m_type, m_id, m_data.UpId);
            }

            // Next removes and disposes this step before returning.
            if (IsSkip)//跳过就直接下一条
            {
                m_guide.Next(m_data.SkipUpId,this);
                return;
            }
            else if (m_data.UpId > 0)//有下一步继续下一步
            {
                m_guide.Next(m_data.UpId,this);
            }
            else//没有下一步不进行下一步
            {
                debug.log(isdebug, "引导步", m_id, "  阶段 结束 没有下一步了!!!", m_id);
            }

        }

        /// <summary>
        /// Disposes all three clusters; the manager's Next and BreakOvers call it.
        /// </summary>
        public void Dispose()
        {
            Execute.Dispose();
            Condition.Dispose();
            ConditionEnd.Dispose();
        }
    }
}

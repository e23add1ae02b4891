/*
 * Runs the actions of one guide step phase and reports when the phase ends. ActionCluster.Init
 * reads the step's CSV row and builds one Actions object per slot. Start runs the actions
 * together, one after another, or only the selected one. Each action's Over calls back Overs on
 * the next frame. When the cluster's rule is met, it sends GuideSteps with phase 2 and passes the
 * chosen index to its Over callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;

namespace GuideSpace
{
    /// <summary>
    /// Base for one action in a cluster; subclasses override Start and Dispose and call Over when
    /// done, and any extra Over call only logs.
    /// </summary>
    public class Actions : IDisposable
    {
        public int m_stepsId;
        public int exId;
        public int m_type;
        public string m_parameter;
        public Steps m_steps;
        public GuideManager m_mgr;
        public ActionCluster m_Cluster;
        public bool isOver = false;

        public bool isdebug { get { return GuideManager.isdebugLog; } }
        /// <summary>
        /// Must run before Start: it takes the step, guide manager and cluster from the given
        /// cluster and clears isOver.
        /// </summary>
        public void Init(ActionCluster cluster, int _exId, int _type, string parameter)
        {
            debug.logs(isdebug, () => debug.log(isdebug, cluster.m_steps.m_id, StepsPlant.toName(cluster.m_ActionsType) + "初始化 顺序", _exId, cluster.ActTypeName(_type), "参数:" + parameter));
            exId = _exId;
            m_type = _type;
            m_steps = cluster.m_steps;
            m_stepsId = m_steps.m_id;
            m_mgr = m_steps.m_guide;
            m_Cluster = cluster;
            m_parameter = parameter;
            isOver = false;
        }

        public virtual void Start()
        {
            debug.logs(isdebug, () => debug.log(debug.Level.ERROR, "执行类型 1 直接完成!", exId));
            Over();
        }
        public void Over()
        {
            debug.logs(isdebug, () => debug.log(isdebug, m_steps.m_id, StepsPlant.toName(m_Cluster.m_ActionsType), "结束 顺序", exId,m_Cluster.ActTypeName(m_type), "参数:" + m_parameter));
            
            // isOver is set at once, but the cluster hears of it only on the next frame through
            // UniRx. This keeps an action that finishes inside Start from re-entering the cluster
            // while its start loop is still running.
            if (!isOver)
            {
                isOver = true;
                Observable.NextFrame().Subscribe(_ =>
                {
                    m_Cluster.Overs(exId);
                });
            }
            else
            {
                debug.log("节点已经结束,还在调用结束方法");
            }
        }

        public virtual void Dispose()
        {

        }
    }


    /// <summary>
    /// Holds the actions of one ActionsType phase of a step and decides, by exType and IsAll, when
    /// that phase is over.
    /// </summary>
    public class ActionCluster : IActions, IDisposable
    {
        public string m_id;
        private CSV.GuideInfo.line m_data;
        public Steps m_steps;
        public bool IsSkip;                 //是否直接结束
        public bool IsAll;                  //是否等待所有步骤执行完成
        /// <summary>
        /// 0=step,1=condition,2=conditionEnd,3=execute
        /// </summary>
        public ActionsType m_ActionsType;
        /// <summary>
        /// Number of action slots read from the CSV; column names number them from 1 to Num, and
        /// exId numbers them from 0 to Num-1.
        /// </summary>
        public int Num;

        public List<Actions> m_ActionCluster = new List<Actions>();
        public Action<int> Over;
        /// <summary>
        /// Starts true, so Overs ignores completions until Start has run. It is set true again when
        /// the phase ends or is broken off.
        /// </summary>
        public bool isOver = true;
        public ClusterExecuteType exType = ClusterExecuteType.Parallel;

        private int curSerialId;
        /// <summary>
        /// In Select mode this is the action to start. After any completion it holds the finishing
        /// action's exId, which is the value Over receives.
        /// </summary>
        public int SelectId;                //选择的类型

        public ActionCluster(Steps steps, ActionsType _type, Action<int> OverCallBack)
        {
            m_steps = steps;
            m_ActionsType = _type;
            m_data = m_steps.m_data;
            Over = OverCallBack;
        }
        /// <summary>
        /// 初始化动作
        /// </summary>
        public void Init()
        {
            m_id = ObscuredTool.toString(m_data.id);
            string type = m_ActionsType.ToString();
            // Column names are built from the enum name: for ActionsType.condition they are
            // "isconditionAll", "conditionNum" and "conditionClusterType", then "conditionType1"
            // and "condition1" for the first slot.
            IsAll = CSV.GuideInfo.Instance().getintById(m_id, string.Format("is{0}All", type)) == 1;
            Num = CSV.GuideInfo.Instance().getintById(m_id, string.Format("{0}Num", type));
            exType = MathTool.toEnum<ClusterExecuteType>(CSV.GuideInfo.Instance().getintById(m_id, string.Format("{0}ClusterType", type)));
            for (int i = 0; i < Num; i++)
            {
                int ActType = CSV.GuideInfo.Instance().getintById(m_id, string.Format("{0}Type{1}", type, i + 1));
                string ActParam = CSV.GuideInfo.Instance().getById(m_id, string.Format("{0}{1}", type, i + 1));
                Actions curAction = StepsPlant.CreateActions(m_ActionsType, ActType);
                curAction.Init(this, i, ActType, ActParam);
                m_ActionCluster.Add(curAction);
            }
            curSerialId = 0;
        }
        /// <summary>
        /// 开始执行动作
        /// </summary>
        public void Start()
        {
            if (!m_steps.IsUse) return;
            isOver = false;
            debug.log(m_steps.isdebug, m_steps.m_id, StepsPlant.toName(m_ActionsType), StepsPlant.toName(exType), "开始");
            // The last value marks the phase: 1 on start, 2 on end in ActionClusterOver.
            vp_GlobalEvent<int, int, int>.Send("GuideSteps", (int)m_data.id, (int)m_ActionsType, 1);
            switch (exType)
            {
                case ClusterExecuteType.Parallel:
                    ParallelStart();
                    break;
                case ClusterExecuteType.Serial:
                    SerialStart();
                    break;
                case ClusterExecuteType.Select:
                    SelectStart();
                    break;
                default:
                    break;
            }
        }

        void ParallelStart()
        {
            for (int i = 0; i < m_ActionCluster.Count; i++)
            {
                m_ActionCluster[i].Start();
            }
        }

        /// <summary>
        /// Called once by Start and again by each Overs, so every completion starts the next
        /// action. After the last action reports, it ends the cluster; with no actions it ends at
        /// once.
        /// </summary>
        void SerialStart()
        {
            if (curSerialId < m_ActionCluster.Count)
            {
                m_ActionCluster[curSerialId].Start();
                curSerialId++;
            }
            else
            {
                SerialOvers();
            }
        }

        void SelectStart()
        {
            m_ActionCluster[SelectId].Start();
        }

       public void Overs(int exId)
        {
            if (m_steps.IsUse && !isOver)
            {
                // Recording the finishing action here means the Over callback later gets the index
                // of the action that ended the phase.
                SelectId = exId;
                // Skip ends the cluster with branch 0 and returns before the switch below.
                if (m_steps.IsSkip)
                {
                    debug.log(m_steps.isdebug, m_steps.m_id, "当前引导步,直接进入跳跃步");
                    SelectId = 0;
                    ActionClusterOver();
                    return;
                }
                switch (exType)
                {
                    case ClusterExecuteType.Parallel:
                        ParallelOvers();
                        break;
                    case ClusterExecuteType.Serial:
                        SerialStart();
                        break;
                    case ClusterExecuteType.Select:
                        ActionClusterOver();
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// 并行结果
        /// </summary>
        void ParallelOvers()
        {
            // Without IsAll the first completion ends the phase, and the isOver check in Overs
            // then drops later completions. With IsAll it waits until every action's isOver is
            // set.
            if (IsAll)
            {
                for (int i = 0; i < m_ActionCluster.Count; i++)
                {
                    if (!m_ActionCluster[i].isOver)
                    {
                        return;
                    }
                }
            }
            ActionClusterOver();
        }
        void SerialOvers()
        {
            ActionClusterOver();
        }

        void ActionClusterOver()
        {
            debug.log(m_steps.isdebug, m_steps.m_id, StepsPlant.toName(m_ActionsType), "结束");
            vp_GlobalEvent<int, int, int>.Send("GuideSteps", (int)m_data.id, (int)m_ActionsType, 2);
            isOver = true;
            Over(SelectId);
        }

        /// <summary>
        /// isOver is set before the unfinished actions are forced to Over, so their deferred Overs
        /// calls are ignored and no phase-end event or callback is sent.
        /// </summary>
        public void BreakOvers()
        {
            isOver = true;

            for (int i = 0; i < m_ActionCluster.Count; i++)
            {
                if (m_ActionCluster[i] != null)
                {
                    if (!m_ActionCluster[i].isOver)
                    {
                        m_ActionCluster[i].Over();
                        m_ActionCluster[i].Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// Gives a readable name for debug logs; for the step type and any other value it returns
        /// an empty string.
        /// </summary>
        public string ActTypeName(int actiontype)
        {
            string value = string.Empty;
            switch (m_ActionsType)
            {
                case ActionsType.condition:
                    value = StepsPlant.toName(MathTool.toEnum<ConditionType>(actiontype));
                    break;
                case ActionsType.conditionEnd:
                    value = StepsPlant.toName(MathTool.toEnum<ConditionType>(actiontype));
                    break;

                case ActionsType.execute:
                    value = StepsPlant.toName(MathTool.toEnum<ExecuteType>(actiontype));
                    break;
                default:
                    break;
            }
            return value;
        }

        public void Dispose()
        {
            for (int i = 0; i < m_ActionCluster.Count; i++)
            {
                if (m_ActionCluster[i] != null)
                {
                    m_ActionCluster[i].Dispose();
                }
            }
        }
    }
}

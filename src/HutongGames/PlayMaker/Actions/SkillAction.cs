/*
 * Holds PlayMaker actions that route a character FSM between stand, move and skill states, plus a
 * super-armor timer. EventManagementAction runs on a hub state: it maps the incoming event name
 * through a skill-in flag kept in the FSM bool "skillIn", finds the current state's transition
 * with the mapped name and jumps straight to its target state. EventUseSkillAction reads the FSM
 * int "SkillId", fires "Stand" or "Skill<id>" and uses a direct-use skill at once.
 * SuperArmorStateAction accumulates time across visits and fires Success when the total reaches a
 * maximum.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction/Tool")]
    public class EventManagementAction : FsmStateAction
    {
        /// <summary>
        /// Target state chosen on the last entry; an empty string means no jump is made.
        /// </summary>
        public string StateName;
        //调式
        public static bool isdebug = false;

        public override void OnEnter()
        {
            base.OnEnter();
            debug.lin(isdebug);
            // LastTransition is null when no transition led here, so "START" is set directly as
            // the state name without going through GetStateName.
            var _transition = Fsm.LastTransition;

            if (_transition == null)
            {
                StateName = "START";
            }
            else
            {
                debug.log(isdebug, "接收事件名字", _transition.EventName);
                //检查当前节点的转移路径上是否有目标
                StateName = GetFsmStateEvent(State, GetStateName(_transition.EventName));
            }
            // When the mapped event has no transition from this state, StateName is empty and the
            // FSM stays where it is.
            if (StateName != string.Empty)
            {
                debug.log(isdebug, "激活节点", StateName);
                Fsm.SetState(StateName);
            }
            debug.lin(isdebug);
        }

        /// <summary>
        /// 中转仅限于，跳转 技能部分，移动部分由外面stand和move的事件额外实现
        /// </summary>
        /// <param name="EventName"></param>
        /// <returns></returns>
        string GetStateName(string EventName)
        {
            // Mapping, traced with skillIn true: "Skill_Stand" becomes "Stand" and "Skill_Move"
            // becomes "Move", each clearing the flag. Any other event, such as "Skill3", becomes
            // "SkillIn", so a running skill keeps its route. With skillIn false, "SkillIn" sets
            // the flag and keeps its name, "START" becomes "Init", and other names pass through
            // unchanged.
            bool _isSkillIn;
            _isSkillIn = GameUtils.GetFsmVariable<bool>(Fsm, "skillIn");


            debug.log(isdebug, "中转 开始:",_isSkillIn,EventName);

            if (_isSkillIn)
            {
                
                if (EventName == "Skill_Stand")
                {
                    EventName = "Stand";
                    GameUtils.SetFsmVariable<bool>(Fsm, "skillIn", false);
                }
                else if( EventName == "Skill_Move")
                {
                    EventName = "Move";
                    GameUtils.SetFsmVariable<bool>(Fsm, "skillIn", false);
                }
                else
                {
                    debug.log(isdebug, "-----------------接收到忽视消息--------------", EventName);
                    EventName = "SkillIn";
                }
                
            }
            else if (EventName == "SkillIn")
            {
                GameUtils.SetFsmVariable<bool>(Fsm, "skillIn", true);
                
            }else if(EventName == "START")
            {
                EventName = "Init";
            }
            debug.log(isdebug, "中转 结束:", _isSkillIn, EventName);
            return EventName;
        }

        public string GetFsmStateEvent(FsmState state, string name)
        {
            // If several transitions share the name, the last one wins; no match returns the empty
            // string.
            string _state = string.Empty;
            //遍历所有事件抓去出对应消息的名字
            foreach (FsmTransition _transition in state.Transitions )
            {
                
                if (_transition.EventName == name)
                {
                    _state = _transition.ToState;
                }
            }
            return _state;
        }

    }


    [ActionCategory("MyAction/Tool")]
    public class EventSkillOverAction : FsmStateAction
    {
        public string StateName;

        public static bool isdebug = true;

        /// <summary>
        /// Entry does nothing and does not call Finish, so the action stays active as long as its
        /// state is.
        /// </summary>
        public override void OnEnter()
        {
            
        }
    }

    [ActionCategory("MyAction/Tool")]
    public class EventUseSkillAction : FsmStateAction
    {
        //事件节点的名字
        public string EventName;
        //技能ID
        public int SkillId;

        /// <summary>
        /// Static, so this debug switch is shared by all instances of this action type.
        /// </summary>
        public static bool isdebug = false;

        public override void OnEnter()
        {
            base.OnEnter();
            debug.lin(isdebug);
            SkillId = -1;

            // Requires an int variable named "SkillId" on this FSM.
            SkillId = GameUtils.GetFsmVariable<int>(Fsm, "SkillId");

            //默认的转站立动作goto stand , 如果ID > 0 的技能出现一次类型时间SkillIn
            if (SkillId <= 0)
            {
                EventName = "Stand";
            }
            else
            {
                // A positive id builds the event name, so SkillId 12 fires "Skill12".
                EventName = GetStateName();
            }
            debug.log(isdebug, "激活节点", EventName);
            //激活技能部分的动作
            Fsm.Event(EventName);

            //使用技能逻辑
            Perk.SkillInfo _skill = GameUtils.GetModule<PerkManager>().GetSkillInfo(SkillId);
            // The FSM event is fired before the skill is looked up. Only skills whose useType is
            // direct are used here.
            if (_skill.useType == Perk.SkillUseType.direct)
            {
                _skill.UseSkill();
            }
           

          
            debug.lin(isdebug);
        }

        string GetStateName()
        {
            string _name = string.Format("Skill{0}", SkillId);
            return _name;
        }

        
    }

    [ActionCategory("MyAction/Skill")]
    public class SuperArmorStateAction : FsmStateAction
    {
        [Tooltip("累计时间")]
        public FsmFloat AmassTime;

        [Tooltip("累计最大时间 需要设置值")]
        public FsmFloat AmassMaxTime;

        [Tooltip("重置时间 需要设置值")]
        public FsmInt ResetTime;

        [Tooltip("上次结束的时间")]
        public FsmInt upTime;

        [Tooltip("达成条件消息")]
        public FsmEvent Success;

        public override void OnEnter()
        {
            debug.log(upTime.Value, 0);
            debug.log(TimeTool.GetNow(), 0);
            // Time since the action last exited, in TimeTool.GetNow units. Example: upTime 100,
            // now 130 and ResetTime 20 give 30, which exceeds 20, so the accumulated time restarts
            // from 0. A gap of 20 or less keeps the earlier total.
            int _elapsed = TimeTool.GetNow() - upTime.Value;
            debug.log(_elapsed, 0);
            if (_elapsed > ResetTime.Value)
            {
                AmassTime.Value = 0f;
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // AmassTime grows by each frame's deltaTime, and reaching AmassMaxTime resets it to 0.
            // Without a Success event the counter simply restarts and the action keeps running.
            AmassTime.Value += Time.deltaTime;
            if (AmassTime.Value >= AmassMaxTime.Value)
            {
                AmassTime.Value = 0f;
                if (Success != null)
                {
                    Fsm.Event(Success);
                    Finish();
                    return;
                }
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            // Stores the exit time that the next OnEnter measures its gap from.
            upTime = TimeTool.GetNow();
        }
    }
}

/*
 * Deals skill damage to whatever touches a 2D trigger collider. OnEnter subscribes TryDoAttack to
 * the UniRx enter, stay or exit trigger stream chosen by trigger, and sets skillDataIndex to 0.
 * Each contact passes through filters for tag, layer, named FSM, depth, the one-hit list, trap
 * immunity and hit interval. Damage is then computed and written into the target FSM's variables,
 * followed by SendEvent and finishEvent. OnExit disposes the subscription and clears the one-hit
 * list.
 */
using System;
using UniRx;
using UniRx.Triggers;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 2d碰撞伤害
    /// </summary>
    [ActionCategory("MyAction")]
    public class AttackTrigger2dEvent : FsmStateAction
    {
        [CheckForComponent(typeof(Collider2D))]
        [RequiredField]
        public FsmOwnerDefault gameObject;

        public Trigger2DType trigger;
        [UIHint(UIHint.Tag)]
        public FsmString[] collideTags;

        [UIHint(UIHint.Layer)]
        public FsmInt[] collideLayers;

        [ObjectType(typeof(FaceDirection))]
        public FsmEnum faceDirection;

        [ObjectType(typeof(BattleObject))]
        public FsmObject battleObj;

        public FsmString findFsmName;

        /// <summary>
        /// Subscription made in OnEnter. OnExit disposes it so that contacts after the state ends
        /// no longer reach TryDoAttack.
        /// </summary>
        IDisposable disposable;
        GameObject go;

        /// <summary>
        /// Target FSMs already hit during this state entry, used when OneDamage is set. The list is
        /// cleared on exit so a new entry can hit them again.
        /// </summary>
        List<PlayMakerFSM> _list = new List<PlayMakerFSM>();

        [Tooltip("只触发一次伤害")]
        public bool OneDamage;

        /// <summary>
        /// Stage index into skill.attacks and skill.repel. It is set to 0 on entry and read again
        /// on each contact, so a change to the variable while the state runs changes the stage
        /// used.
        /// </summary>
        public FsmInt skillDataIndex = 0;

        [Tooltip("技能数据")]
        [RequiredField]
        public AttackSkill skill;

        [Tooltip("目标事件")]
        public FsmString SendEvent = "beaten";

        public FsmFloat interval;

        [Tooltip("碰到目标后自身事件")]
        public FsmEvent finishEvent;

        public override void OnEnter()
        {
            base.OnEnter();
            go = this.Fsm.GetOwnerDefaultTarget(gameObject);
           
            if (go == null || skill == null)
            {
                this.Finish();
                return;
            }
            if (go != null)
            {
                // A trigger value other than the three handled types leaves disposable null, so no
                // contact is handled.
                if (trigger == Trigger2DType.OnTriggerEnter2D)
                    disposable = go.OnTriggerEnter2DAsObservable().Subscribe(TryDoAttack);
                else if (trigger == Trigger2DType.OnTriggerStay2D)
                    disposable = go.OnTriggerStay2DAsObservable().Subscribe(TryDoAttack);
                else if (trigger == Trigger2DType.OnTriggerExit2D)
                    disposable = go.OnTriggerExit2DAsObservable().Subscribe(TryDoAttack);
            }
            skillDataIndex.Value = 0;
        }

        void TryDoAttack(Collider2D collider2D)
        {
            if (!GameUtils.IsTag(collideTags, collider2D.tag))
            {
                return;
            }
            if (!GameUtils.IsLayer(collideLayers, collider2D.gameObject.layer))
            {
                return;
            }
            // FSMs are gathered from the collider's object and its parents, and the first whose
            // name equals findFsmName becomes the target.
            PlayMakerFSM[] fsms = collider2D.gameObject.GetComponentsInParent<PlayMakerFSM>();

            PlayMakerFSM mainFsm = System.Array.Find(fsms, (PlayMakerFSM makerFsm) =>
            {
                return makerFsm.FsmName == findFsmName.Value;
            });
            if (mainFsm != null)
            {
                Role role = mainFsm.GetComponent<Role>();
                var stageIndex = skillDataIndex.Value;
                var attack = skill.attacks[stageIndex];
                if (!UnityExtend.CheckDepth(Owner.transform, mainFsm.transform, attack.depthUp, attack.depthDown, role == null ? Vector2.zero : role.hitDepth)) return;
                // The target is recorded before the trap, interval and damage checks below, so it
                // stays listed even when one of them returns.
                if (OneDamage)
                {
                    PlayMakerFSM temp = _list.Find((PlayMakerFSM makerFsm) => { return mainFsm == makerFsm; });
                    if (temp == null)
                    {
                        _list.Add(mainFsm);
                    }
                    else
                    {
                        return;
                    }
                }

                BattleObject myBattle = null;
                if (!battleObj.IsNone && battleObj.Value != null)
                {
                    myBattle = (BattleObject)battleObj.Value;
                }
                if (myBattle == null)
                {
                    myBattle = go.GetComponentInParent<BattleObject>();
                }
                BattleObject battle = collider2D.GetComponentInParent<BattleObject>();
                // Objects tagged as traps skip targets whose BattleObject has trapImmune set.
                if(go.tag == TagMgr.Trap)
                {
                    if(battle != null && battle.trapImmune)
                        return;
                }

                int damage = attack.damage;
                bool crit = false;
                bool blocking = false;
                bool left = false;
                MoveArgs moveArgs = null;
                if (battle != null)
                {
                    // A positive interval lets the target's CheckInterval for this skill veto the
                    // hit; a zero or unset interval skips the check.
                    if (interval != null && interval.Value > 0)
                    {
                        bool can = battle.CheckInterval(skill, interval.Value);
                        if (!can)
                        {
                            return;
                        }
                    }
                    // The attack's x centre comes from the owner's own trigger collider bounds.
                    float center = go.GetComponent<Collider2D>().bounds.center.x;
                    BattleAttack.GetDamages(ref damage, ref crit, battle, myBattle, skill, attack, ref blocking, center);  

                    left = go.transform.position.x > collider2D.transform.position.x;

                    moveArgs = skill.repel != null && skill.repel.Length > stageIndex ? skill.repel[stageIndex] : null;
                    if (damage > 0)
                    {
                        BattleAttack.Repel(moveArgs, battle.role, left);
                    }
                }
        
                DamageArgs mArgs = new DamageArgs();
                mArgs.damage = damage;
                mArgs.force = attack.force;
                mArgs.repel = moveArgs;
                mArgs.crit = crit;
                mArgs.attackerPoint = go.transform.position;
                mArgs.point = GameUtils.BoundsPos(collider2D.bounds, go.transform);
                mArgs.dorcedDirection = left ? FaceDirection.LEFT : FaceDirection.RIGHT;
                mArgs.hitEffect = skill.hitEffect;
                mArgs.blocking = blocking;

                // Zero or negative damage sends nothing to the target and does not fire
                // finishEvent.
                if (damage <= 0) return;
                mainFsm.Fsm.GetFsmObject("damageArgs").Value = mArgs;

                mainFsm.Fsm.GetFsmObject("attackObject").Value = myBattle;
                mainFsm.SendEvent(this.SendEvent.Value);
                // finishEvent fires once per accepted contact, after the target has received
                // SendEvent.
                if (finishEvent != null)
                {
                    this.Fsm.Event(finishEvent);
                }
             }
        }

        public override void OnExit()
        {
            base.OnExit();
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }
            if(_list != null)
            {
                _list.Clear();
            }
        }
    }
}

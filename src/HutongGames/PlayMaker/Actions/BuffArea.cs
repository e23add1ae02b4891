/*
 * Turns the owner's trigger collider into an aura that applies a monster skill's on-attack buffs
 * to the enemies it touches. OnEnter subscribes TryDoAttack to the chosen trigger callback. Each
 * contact is filtered by tag, layer, FSM name and depth, optionally limited per target by
 * interval, and the attacker's BattleObject then offers each ON_ATTACK_ENEMY buff to the target.
 * OnExit disposes the subscription.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
/// <summary>
/// 给敌人增加buff光环,
/// </summary>
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction")]
    public class BuffArea : FsmStateAction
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
        private IDisposable disposable;
        private GameObject go;

        [Tooltip("技能数据")]
        [RequiredField]
        public MonsterAttackSkill skill;
        public FsmInt skillDataIndex = 0;
        public FsmFloat interval;
        [Tooltip("碰到目标后自身事件")]
        public FsmEvent finishEvent;
        public override void OnEnter()
        {
            base.OnEnter();
            go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null || skill == null)
            {
                Finish();
                return;
            }
            if (go != null)
            {
                // Only one trigger kind is subscribed. Any other Trigger2DType leaves disposable
                // null, and TryDoAttack is then never called.
                if (trigger == Trigger2DType.OnTriggerEnter2D)
                {
                    disposable = go.OnTriggerEnter2DAsObservable().Subscribe(TryDoAttack);
                }
                else if (trigger == Trigger2DType.OnTriggerStay2D)
                {
                    disposable = go.OnTriggerStay2DAsObservable().Subscribe(TryDoAttack);
                }
                else if (trigger == Trigger2DType.OnTriggerExit2D)
                {
                    disposable = go.OnTriggerExit2DAsObservable().Subscribe(TryDoAttack);
                }
            }
            // skillDataIndex picks the AttackArgs used for the depth test. It is reset to 0 on
            // every entry, which overrides the inspector value.
            skillDataIndex.Value = 0;
        }
        private void TryDoAttack(Collider2D collider2D)
        {
            if (!GameUtils.IsTag(collideTags, collider2D.tag) || !GameUtils.IsLayer(collideLayers, collider2D.gameObject.layer))
            {
                return;
            }
            // Searches all FSMs on the collider's object and its ancestors, and takes the first
            // whose name equals findFsmName.
            PlayMakerFSM[] fsms = collider2D.gameObject.GetComponentsInParent<PlayMakerFSM>();
            PlayMakerFSM fsm = Array.Find(fsms, (PlayMakerFSM makerFsm) => { return makerFsm.FsmName == findFsmName.Value; });
            if (fsm == null) return;
            Role role = fsm.GetComponent<Role>();
            AttackArgs attackArgs = skill.attacks[skillDataIndex.Value];
            if (UnityExtend.CheckDepth(Owner.transform, fsm.transform, attackArgs.depthUp, attackArgs.depthDown, role == null ? Vector2.zero : role.hitDepth))
            {
                BattleObject boSelf = null;
                //优先使用设置的 
                if (!battleObj.IsNone && battleObj.Value != null)
                {
                    boSelf = (BattleObject)battleObj.Value;
                }
                //再使用脚本自行的去查找
                if (boSelf == null)
                {
                    boSelf = go.GetComponentInParent<BattleObject>();
                }
                BattleObject boTarget = collider2D.GetComponentInParent<BattleObject>();
                if (boTarget != null)
                {
                    // When interval is above 0, the target's CheckInterval decides whether this
                    // skill may affect it again. A refusal also skips finishEvent.
                    if (interval != null && interval.Value > 0 && !boTarget.CheckInterval(skill, interval.Value))
                    {
                        return;
                    }
                    //添加各种状态
                    if (boSelf != null)
                    {


                        // Buffs with other trigger types are skipped. Each matching buff is passed
                        // to TryAddBuff together with the target.
                        if (skill.buffs.Length > 0)
                        {
                            for (int i = 0; i < skill.buffs.Length; i++)
                            {
                                if (skill.buffs[i].triggerType == AffectTriggerType.ON_ATTACK_ENEMY)
                                {
                                    boSelf.TryAddBuff(skill.buffs[i], boTarget);
                                }
                            }


                        }
                    }
                }
                // finishEvent fires whenever the depth test passes and the interval allows it,
                // even when no BattleObject or buff was found.
                if (finishEvent != null)
                {
                    Fsm.Event(finishEvent);
                }
            }
        }
        public override void OnExit()
        {
            base.OnExit();
            // Disposing ends the trigger subscription, so contacts after the state is left do
            // nothing.
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }
        }
    }
}

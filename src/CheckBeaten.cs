/*
 * Classifies an incoming hit and sends exactly one FSM event that picks the reaction. It compares
 * the force in "damageArgs" with the owner's Weight attribute, guided by the current BeatenStatus.
 * For unblocked hits it also writes the "beatenDirection" and "moveTarget" FSM variables. It
 * resets the "isBuffAttack" bool on each hit, sets it for Buff-type hits outweighed by the target,
 * and BeatenEffect reads it to skip the shake.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

    [ActionCategory("MyAction")]
    public  class CheckBeaten : FsmStateAction
    {
        [Tooltip("额外的重量")]
        public FsmInt additionalWeight;
        [ObjectType(typeof(BeatenStatus))]
        public FsmEnum curBeatenStatus;
        private BattleObject battleObject;
        [Tooltip("击飞")]
        public FsmEvent beatenFlyEvent;
        [Tooltip("击到")]
        public FsmEvent knockDownEvent;
        [Tooltip("击退")]
        public FsmEvent beatenMoveEvent;
        [Tooltip("普通受击")]
        public FsmEvent ordinaryBeatenEvent;
        [Tooltip("强力受击")]
        public FsmEvent strongBeatenEvent;
        [Tooltip("格挡")]
        public FsmEvent blockEvent;
        [Tooltip("只扣血不受击")]
        public FsmEvent NoBeatenEvent;

        [Tooltip("Miss")]
        public FsmEvent MissEvent;

        public override void OnEnter()
        {
            if (battleObject == null)
            {
                battleObject = Owner.GetComponent<BattleObject>();
            }
            float weight = battleObject.CurAttr(AttrType.Weight);//当前重量
            FsmObject dFo = Fsm.GetFsmObject("damageArgs");
            DamageArgs damage = (DamageArgs)dFo.Value;//受击类型

            // value is the force minus the truncated weight; for example, force 80 and weight 20.7
            // give 80 - 20 = 60.
            int value = damage.force - (int)weight;//最终技击力量
            // The bool is cleared on each hit so that an earlier buff hit does not suppress the
            // next shake.
            Fsm.GetFsmBool("isBuffAttack").Value = false;
            if (damage.blocking)
            {
                // Blocking sends MissEvent and skips the status checks below.
                Fsm.Event(MissEvent);
                Finish();
                return;
            }

            BeatenStatus beatenStatus = (BeatenStatus)curBeatenStatus.Value;
            // A knocked-down target reacts only to a value above 50, which launches it and stores
            // BeatenFly.
            if (beatenStatus == BeatenStatus.KnockDown)
            {
                if (value > 50)
                {
                    curBeatenStatus.Value = BeatenStatus.BeatenFly;
                    Fsm.Event(beatenFlyEvent);
                }
                else
                {
                    Fsm.Event(NoBeatenEvent);
                }
            }

            else if (beatenStatus == BeatenStatus.None || beatenStatus == BeatenStatus.BeatenMove)
            {
                // Targets in the None or BeatenMove status take the hit without a reaction.
                Fsm.Event(NoBeatenEvent);
            }
            else
            {
                // This weight gate adds additionalWeight, unlike value. For example, force 45,
                // weight 10 and additionalWeight 5 give 45 - 15 = 30, which passes, and value 35 >
                // 30 then selects knock-down.
                if (damage.force - (additionalWeight.Value + weight) < 0)
                {
                    if (damage.beatenTpye == BeatenType.Buff)
                    {
                        Fsm.GetFsmBool("isBuffAttack").Value = true;
                    }
                    // These branches change only the local beatenStatus. curBeatenStatus is
                    // written back only in the KnockDown branch and the last else.
                    beatenStatus = BeatenStatus.NoBeaten;
                    Fsm.Event(NoBeatenEvent);
                }
                else if (value > 50)
                {
                    beatenStatus = BeatenStatus.BeatenFly;
                    Fsm.GetFsmEnum("beatenDirection").Value = damage.dorcedDirection;
                    Fsm.Event(beatenFlyEvent);
                }
                else if (value > 30)
                {
                    beatenStatus = BeatenStatus.KnockDown;
                    Fsm.GetFsmEnum("beatenDirection").Value = damage.dorcedDirection;
                    Fsm.Event(knockDownEvent);
                }
                else if (value > 10)
                {
                    beatenStatus = BeatenStatus.BeatenMove;
                    Fsm.Event(beatenMoveEvent);
                }
                else if (value >= 0)
                {
                    beatenStatus = BeatenStatus.Beaten;
                    if (damage.beatenAnimation == BeatenAnimation.Ordinary)
                    {
                        Fsm.Event(ordinaryBeatenEvent);
                    }
                    else
                    {
                        Fsm.Event(strongBeatenEvent);
                    }

                }
                else
                {
                    // This branch is reached only when value is negative yet the weight gate
                    // passed, which requires a negative additionalWeight.
                    curBeatenStatus.Value = BeatenStatus.NoBeaten;
                    Fsm.Event(NoBeatenEvent);
                }
            }
            {
                // This block runs for every unblocked hit: facing and a move target 2 units along
                // the hit direction are set for every such outcome.
                Fsm.GetFsmEnum("beatenDirection").Value = damage.dorcedDirection;
                Vector3 target = new Vector3(Owner.transform.position.x, Owner.transform.position.y, 0);

                // The move target is 2 units to the left or right of the current position on the
                // hit side, with z set to 0.
                if (damage.dorcedDirection == FaceDirection.LEFT)
                {
                    target.x += -2f;
                }
                else
                {
                    target.x += 2;
                }

                Fsm.GetFsmVector3("moveTarget").Value = target;
                Finish();
            }

        }
    }

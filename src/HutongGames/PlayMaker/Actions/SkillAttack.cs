/*
 * Applies one stage of an AttackSkill from MyBattleObj to EnemyBattleObj directly, with no
 * collision. On entry it finds the FSM named beaten on the enemy's object and computes damage with
 * BattleAttack.GetDamages, using the owner collider's x centre. When damage is positive, it builds
 * DamageArgs and plays the stage's on-hit shake and slowdown. It then writes damageArgs and
 * attackObject into the enemy FSM, sends beaten and fires finishEvent.
 */
using System;
using UniRx;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction")]
    public class SkillAttack : FsmStateAction
    {

        [CheckForComponent(typeof(Collider2D))]
        [RequiredField]
        public FsmOwnerDefault gameObject;
        /// <summary>
        /// A plain int set in the inspector, so the stage is fixed for each action instance.
        /// </summary>
        public int attackIdx;
        [Tooltip("技能数据")]
        [RequiredField]
        public AttackSkill skill;

        [ObjectType(typeof(BattleObject))]
        public FsmObject MyBattleObj;
        [ObjectType(typeof(BattleObject))]
        public FsmObject EnemyBattleObj;
        [Tooltip("碰到目标后自身事件")]
        public FsmEvent finishEvent;

        GameObject go;
  
        public override void OnEnter()
        {
            base.OnEnter();
            go = this.Fsm.GetOwnerDefaultTarget(gameObject);

            if (go == null)
            {
                this.Finish();
                return;
            }

            TryDoAttack();
        }

        void TryDoAttack()
        {
            // A missing enemy, enemy FSM, attacker BattleObject or stage entry ends the attack
            // with no damage sent.
            BattleObject battle = (EnemyBattleObj.Value as BattleObject);
            if (battle == null)
            {
                return;
            }
            PlayMakerFSM fsm = PlayMakerFSM.FindFsmOnGameObject(battle.gameObject, "beaten");
            if (fsm == null) return;

            BattleObject myBattle = (BattleObject)MyBattleObj.Value;
            if (myBattle == null)
            {
                return;
            }
            AttackArgs attack = skill.attacks[attackIdx];
            if (attack == null) return;
            int damage = attack.damage;
            bool crit = false;
            bool blocking = false;

            var mView = go.transform;
            Vector3 vPos = mView.position;
            float center = go.GetComponent<Collider2D>().bounds.center.x;
            BattleAttack.GetDamages(ref damage, ref crit, battle, myBattle, skill, attack, ref blocking, center);
            if (damage <= 0) return;

            // The attacker point and the hit point are both the owner's position, and the
            // direction is always RIGHT.
            DamageArgs mArgs = new DamageArgs(damage, attack.force, vPos, vPos, FaceDirection.RIGHT, attack.BeatenAnimation, BeatenType.Skill, skill.hitEffect, crit, blocking);
            if(attack.shock.takeOnAttack)
            {
                var shock = attack.shock;
                GameUtils.Scene.camFollow.StartShake(shock.interval, shock.count, shock.valueX, shock.valueY, 0);
            }
            // The slowdown starts only while the time scale is about 1; the captured scale is
            // restored after duration seconds.
            if (Mathf.Approximately(1, Time.timeScale) && attack.timeScale.takeOnAttack)
            {
                var _timeScale = attack.timeScale;
                var scale = Time.timeScale;
                GameUtils.Times(_timeScale.scale);
                Observable.Timer(TimeSpan.FromSeconds(_timeScale.duration)).Subscribe((_) =>
                {
                    GameUtils.Times(scale);
                });
            }
            fsm.Fsm.GetFsmObject("damageArgs").Value = mArgs;

            fsm.Fsm.GetFsmObject("attackObject").Value = myBattle;
            fsm.SendEvent("beaten");
            if (finishEvent != null)
            {
                this.Fsm.Event(finishEvent);
            }
        }
    }
}

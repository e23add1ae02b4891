/*
 * Deals the hits of a multi-stage AttackSkill in step with the Avatar's animation events. OnEnter
 * hooks the avatar's onEvent and resets the stage index. Each "attack" event advances the stage
 * and notifies WpnTriggerMgr, then overlaps the collider's bounds against the hit layer and runs
 * TryDoAttack on every collider found. It then applies the stage's shake, time-scale change and
 * stage move when these are not tied to a hit. TryDoAttack computes damage and hands a DamageArgs
 * to the target's named FSM before sending "beaten", and OnExit unhooks the event.
 */
using UnityEngine;
using System;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using DG.Tweening;
using UniRx;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;


[ActionCategory("MyAction/Avatar")]
public class AvatarAttackEvent : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    public FsmOwnerDefault gameObject;
    [CheckForComponent(typeof(Collider2D))]
    [RequiredField]
    public FsmOwnerDefault colliderObj;
    [Tooltip("技能数据")]
    [RequiredField]
    public AttackSkill skill;
    [UIHint(UIHint.Tag)]
    [Tooltip("Filter by Tag.")]
    public FsmString[] collideTags;
    [RequiredField]
    public FsmString targetFsmName;

    [ObjectType(typeof(BattleObject))]
    public FsmObject battleObj;
    GameObject go;

    /// <summary>
    /// Current stage into skill.attacks. It starts at -1, so the first non-player "attack" event
    /// moves it to 0.
    /// </summary>
    int attackIdx;
    float speed;
    Collider2D collider;
    CompositeDisposable disposable;
    public override void OnEnter()
    {
        base.OnEnter();
        go = Fsm.GetOwnerDefaultTarget(gameObject);
        GameObject pickObj = Fsm.GetOwnerDefaultTarget(colliderObj);
        if (!UpdateCache(go) || pickObj == null
            || skill == null)
        {
            Finish();
            Debug.LogError("AvatarAttackEvent 参数错误");
            return;
        }
        collider = pickObj.GetComponent<Collider2D>();
        avatar.onEvent += OnEvent;
        attackIdx = -1;
        if (avatar.role != null)
        {
            speed = avatar.role.CurAttr(AttrType.MoSpd);
        }
        GameUtils.CheckSkill(avatar, skill, "attack", skill.attacks.Length);
    }
    /// <summary>
    /// Handles one collider for the current stage; attackCoCenterX is the attack collider's bounds
    /// centre x, passed on to BattleAttack.GetDamages.
    /// </summary>
    void TryDoAttack(Collider2D collider2D, float attackCoCenterX = 0)
    {
        if (!GameUtils.IsTag(collideTags, collider2D.tag))
        {
            return;
        }

        PlayMakerFSM fsm = collider2D.gameObject.GetComponentInParent<PlayMakerFSM>();

        if (fsm == null) return;
        PlayMakerFSM[] fsms = fsm.GetComponents<PlayMakerFSM>();
        if (fsms.Length == 0) return;
        // The object holding the parent FSM may carry several FSMs; only the one whose name equals
        // targetFsmName is hit.
        PlayMakerFSM mainFsm = System.Array.Find(fsms, (PlayMakerFSM makerFsm) =>
        {
            return makerFsm.FsmName == targetFsmName.Value;
        });

        if (mainFsm == null)
        {
            return;
        }
        var attack = skill.attacks[attackIdx];
        Role role = mainFsm.GetComponent<Role>();

        // Skips the target when UnityExtend.CheckDepth rejects it for the stage's depthUp and
        // depthDown; a target without a Role passes Vector2.zero as its hit depth.
        if (!UnityExtend.CheckDepth(Owner.transform, mainFsm.transform, attack.depthUp, attack.depthDown, role == null ? Vector2.zero : role.hitDepth)) return;
        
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

        int damage = attack.damage;
        bool crit = false;
        bool blocking = false;
        bool left = false;
        MoveArgs moveArgs = null;
        // Damage modifiers, crit, blocking and knockback apply only when the target has a
        // BattleObject; otherwise the stage's base damage is sent unchanged with a RIGHT
        // direction.
        if (battle != null)
        {
            BattleAttack.GetDamages(ref damage, ref crit, battle, myBattle, skill, attack, ref blocking, attackCoCenterX);
            left = go.transform.position.x > collider2D.transform.position.x;

            // Repel data is picked per stage. A repel array shorter than the stage count leaves
            // later stages with no repel; for example, two entries and stage 2 give null.
            moveArgs = skill.repel != null && skill.repel.Length > attackIdx ? skill.repel[attackIdx] : null;
            if (damage > 0)
                BattleAttack.Repel(moveArgs, battle.role, left);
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

        // With zero or negative damage, nothing reaches the target and no on-hit shake or slowdown
        // runs.
        if (damage <= 0) return;
        if (attack.shock.takeOnAttack)
        {
            var shock = attack.shock;
            GameUtils.Scene.camFollow.StartShake(shock.interval, shock.count, shock.valueX, shock.valueY);
        }
        // The time scale changes only while it is about 1, so overlapping hits don't stack
        // slowdowns. A UniRx timer restores the captured scale after duration seconds.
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
        // Both variables are written before SendEvent so they are in place when the target FSM
        // handles beaten.
        mainFsm.Fsm.GetFsmObject("damageArgs").Value = mArgs;
        mainFsm.Fsm.GetFsmObject("attackObject").Value = myBattle;
        mainFsm.SendEvent("beaten");
    }

    public override void OnExit()
    {
        base.OnExit();
        avatar.onEvent -= OnEvent;
    }

    void OnEvent(Avatar.Event evt)
    {
        if (StringTool.StringSame(evt.name, "attack"))
        {
            // Player-camp roles take the stage from the role's skill stage. Others step through
            // the stages in turn, wrapping to 0 after the last; with 3 attacks the index runs
            // 0,1,2,0.
            if (avatar.role != null && avatar.role.roleCamp == CampType.PLAYER)
            {
                attackIdx = avatar.role.GetSkillStage(skill).GetAttackIdx();
            }
            else
            {
                attackIdx++;
            }
            // The wrap also bounds the one-based stage number (attackIdx + 1) sent to
            // WpnTriggerMgr to 1 through the attack count.
            if (attackIdx >= skill.attacks.Length)
            {
                attackIdx = 0;
            }
            //臂环触发
            Singleton<WpnTriggerMgr>.Instance.DirectTrigger(new TrigArg(WpnTrigCon.AttackIdx, avatar, skill.id, attackIdx + 1));
            // With the collider disabled, the stage still advances and its non-hit effects still
            // run, but nothing is hit.
            if(collider.enabled)
            {
                Bounds b = collider.bounds;
                Vector2 left = new Vector2(b.center.x - b.extents.x, b.center.y + b.extents.y);
                Vector2 right = new Vector2(b.center.x + b.extents.x, b.center.y - b.extents.y);

                Collider2D[] colliders = GameUtils.AttackAreaMulti(left, right, (1 << LayersMgr.HitLayer));
                
                
                for (int i = 0; i < colliders.Length; i++)
                {
                    TryDoAttack(colliders[i], b.center.x);
                }
            }
            // Shake and slowdown flagged takeOnAttack run per hit in TryDoAttack; the others run
            // here once per attack event, provided their interval or duration is above zero.
            if(skill.attacks[attackIdx].shock.takeOnAttack == false && 
                skill.attacks[attackIdx].shock.interval > 0)
            {
                var shock = skill.attacks[attackIdx].shock;
                GameUtils.Scene.camFollow.StartShake(shock.interval, shock.count, shock.valueX, shock.valueY);
            }
            if (Mathf.Approximately(1, Time.timeScale) && skill.attacks[attackIdx].timeScale .takeOnAttack== false && skill.attacks[attackIdx].timeScale.duration > 0)
            {
                var _timeScale = skill.attacks[attackIdx].timeScale;
                var scale = Time.timeScale;
                GameUtils.Times(_timeScale.scale);
                Observable.Timer(TimeSpan.FromSeconds(_timeScale.duration)).Subscribe((_) =>
                {
                    GameUtils.Times(scale);
                });
            }
            if (avatar.role != null)
            {
                BattleAttack.AttackStageMove(skill, attackIdx, avatar.role);
            }
        }
    }
}

/*
 * Drives a projectile that moves straight inside the scene's bounce area, reflects off the top and
 * bottom edges, re-aims at the hero at the side edges and damages what it enters. OnEnter caches
 * the area bounds, the start direction and a trigger subscription. OnUpdate moves the owner,
 * counts down the lifetime and tests the owner's collider against the edges each frame.
 * TryDoAttack handles each trigger entry by filling the victim FSM's variables and sending it
 * "beaten". OnExit stops movement and disposes the subscription.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using PathologicalGames;
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

/// <summary>
/// 边界反弹球
/// </summary>
public class BounceAttack : FsmStateAction
{
    [CheckForComponent(typeof(Collider2D))]
    [RequiredField]
    public FsmOwnerDefault gameObject;
    [UIHint(UIHint.Tag)]
    public FsmString[] collideTags;
    [UIHint(UIHint.Layer)]
    public FsmInt[] collideLayers;
    [Tooltip("玩家跑出边框后的事件")]
    public FsmEvent playerOutEvent;
    [Tooltip("碰到目标后自身事件")]
    public FsmEvent finishEvent;
    /// <summary>
    /// Sent when totalTime runs out.
    /// </summary>
    [Tooltip("碰到目标后自身事件")]
    public FsmEvent timeOutEvent;

    [Tooltip("技能数据")]
    [RequiredField]
    public AttackSkill skill;
    [ObjectType(typeof(BattleObject))]
    public FsmObject battleObj;
    private GameObject go;
    public float speed = 2f;
    public float speedScale = 1f;
    private Collider2D co;
    private Collider2D area;
    private CameraFollow camArea;
    /// <summary>
    /// The owner moves only while both inArea and movable are true; OnEnter resets them, and the
    /// timeout and OnExit clear them.
    /// </summary>
    private bool inArea = true;
    private bool movable = true;
    private Transform target;
    private Vector3 vec;
    public string targetFsmName = "beaten";
    public float totalTime = 10f;
    /// <summary>
    /// OnEnter resets this to 0 and nothing in this class changes it, so every hit uses
    /// skill.attacks[0].
    /// </summary>
    private int attackIdx = 0;

    private float boundUp;
    private float boundDown;
    private float boundLeft;
    private float boundRight;
    /// <summary>
    /// After a flip, the matching edge is ignored for fixTimer (0.2 s), so the ball can clear the
    /// edge instead of flipping back on the next frame.
    /// </summary>
    private bool uping;
    private bool downing;
    private float upingTime;
    private float downingTime;
    private float countTime;
    private const float fixTimer = 0.2f;
    private CompositeDisposable disposable;
    public override void OnEnter()
    {
        base.OnEnter();
        go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (go == null)
        {
            Finish();
            return;
        }
        area = GameUtils.Scene.bounceArea;
        if (area == null)
        {
            Finish();
            return;
        }
        co = go.GetComponent<Collider2D>();
        target = GameUtils.Hero.transform;
        camArea = GameUtils.Scene.camFollow;
        countTime = totalTime;
        movable = true;
        inArea = true;

        // The area edges are cached once on entry, so moving the area collider later has no effect
        // on this run.
        boundUp = area.bounds.center.y + area.bounds.extents.y;
        boundDown = area.bounds.center.y - area.bounds.extents.y;
        boundLeft = area.bounds.center.x - area.bounds.extents.x;
        boundRight = area.bounds.center.x + area.bounds.extents.x;

        // The start direction is the unit vector from the owner to the hero; for example, owner
        // (0,0) and hero (3,4) give (0.6,0.8).
        vec = (target.position - Owner.transform.position).normalized;
        Role role = go.GetComponent<Role>();
        if (role != null)
        {
            // A Role replaces the serialized speed with its current move-speed attribute, and
            // speedScale still multiplies that value in OnUpdate.
            speed = role.CurAttr(AttrType.MoSpd);
        }
        disposable = new CompositeDisposable();
        // The trigger component is added if missing and left on the object. Only the subscription
        // belongs to this action, through disposable.
        var trigger = go.GetOrAddComponent<ObservableTrigger2DTrigger>();
        trigger.OnTriggerEnter2DAsObservable().Subscribe(TryDoAttack).AddTo(disposable);
        attackIdx = 0;
    }
    private void TryDoAttack(Collider2D collider2D)
    {
        if (!GameUtils.IsTag(collideTags, collider2D.tag) || !GameUtils.IsLayer(collideLayers, collider2D.gameObject.layer))
        {
            return;
        }
        PlayMakerFSM fsm = collider2D.gameObject.GetComponentInParent<PlayMakerFSM>();
        if (fsm == null) return;
        PlayMakerFSM[] fsms = fsm.GetComponents<PlayMakerFSM>();
        if (fsms.Length == 0) return;
        // Only FSMs on the GameObject of the first PlayMakerFSM found from the collider upward are
        // searched, matched by targetFsmName.
        PlayMakerFSM targetFsm = Array.Find(fsms, (PlayMakerFSM makerFsm) => { return makerFsm.FsmName == targetFsmName; });
        if (targetFsm == null) return;
        AttackArgs attackArgs = skill.attacks[attackIdx];
        Role role = targetFsm.GetComponent<Role>();
        // The hit lands only if the depth test passes, using the attack's depthUp and depthDown
        // and the victim Role's hitDepth (zero when there is no Role).
        if (UnityExtend.CheckDepth(Owner.transform, targetFsm.transform, attackArgs.depthUp, attackArgs.depthDown, role == null ? Vector2.zero : role.hitDepth))
        {
            BreakableObject breakableObj = collider2D.GetComponent<BreakableObject>();
            // Penetrable breakables are passed through, with no damage and no finishEvent.
            if (breakableObj != null && breakableObj.penetrable)
            {
                return;
            }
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
            int dmg = attackArgs.damage;
            bool crit = false;
            bool miss = false;
            if (boTarget != null)
            {
                // GetDamages adjusts dmg, crit and miss in place using the owner collider's centre
                // x, and a result of 0 or less cancels the hit. Without a target BattleObject, the
                // raw attackArgs.damage is used.
                BattleAttack.GetDamages(ref dmg, ref crit, boTarget, boSelf, skill, attackArgs, ref miss, go.GetComponent<Collider2D>().bounds.center.x);
                if (dmg <= 0)
                {
                    return;
                }
            }
            // The face direction is always RIGHT here, and the hit point is taken from the
            // victim's bounds relative to the owner.
            DamageArgs damageArgs = new DamageArgs(
                dmg,
                attackArgs.force,
                go.transform.position,
                GameUtils.BoundsPos(collider2D.bounds, go.transform),
                FaceDirection.RIGHT, attackArgs.BeatenAnimation,
                BeatenType.Skill,
                skill.hitEffect,
                crit,
                miss);

            if (attackArgs.shock.takeOnAttack)
            {
                var shock = attackArgs.shock;
                GameUtils.Scene.camFollow.StartShake(shock.interval, shock.count, shock.valueX, shock.valueY);
            }
            // The slow-down applies only at normal speed, so overlapping hits do not stack. The
            // scale read on entry is restored after time.duration.
            if (Mathf.Approximately(1, Time.timeScale) && attackArgs.timeScale.takeOnAttack)
            {
                var time = attackArgs.timeScale;
                var srcScale = Time.timeScale;
                GameUtils.Times(time.scale);
                Observable.Timer(TimeSpan.FromSeconds(time.duration)).Subscribe(_ =>
                {
                    GameUtils.Times(srcScale);
                });
            }



            // Both variables must be written before SendEvent, because the receiving states read
            // them on entry; CheckBeaten and BeatenEffect both read "damageArgs".
            targetFsm.Fsm.GetFsmObject("damageArgs").Value = damageArgs;
            targetFsm.Fsm.GetFsmObject("attackObject").Value = boSelf;
            targetFsm.SendEvent("beaten");
            // finishEvent fires for every landed hit while the state is active, and the
            // subscription stays in place.
            if (finishEvent != null)
            {
                Fsm.Event(finishEvent);
            }
        }
    }
    // Code that runs every frame.
    public override void OnUpdate()
    {
        base.OnUpdate();

        // Finish() does not return, so the edge tests below still run this frame after the
        // timeout; only movement stops, because both flags are cleared.
        countTime -= Time.deltaTime;
        if (countTime <= 0)
        {
            if (timeOutEvent != null)
            {
                Fsm.Event(timeOutEvent);
            }
            movable = false;
            inArea = false;
            Finish();
        }

        if (movable && inArea)
        {
            Owner.transform.Translate(vec * speed * speedScale * Time.deltaTime);
        }


        if (uping)
        {
            upingTime -= Time.deltaTime;
            if (upingTime <= 0)
            {
                uping = false;
            }
        }
        if (downing)
        {
            downingTime -= Time.deltaTime;
            if (downingTime <= 0)
            {
                downing = false;
            }
        }
        float up = co.bounds.center.y + co.bounds.extents.y;
        float down = co.bounds.center.y - co.bounds.extents.y;
        float left = co.bounds.center.x - co.bounds.extents.x;
        float right = co.bounds.center.x + co.bounds.extents.x;

        // The camera view edges are the camera position plus or minus CameraX and CameraY.
        float camUp = camArea.Trans.position.y + camArea.CameraY;
        float camDown = camArea.Trans.position.y - camArea.CameraY;
        float camLeft = camArea.Trans.position.x - camArea.CameraX;
        float camRight = camArea.Trans.position.x + camArea.CameraX;

        //提前处理边界
        float realLeft = boundLeft < camLeft ? camLeft : boundLeft;
        // The side limits are the inner of the area and camera edges. For example, area left -10
        // and camera left -8 give realLeft -8, so the ball turns before leaving the view.
        float realRight = boundRight > camRight ? camRight : boundRight;

        // At the top edge, the ball reflects vertically while the hero is still below the top.
        // Otherwise playerOutEvent is sent and the action finishes. The uping cooldown blocks both
        // outcomes.
        if ((Mathf.Approximately(up, boundUp) || (up > boundUp)) && !uping)
        {
            if (target.position.y < boundUp)
            {
                vec = new Vector3(vec.x, vec.y * -1, 0);
                upingTime = fixTimer;
                uping = true;
            }
            else
            {
                if (playerOutEvent != null)
                {
                    Fsm.Event(playerOutEvent);
                }
                Finish();
            }
        }
        else if (Mathf.Approximately(down, boundDown) || (down < boundDown && !downing))
        {
            // This branch is entered when the bottom edge is touched exactly, even during the
            // downing cooldown, or passed while the cooldown is off. For example, vec (0.6,-0.8)
            // becomes (0.6,0.8).
            if (target.position.y > boundDown)
            {
                vec = new Vector3(vec.x, vec.y * -1, 0);
                downingTime = fixTimer;
                downing = true;
            }
            else
            {
                if (playerOutEvent != null)
                {
                    Fsm.Event(playerOutEvent);
                }
                Finish();
            }
        }
        else if (Mathf.Approximately(left, realLeft) || (left < realLeft))
        {
            // Side edges do not reflect; the direction is re-aimed at the hero. The hero test uses
            // the area edge, not the camera-clamped one.
            if (target.position.x > boundLeft)
            {
                vec = (target.position - Owner.transform.position).normalized;
            }
            else
            {
                if (playerOutEvent != null)
                {
                    Fsm.Event(playerOutEvent);
                }
                Finish();
            }
        }
        else if (Mathf.Approximately(right, realRight) || (right > realRight))
        {
            if (target.position.x < boundRight)
            {
                vec = (target.position - Owner.transform.position).normalized;
            }
            else
            {
                if (playerOutEvent != null)
                {
                    Fsm.Event(playerOutEvent);
                }
                Finish();
            }
        }
    }
    public override void OnExit()
    {
        base.OnExit();
        // Clearing both flags and disposing the subscription stops movement and hits even when the
        // state is left before the timeout.
        movable = false;
        inArea = false;
        if (disposable != null)
        {
            disposable.Dispose();
            disposable = null;
        }
    }
}

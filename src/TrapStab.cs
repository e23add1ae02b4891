/*
 * Spike trap driven by timers through Close, Warning and Open states. A targeted role stepping on
 * it while Close calls Trigger unless dependTrigger is set, and after delayTime StartTrap runs
 * pre_attack for warningTime. It then plays attack with an overlap scan every damageLoopTime,
 * plays fall_down backTime before holdTime ends, and closes. Loop traps restart after loopTime.
 * Others restart at once if a target is still inside and dependTrigger is off, or else clear
 * isRun. rolsTimes limits stamps to one per damageLoopTime per role.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class TrapStab : TrapBase
{
    [SerializeField]
    public TrapType TrapType = TrapType.One;
    private TrapStatus trapStatus;
    private Collider2D collider2D;
    [Tooltip("延迟时间")]
    public float delayTime;
    [Tooltip("攻击间隔")]
    public float damageLoopTime = 1f;
    [Tooltip("伤害")]
    public int damage = 10;
    [Tooltip("预警时间")]
    public float warningTime = 2f;

    private static float backTime = 0.5f;
    [Tooltip("持续时间")]
    public float holdTime = 6f;
    [Tooltip("循环时间,只有类型为循环的时候才有效")]
    public float loopTime = 3f;

    /// <summary>
    /// Per-role time of the last stamp, cleared at each Close and on destroy.
    /// </summary>
    private Dictionary<Role, float> rolsTimes = new Dictionary<Role, float>();

    private SkeletonAnimation[] skeletonAnimations;
    public bool VerticalAnimationType = true;

    private void OnDestroy()
    {
        rolsTimes.Clear();
    }

    private void PlayAnimation(string name)
    {
        if (skeletonAnimations == null)
        {
            return;
        }

        // E.g. "attack" becomes "attack2" for vertical animations; every child skeleton gets the
        // same name.
        if (VerticalAnimationType)
        {
            name += "2";
        }

        for (int i = 0; i < skeletonAnimations.Length; i++)
        {
            skeletonAnimations[i].AnimationName = name;
        }

    }

    void Start()
    {
        collider2D = gameObject.GetComponent<Collider2D>();
        ObservableTrigger2DTrigger trigger = gameObject.AddComponent<ObservableTrigger2DTrigger>();
        skeletonAnimations = gameObject.GetComponentsInChildren<SkeletonAnimation>();
        PlayAnimation("stand");


        trigger.OnTriggerEnter2DAsObservable().Subscribe(collision =>
        {
            if (!CheckJumpLayer(collision.gameObject))
            {
                return;
            }

            Role role = collision.GetComponentInParent<Role>();
            if (!IsRoleTarget(role) || !CheckDepth(role.transform))
            {
                return;
            }

            // During Warning an entering role is ignored; during Open it is stamped with the
            // current time, so the scan will not pass it until damageLoopTime later.
            if (trapStatus == TrapStatus.Close)
            {
                if (!dependTrigger)
                {
                    Trigger();
                }
            }
            else if (trapStatus == TrapStatus.Open)
            {
                if (!rolsTimes.ContainsKey(role))
                {
                    rolsTimes.Add(role, 0);
                }

                rolsTimes[role] = Time.time;
                
               
            }

        }).AddTo(gameObject);

        trapStatus = TrapStatus.Close;
    }

    public override void Trigger()
    {
        // Repeated calls during a cycle are ignored; isRun clears only at Close, when a non-loop
        // trap has no target inside or has dependTrigger set.
        if (isRun)
        {
            return;
        }

        isRun = true;

        if (delayTime > 0)
        {
            Observable.Timer(TimeSpan.FromSeconds(delayTime)).Subscribe(l =>
            {
                StartTrap();

            }).AddTo(gameObject);
        }
        else
        {
            StartTrap();
        }

    }

    private void StartTrap()
    {
        
        trapStatus = TrapStatus.Warning;

        PlayAnimation("pre_attack");

        Observable.Timer(TimeSpan.FromSeconds(warningTime)).Subscribe(l =>
        {
            trapStatus = TrapStatus.Open;

            PlayAnimation("attack");


            // 在指定时间范围每隔指定时间执行
            var overlapSub = UniRx.Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(damageLoopTime),
                Scheduler.MainThread).Subscribe(ll =>
            {
                // The timer fires at once and then every damageLoopTime on the main thread; each
                // tick re-queries overlapping colliders and filters them by layer, camp and depth.
                OverlapCollider overlap = UnityEngineExtends.OverlapColliderTrap(collider2D);

                for (int i = 0; i < overlap.num; i++)
                {
                    
                    
                    if (!CheckJumpLayer(overlap.result[i].gameObject))
                    {
                        continue;
                    }

                    Role role = overlap.result[i].GetComponentInParent<Role>();


                    

                    if (!IsRoleTarget(role) || !CheckDepth(role.transform))
                    {
                        continue;
                    }

                    // A role passes once damageLoopTime has elapsed since its stamp; e.g. with
                    // damageLoopTime 1, a stamp at 10.3 fails at tick 11.0 and passes at 12.0,
                    // which becomes the new stamp.
                    if (!TryDamageTarget(role))
                    {
                        continue;
                    }
                    
                    
                    rolsTimes[role] = Time.time;
                }

            
            });

            overlapSub.AddTo(gameObject);

            // E.g. holdTime 6 with backTime 0.5 plays fall_down 5.5 s after opening and closes at
            // 6 s.
            Observable.Timer(TimeSpan.FromSeconds(holdTime-backTime)).Subscribe(l1 =>
            {
                PlayAnimation("fall_down");

            }).AddTo(gameObject);

            Observable.Timer(TimeSpan.FromSeconds(holdTime)).Subscribe(l1 =>
            {
                trapStatus = TrapStatus.Close;
                
                PlayAnimation("stand");

                // Disposing stops the scan; clearing the stamps lets each role start from 0 in the
                // next cycle.
                overlapSub.Dispose();
                rolsTimes.Clear();

                if (TrapType == TrapType.Loop)
                {
                    Observable.Timer(TimeSpan.FromSeconds(loopTime)).Subscribe(l2 =>
                    {
                        StartTrap();

                    }).AddTo(gameObject);
                }
                else if (!dependTrigger)
                {
                    // A targeted role still standing on the trap restarts the cycle directly,
                    // skipping delayTime because isRun stays true.
                    OverlapCollider overlap = UnityEngineExtends.OverlapColliderTrap(collider2D);
                    bool ex = false;
                    for (int i = 0; i < overlap.num; i++)
                    {
                        if (!CheckJumpLayer(overlap.result[i].gameObject))
                        {
                            continue;
                        }

                        Role role = overlap.result[i].GetComponentInParent<Role>();

                        if (!IsRoleTarget(role) || !CheckDepth(role.transform))
                        {
                            continue;
                        }

                        ex = true;
                    }

                    if (ex)
                    {
                        StartTrap();
                    }
                    else
                    {
                        isRun = false;
                    }
                    
                }
                else
                {
                    isRun = false;
                }

            }).AddTo(gameObject);

        }).AddTo(gameObject);
    }

    private bool TryDamageTarget(Role role)
    {
        if (!IsRoleTarget(role))
        {
            return false;
        }

        // An unseen role starts at 0, so it passes as soon as game time reaches damageLoopTime.
        if (!rolsTimes.ContainsKey(role))
        {
            rolsTimes.Add(role, 0);
        }

        float lastTime = rolsTimes[role];
        if (Time.time - lastTime >= damageLoopTime)
        {
            return true;
        }

        return false;

    }
}

/*
 * Plays the hit reaction for a PlayMaker state. It reads the DamageArgs that the attacker stored
 * in the FSM variable "damageArgs", then shakes the body, spawns a hit effect and flashes the
 * material, and finishes in the same frame. Shake and flash each run on UniRx timers guarded by
 * isShaking and isFlashIng, so a hit during an active shake or flash skips that part but still
 * spawns its effect. The timers are tied to the owner with AddTo, so they are disposed when it is
 * destroyed.
 */
using DG.Tweening;
using HutongGames.PlayMaker;
using PathologicalGames;
using Spine.Unity;
using System;
using UniRx;
using UnityEngine;
using Spine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
/// <summary>
/// 受击效果:震动,闪烁,特效
/// </summary>
[ActionCategory("MyAction")]
public class BeatenEffect : FsmStateAction
{

    [RequiredField]
    public FsmOwnerDefault gameObject;
    [Tooltip("受击特效")]
    public FsmGameObject hitEffect;
    [Tooltip("受击飘字")]
    [ObjectType(typeof(Transform))]
    public FsmGameObject hitText;
    [Tooltip("受击喊话")]
    [ObjectType(typeof(Transform))]
    public FsmGameObject bubble;
    [Tooltip("受击喊话概率")]
    [HasFloatSlider(0, 1)]
    public FsmFloat bubbleProp;
    [Tooltip("受击抖动时间")]
    public FsmFloat shakeTime;
    [Tooltip("受击抖动延迟保护时间")]
    public FsmFloat shakeDelay;
    [Tooltip("受击抖动力度")]
    public FsmVector2 strenth;
    /// <summary>
    /// These flags stay true from the start of a shake or flash until its trailing delay timer
    /// ends. They belong to the action instance, so they carry across several hits.
    /// </summary>
    private bool isFlashIng = false;
    private bool isShaking = false;
    private DOMaterialColor doMaterialColor;
    public bool avatarShake = true;
    public FsmFloat FlashTime = 0.2f;
    public FsmFloat FlashDelay = 0.1f;

    public override void OnEnter()
    {
        
        FsmObject dFo = Fsm.GetFsmObject("damageArgs");
        // Leaves with no shake, effect or flash when no DamageArgs was stored, the owner is
        // inactive or the battle UI is loading.
        if (dFo == null || !(dFo.Value is DamageArgs) || Owner == null || !Owner.activeSelf || GameUtils.BattleUi.isLoadingUi)
        {
            Finish();
            return;
        }
        DamageArgs damage = (DamageArgs)dFo.Value;
        GameObject ownerGo = Fsm.GetOwnerDefaultTarget(gameObject);
        //震动
        Avatar ava = ownerGo.GetComponent<Avatar>();
        // The "isBuffAttack" FSM bool is set by CheckBeaten for Buff-type hits outweighed by the
        // target, so such hits skip the shake.
        if (shakeTime != null && !isShaking&&!Fsm.GetFsmBool("isBuffAttack").Value)
        {
            isShaking = true;
            DOTween.useSafeMode = true;
            // With avatarShake on and an Avatar present, only the skeleton transform moves while
            // the root position stays put.
            Transform shakeTransform = avatarShake ? (ava != null ? ava.skel.transform : ownerGo.transform) : ownerGo.transform;
            shakeTransform.DOShakePosition(shakeTime.Value, strenth.Value, 10, 0f, false, true).OnComplete(delegate()
            {
                // isShaking is cleared shakeDelay seconds after the shake ends, so two shakes
                // start at least shakeTime plus shakeDelay apart.
                Observable.Timer(TimeSpan.FromSeconds((double)this.shakeDelay.Value)).Subscribe(delegate (long _)
                {
                    this.isShaking = false;
                }).AddTo(this.Owner);
            });
        }
        //创建特效
        debug.tryCatch(
        () =>
        {
            CreateHitEffect(Owner.transform.position, damage.damage, damage.point, damage.crit, damage.hitEffect == null ? this.hitEffect.Value : damage.hitEffect);
        }, null, null);
        //闪烁
        if (FlashTime.Value > 0 && !isFlashIng)
        {
            isFlashIng = true;
            if (doMaterialColor == null)
            {
                doMaterialColor = Owner.GetComponent<DOMaterialColor>();
            }
            if (doMaterialColor != null){
                doMaterialColor.enabled = true;
                doMaterialColor.Flash();
            // The material tween stays enabled for FlashTime seconds and is then disabled. Another
            // FlashDelay seconds must pass before the next flash, so the defaults give 0.2 + 0.1 =
            // 0.3 s per cycle.
            Observable.Timer(TimeSpan.FromSeconds((double)this.FlashTime.Value)).Subscribe(delegate (long l) {
                doMaterialColor.enabled = false;
                Observable.Timer(TimeSpan.FromSeconds((double)this.FlashDelay.Value)).Subscribe(delegate (long l1) {
                    this.isFlashIng = false;
                }).AddTo(this.Owner);
            }).AddTo(this.Owner);
            }
        }
        Finish();
    }

    private void CreateHitEffect(Vector3 pos, int damage, Vector3 atkPoint, bool crit, GameObject he)
    {
        // This is +1 when the attacker point is right of the owner and -1 otherwise; it is used
        // only to mirror the effect.
        float change = atkPoint.x > pos.x ? 1 : -1;
        SpawnPool spawnPool = PoolManager.Pools[GameUtils.GetPoolName(PoolType.Prefab)];
        if (he != null)
        {
            SkeletonAnimation sAnim = Owner.GetComponentInChildren<SkeletonAnimation>();
            if (sAnim != null)
            {
                Vector3 vec3_LocalScale = sAnim.transform.localScale;
                SkeletonData sd = sAnim.skeleton.Data;
                // Skeleton width and height are divided by 100 and scaled by the renderer's local
                // scale, and the effect is lifted by half the result. For example, Height 300 and
                // scale y 2 give 3 * 2 * 0.5 = 3 units up.
                Vector2 data_Size = new Vector2(sd.Width / 100, sd.Height / 100);
                Vector2 scaleData_Size = Vector2.Scale(vec3_LocalScale, data_Size);
                pos.y += scaleData_Size.y * 0.5f;
            }
            // Loading by prefab name is tried first, and a direct Instantiate of the prefab under
            // the scene is the fallback when that returns null.
            var hit = ObjLoadManager.LoadObj(he.name, pos, GameUtils.Scene.transform, "releaseobjs");
            if (hit == null)
            {
                hit = UnityEngine.Object.Instantiate(he, pos, Quaternion.identity, GameUtils.Scene.transform);
            }
            if (hit != null)
            {
                Transform t = hit.transform;
                ParticleSystem[] pss = t.GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < pss.Length; i++)
                {
                    // Simulate(0, true, true) resets each system and its children to time zero, so
                    // a reused effect replays from its start.
                    pss[i].Simulate(0, true, true);
                    pss[i].Play();
                    // Both rotations are applied to the effect root inside the loop, so an effect
                    // with no ParticleSystem is neither mirrored nor turned.
                    if (Mathf.Approximately(change, -1))
                    {
                        t.transform.setRotateY(180f);
                    }                     
                    t.transform.setRotateZ(90f);
                }
            }

        }


    }
}

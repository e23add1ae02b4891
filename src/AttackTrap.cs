/*
 * Deals skill damage to the player when the trap's 2D trigger touches them. Trigger enter, stay
 * and exit events all go to one handler. For a player-tagged object on the default layer that has
 * a "beaten" PlayMaker FSM, the handler reads the attack entry at skillDataIndex and may allow
 * only one hit per FSM. For BattleObject targets it also applies trap immunity, a hit interval and
 * damage calculation. It then passes the result to the FSM and fires its "beaten" event.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;

/// <summary>
/// 陷阱
/// </summary>
public class AttackTrap : MonoBehaviour
{
    public AttackSkill skill;

    /// <summary>
    /// 一個技魂或是一個技能會販三個子彈，做tag區分
    /// </summary>
    public int skillDataIndex;

    /// <summary>
    /// 是否在一段時間內只對玩家造成一次傷害
    /// </summary>
    public bool OneDamage = false;
    
    // 子弹碰撞
    private Collider2D m_Collider2D;
    
    // 子弹位置
    private Transform m_transform;
    
    /// <summary>
    /// Seconds passed to CheckInterval; a value of zero or less skips the interval check.
    /// </summary>
    private float interval = 1f;
    
    /// <summary>
    /// FSMs already hit while OneDamage is set; this class only ever adds entries.
    /// </summary>
    private List<PlayMakerFSM> _list = new List<PlayMakerFSM>();

    void Start()
    {
        this.OnTriggerEnter2DAsObservable().Subscribe(OnTrigger).AddTo(this.gameObject);
        // Stay fires on every physics step while overlapping, so the interval check is what limits
        // repeated hits.
        this.OnTriggerStay2DAsObservable().Subscribe(OnTrigger).AddTo(this.gameObject);
        this.OnTriggerExit2DAsObservable().Subscribe(OnTrigger).AddTo(this.gameObject);

        m_transform = transform;

        m_Collider2D = m_transform.GetComponent<Collider2D>();
    }

    /// <summary>
    /// 几何体碰撞
    /// </summary>
    /// <param name="collider2D"></param>
    private void OnTrigger(Collider2D collider2D)
    {
        if (collider2D.tag == TagMgr.Player && collider2D.gameObject.layer == LayersMgr.DefaultLayer)// 判断到玩家则造成伤害
        {
            PlayMakerFSM BeatenFsm = PlayMakerFSM.FindFsmOnGameObject(collider2D.gameObject, "beaten");
            if (BeatenFsm != null)
            {
                var tempRole = BeatenFsm.GetComponent<Role>();
                // skillDataIndex must be a valid index into skill.attacks.
                var attackArgs = skill.attacks[skillDataIndex];

                // 20180628技能傷害的判斷修改：需要一次傷害時的設定處理
                if (OneDamage)
                {
                    // Match is by reference, so a second contact from the same FSM returns before
                    // any damage.
                    PlayMakerFSM tmp = _list.Find( (PlayMakerFSM makerFsm) => BeatenFsm == makerFsm);
                    if (tmp == null)
                    {
                        _list.Add(BeatenFsm);
                    }
                    else
                    {
                        return;
                    }
                }
                
                // The FSM is recorded above even when this immunity check later skips the hit.
                var battleObject = collider2D.GetComponent<BattleObject>();
                if (battleObject != null && battleObject.trapImmune) return; // 陷阱免疫
                var damage = attackArgs.damage;
                bool isCriticalHit = false, isSpecialCase=false;
                // 玩家為BattleObject 怪物與魔王不為
                if (battleObject != null)
                {
                    //檢查傷害間隔
                    if (interval > 0 && !battleObject.CheckInterval(skill, interval)) return;
                    // Adjusts damage and the crit and special flags by ref, using the trap
                    // collider's centre x.
                    BattleAttack.GetDamages(ref damage, ref isCriticalHit, battleObject, null, skill, attackArgs,ref isSpecialCase, m_Collider2D.bounds.center.x);
                    if (damage <= 0) return;
                }

                // Non-BattleObject targets get the raw attack damage unchanged.
                if (damage > 0)
                {
                    DamageArgs damageArgs = new DamageArgs(
                        damage,
                        attackArgs.force,
                        m_transform.position,
                        GameUtils.BoundsPos(collider2D.bounds, m_transform),
                        FaceDirection.RIGHT,
                        BeatenAnimation.Ordinary,
                        BeatenType.Skill,
                        skill.hitEffect,
                        isCriticalHit,
                        isSpecialCase);
                    // Variables are set before SendEvent so the FSM reads this hit's data.
                    BeatenFsm.Fsm.GetFsmObject("damageArgs").Value = damageArgs;
                    BeatenFsm.Fsm.GetFsmObject("attackObject").Value = null;
                    BeatenFsm.SendEvent("beaten");
                }
            }
        }
    }
}

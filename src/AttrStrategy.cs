/*
 * Defines the shared combat contract that role-specific attribute strategies implement: damage
 * formulas, hit and crit rolls, and HP, MP and shield changes. Each strategy is bound to a Role.
 * Through that Role it reaches the battle object, buffs and invincibility flag, and it offers
 * typed views of itself for callers that need subclass data.
 */
using UnityEngine;

public abstract class AttrStrategy
{
    private PlayerAttrStrategy ps;
    /// <summary>
    /// The as-cast yields null for any subclass other than PlayerAttrStrategy, so for those the
    /// cache stays null and the cast is repeated on every access.
    /// </summary>
    public PlayerAttrStrategy PlayeStrategy
    {
        get
        {
            if (ps == null)
                ps = this as PlayerAttrStrategy;
            return ps;
        }
    }
    private MonsterAttrStrategy ms;
    /// <summary>
    /// Same caching pattern as PlayeStrategy; this is null unless the instance is a
    /// MonsterAttrStrategy.
    /// </summary>
    public MonsterAttrStrategy MStrategy
    {
        get
        {
            if (ms == null)
                ms = this as MonsterAttrStrategy;
            return ms;
        }
    }
    Role m_role;
    public Role role
    {
        get { return m_role; }
        set { m_role = value; }
    }
    public BattleObject battleObject { get { return role.battleObj; } }
    public BattleBuff battleBuff { get { return role.m_Buff; } }
    public RoleAttrBuilder m_AttrBuilder;
    public bool isInvicible
    {
        get { return role.isInvicible; }
    }
    public abstract float GetCurAttr(AttrType ptype);
    public abstract Attr GetCurAttr();

    public abstract bool BeInjured(float damage);

    public abstract bool Protect(ref float damage, ref float protect); //护盾计算 ref damage
    public abstract void AddShield(float bV, int AttrId, float N);

    public abstract void ShieldOver(int AttrId, float N); //去除 护盾
    public abstract bool HpChange(float value); //生命值变化
    public abstract bool MpChange(float value); //获得法术值
    public abstract bool IsMpChange(float value); //判断怪物被命中时会不会获得法术值
    public abstract bool IsDie();
    public abstract bool isCthr(float assign = 1);  //判断是否暴击
    public abstract bool isHitRate(bool isSkill, AttrStrategy enemAtt); //是否命中
    public abstract float NormalAttack(AttrStrategy enemAtts, float phase); //普通攻击伤害
    public abstract float CriticalStrikes(AttrStrategy enemAtt, float phase); //暴击伤害
    public abstract float TrueRatioHarm(AttrStrategy enemAtt, float Ratio); //真伤
    public abstract void AddAttr(int id, float v, bool isRatio);
}

/*
 * Computes monster combat numbers from the current attributes of a MonsterAttrBuilder. Damage
 * follows the minion formula but is scaled by the monster's own skill attack. Against a player
 * target, the defense divisor also grows with the player's level. HpChange is the one hook with
 * effects: it applies HP deltas unless the role is invincible and fires a death event on zero HP,
 * and BeInjured routes damage through it.
 */
using UnityEngine;

public class MonsterAttrStrategy : AttrStrategy
{
    public MonsterAttrBuilder m_MonsterAttrBuilder;
    MonsterAttr m_Attr;
    public MonsterAttrStrategy(MonsterAttrBuilder pa)
    {
        m_MonsterAttrBuilder = pa;
        // The builder is kept both in the typed field, which HpChange uses for the death event,
        // and in the shared base field.
        m_AttrBuilder = pa;
        // The as-cast leaves m_Attr null if the builder's role attribute is not a MonsterAttr, and
        // GetCurAttr would then throw NullReferenceException.
        m_Attr = m_MonsterAttrBuilder.m_RoleAttr as MonsterAttr;
    }

    public override float GetCurAttr(AttrType ptype)
    {
        return ((float)GetCurAttr().Get(ptype));
    }

    public override Attr GetCurAttr()
    {
        return m_Attr.m_CurAttr;
    }

    public override float NormalAttack(AttrStrategy enemAtts, float phase)
    {
        AttrStrategy enem = enemAtts;
        float skillAtk = (float)m_Attr.m_SkillAtk;

        Attr enemAtt = enem.GetCurAttr();
        Attr att = GetCurAttr();
        float res = 0, res2 = 0, res3 = 0;
        float lev = 1;
        // Only a player target changes lev; for any other target it stays 1, which gives the same
        // Def+25 divisor as minions.
        if (enemAtts.PlayeStrategy != null)
            lev = enemAtts.PlayeStrategy.Attr.m_Level;
        // Example: Atk 100, skillAtk 1.2, and a level-2 player with Def 50, phase 1: 100 × 1.2 ×
        // (1 − 50/100) = 60.
        res = (float)att.Atk * skillAtk * (1 - (float)enemAtt.Def / ((float)enemAtt.Def + 25 * lev)) * phase;

        res2 = (float)enemAtt.Def / 4.5f;
        if (res - res2 <= 0)
        {
            res = 1;
        }

        res3 = Mathf.Clamp(((float)att.FirAtk - (float)enemAtt.FirDef), 0, 9999) +
            Mathf.Clamp(((float)att.IceAtk - (float)enemAtt.IceDef), 0, 9999) +
            Mathf.Clamp(((float)att.PoiAtk - (float)enemAtt.PoiDef), 0, 9999) +
            Mathf.Clamp(((float)att.EleAtk - (float)enemAtt.EleDef), 0, 9999) +
            Mathf.Clamp(((float)att.LigAtk - (float)enemAtt.LigDef), 0, 9999) +
            Mathf.Clamp(((float)att.DarAtk - (float)enemAtt.DarDef), 0, 9999);

        res += res3;

        return res;
    }

    public override float CriticalStrikes(AttrStrategy enemAtts, float phase)
    {
        AttrStrategy enem = enemAtts;
        float skillAtk = (float)m_Attr.m_SkillAtk;
        Attr enemAtt = enem.GetCurAttr();
        Attr att = GetCurAttr();
        float res = 0, res2 = 0, res3 = 0;
        float lev = 1;
        if (enemAtts.PlayeStrategy != null)
            lev = enemAtts.PlayeStrategy.Attr.m_Level;
        // Crit variant of the level-scaled formula, multiplied by Cthd; the floor and the
        // elemental sum match NormalAttack.
        res = (float)att.Atk * skillAtk * (float)att.Cthd *
            (1 - (float)enemAtt.Def / ((float)enemAtt.Def + 25 * lev)) * phase;

        res2 = (float)enemAtt.Def / 4.5f;
        if (res - res2 <= 0)
        {
            res = 1;
        }

        res3 = Mathf.Clamp(((float)att.FirAtk - (float)enemAtt.FirDef), 0, 9999) +
            Mathf.Clamp(((float)att.IceAtk - (float)enemAtt.IceDef), 0, 9999) +
            Mathf.Clamp(((float)att.PoiAtk - (float)enemAtt.PoiDef), 0, 9999) +
            Mathf.Clamp(((float)att.EleAtk - (float)enemAtt.EleDef), 0, 9999) +
            Mathf.Clamp(((float)att.LigAtk - (float)enemAtt.LigDef), 0, 9999) +
            Mathf.Clamp(((float)att.DarAtk - (float)enemAtt.DarDef), 0, 9999);

        res += res3;

        return res;
    }

    public override float TrueRatioHarm(AttrStrategy enemAtt, float Ratio)
    {
        // This reads the target's MaxHp, not the attacker's, and ignores defense: MaxHp 1000 with
        // Ratio 0.1 deals 100.
        Attr att = enemAtt.GetCurAttr();
        float damage = 0;
        damage = (float)att.MaxHp * Ratio;
        return damage;
    }

    public override bool BeInjured(float damage)
    {
        // The damage is forced negative, so a negative argument still hurts. The death result is
        // read back from Hp rather than taken from HpChange's return value.
        HpChange(-Mathf.Abs(damage));
        Attr myAtt = GetCurAttr();
        if (myAtt.Hp == 0)
        {
            return true;
        }

        return false;
    }

    public override bool isHitRate(bool isSkill, AttrStrategy enemAtt)
    {
        Attr eatt = enemAtt.GetCurAttr();
        Attr att = GetCurAttr();
        float r = 0;

        if (isSkill)
        {
            r = (float)att.Acc + 0.3f;
        }
        else
        {
            r = (float)att.Acc - (float)eatt.Dod;
        }

        return GameUtils.InRand(r);
    }

    public override bool isCthr(float assign = 1)
    {
        return GameUtils.InRand((float)GetCurAttr().Cthr * assign);
    }

    public override bool IsDie()
    {
        return GetCurAttr().Hp == 0;
    }

    public override bool HpChange(float value)
    {
        // Invincibility blocks the change and returns false even if HP is already zero.
        if (isInvicible)
            return false;
        float add = value;
        Attr att = GetCurAttr();
        // An already-dead monster returns true without modifying HP, so the death event is not
        // sent again.
        if (att.Hp == 0)
        {
            return true;
        }
        att.Hp += value;
        bool flag = false;
        // Only an exact zero after the addition sends the Deadly/beaten FSM event to the game
        // manager's object.
        if (att.Hp == 0)
        {
            flag = true;
            GameUtils.SendObjFsmEvent(m_MonsterAttrBuilder.m_gameManager.gameObject, "Deadly", "beaten");
        }
        return flag;
    }

    public override bool MpChange(float value)
    {
        return true;
    }

    public override bool IsMpChange(float value)
    {
        return true;
    }

    public override void AddAttr(int id, float v, bool isRatio)
    {
    }

    public override bool Protect(ref float damage, ref float p)
    {
        return false;
    }

    public override void AddShield(float bV, int AttrId, float N)
    {
    }

    public override void ShieldOver(int AttrId, float N)
    {
    }
}

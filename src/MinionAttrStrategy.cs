/*
 * Computes minion combat numbers from the current attributes held by a MinionAttrBuilder. Normal
 * and critical hits share one formula, with a fixed defense constant of 25, a skill multiplier of
 * 1 and added elemental damage. Hit and crit checks roll through GameUtils.InRand. HP, MP, shield
 * and attribute hooks change nothing, and HpChange only reports whether HP is already zero.
 */
using UnityEngine;

public class MinionAttrStrategy : AttrStrategy
{
    MinionAttrBuilder Builder;
    MinionAttr m_Attr;
    public MinionAttrStrategy(MinionAttrBuilder minionAttrBuilder)
    {
        Builder = minionAttrBuilder;
        // This is a direct cast, so the constructor throws InvalidCastException if the builder's
        // role attribute is not a MinionAttr.
        m_Attr = (MinionAttr)Builder.m_RoleAttr;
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
        float skillAtk = 1;
        Attr enemAtt = enem.GetCurAttr();
        Attr att = GetCurAttr();

        float res = 0, res2 = 0, res3 = 0;
        // Defense scales attack by 1 − Def/(Def+25): Atk 100, Def 25 and phase 1 give 100 × 0.5 =
        // 50.
        res = (float)att.Atk * skillAtk * (1 - (float)enemAtt.Def / ((float)enemAtt.Def + 25)) * phase;

        // res2 is only compared, never subtracted: if the reduced damage does not exceed Def/4.5,
        // the physical part is replaced by 1. With Def 25 the threshold is about 5.56, so 50
        // stands.
        res2 = (float)enemAtt.Def / 4.5f;
        if (res - res2 <= 0)
        {
            res = 1;
        }

        // Each of the six elements adds attack minus the target's matching defense, clamped to
        // 0..9999, so a high resistance zeroes only its own element: FirAtk 30 against FirDef 10
        // adds 20, and IceAtk 5 against IceDef 20 adds 0.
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
        float skillAtk = 1;
        Attr enemAtt = enem.GetCurAttr();
        Attr att = GetCurAttr();
        float res = 0, res2 = 0, res3 = 0;
        // Same as NormalAttack, except the physical part is also multiplied by the attacker's Cthd
        // before the floor check.
        res = (float)att.Atk * skillAtk * (float)att.Cthd *
            (1 - (float)enemAtt.Def / ((float)enemAtt.Def + 25)) * phase;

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

    public override bool BeInjured(float damage)
    {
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
            // Skill hits ignore the target's dodge and get a flat 0.3 added to accuracy.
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
        // assign scales the crit rate, e.g. Cthr 0.2 with assign 1.5 rolls against 0.3.
        return GameUtils.InRand((float)GetCurAttr().Cthr * assign);
    }

    public override bool IsDie()
    {
        return GetCurAttr().Hp == 0;
    }

    public override bool HpChange(float value)
    {
        float add = value;
        Attr att = GetCurAttr();
        bool flag = false;
        if (att.Hp == 0)
        {
            flag = true;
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

    public override float TrueRatioHarm(AttrStrategy enemAtt, float Ratio)
    {
        return 0;
    }
}

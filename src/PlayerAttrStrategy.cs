/*
 * Works out a player's combat numbers: damage from several formulas, hit and critical rolls,
 * shield absorption, HP and MP changes, and timed MP regeneration. Every calculation reads the
 * attribute set returned by GetCurAttr, which is m_BattleAttr while GameUtils.InBattle is true and
 * m_CurAttr otherwise, so reads and writes always go to whichever set is active at that moment.
 * Enemy values come from the other side's AttrStrategy.GetCurAttr. Building and recounting stats
 * is handed to a PlayerAttrFactory, so SetFactory must run before InitFactory, CountAll, InLevel,
 * OutLevel or any other method that forwards to it. Level and room transitions restart the MP
 * regeneration chain.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using CSV;
using UnityEngine;

/// <summary>
/// Player form of AttrStrategy; the damage, roll and HP/MP methods all act on the player's
/// PlayerAttr and the weapon attributes taken from the builder.
/// </summary>
public class PlayerAttrStrategy : AttrStrategy
{
    public PlayerAttrBuilder m_Builder;
    private PlayerAttr       m_PlayerAttr = null;
    private WeaponAttr       m_WpnAttr    = null;

    /// <summary>
    /// Delay passed to Timer.Instance.Add for each HP regeneration tick.
    /// </summary>
    private float rHpTime = 0.2f;
    /// <summary>
    /// Delay passed to Timer.Instance.Add for each MP regeneration tick.
    /// </summary>
    private float rMpTime = 0.2f;

    /// <summary>
    /// Null until SetFactory runs; every forwarding method dereferences it with no check.
    /// </summary>
    private PlayerAttrFactory m_Factory = null;

    public PlayerAttrStrategy(PlayerAttrBuilder Builder)
    {
        m_Builder     = Builder;
        // Also fills the base class's m_AttrBuilder, so base-class code sees the same builder.
        m_AttrBuilder = Builder;
        // The as cast leaves m_PlayerAttr null if the builder's role attribute is not a
        // PlayerAttr, and GetCurAttr would then throw.
        m_PlayerAttr  = m_Builder.m_RoleAttr as PlayerAttr;
        m_WpnAttr     = m_Builder.m_WeaponAttr;
    }

    public PlayerAttr Attr
    {
        get { return m_PlayerAttr; }
    }

    public void Init()
    {
        // Starts the self-rescheduling MP regeneration chain.
        StartRecoverMp();
    }

    public void SetFactory(PlayerAttrFactory _Factory)
    {
        m_Factory = _Factory;
    }

    public void InitFactory()
    {
        m_Factory.Init();
    }

    public void WeaponResetTalent()
    {
        m_Factory.WeaponResetTalent();
    }

    public void CountAll()
    {
        m_Factory.CountLevelAll();
    }

    public void InLevel()
    {
        // Recounts level attributes before MP regen restarts, so regeneration reads the updated
        // values.
        m_Factory.CountLevelAll();
        StartRecoverMp();
    }

    public void OutLevel()
    {
        m_Factory.CountLevelAll();
        // Resets the per-level battle attributes once the level recount has been done.
        m_Factory.ResetLevelBattleAttr();
        StartRecoverMp();
    }
    public void RestLayer()
    {
        m_Factory.ResetTowerAttr();
    }
    public void InRoom()
    {
        StartRecoverMp();
    }

    public override float GetCurAttr(AttrType ptype)
    {
        // Looks the type up in whichever set GetCurAttr picks, so the same type can return
        // different values in and out of battle.
        return GetCurAttr().Get(ptype);
    }

    /// <summary>
    /// Chooses the active set on every call and never caches it, so a change to GameUtils.InBattle
    /// applies to the next read.
    /// </summary>
    public override Attr GetCurAttr()
    {
        Attr result = m_PlayerAttr.m_CurAttr;
        if (GameUtils.InBattle)
        {
            result = m_PlayerAttr.m_BattleAttr;
        }
        return result;
    }

    public float GetTypeAttrValue(string type)
    {
        return m_Factory.GetTypeAttrValue(type);
    }

    public override float NormalAttack(AttrStrategy enemAtt, float phase)
    {
        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();

        float damage = 0;
        // Defence both scales Atk by 1 - Def/(Def+25) and takes off a flat Def/4.5, and phase
        // scales the whole result. Example: Atk 100, Def 25, phase 1 gives 100*0.5 - 5.56 = 44.44.
        damage = (curatt.Atk * (1 - enemyatt.Def / (enemyatt.Def + 25)) - (enemyatt.Def / 4.5f)) * phase;
        // Physical immunity is a fraction; with PysImmune 0.2 the 44.44 above drops to 35.56.
        damage *= (1 - enemyatt.PysImmune);
        // Keeps the result between 0 and 999999, so heavy defence cannot turn damage into healing.
        damage = Mathf.Clamp(damage, 0, 999999);
        

        // Log text is only built inside the closure passed to debug.logs together with isdebug.
        debug.logs(isdebug, () =>
        {
            debug.log(isdebug, "普通攻击1号公式v=((c.Atk*(1-e.Def/(e.Def+25)))-(e.Def/4.5f))*phase;");
            debug.log(isdebug, "普通攻击1号公式" + damage + "=((" + curatt.Atk + "*(1-" + enemyatt.Def + "/(" + enemyatt.Def + "+25)))-(" + enemyatt.Def + "/4.5f))*" + phase + "");
        });
        return damage;
    }

    public override float CriticalStrikes(AttrStrategy enemAtt, float phase)
    {
        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();

        float damage = 0;
        // Same as NormalAttack except that Atk is first multiplied by the critical multiplier
        // Cthd.
        damage = (curatt.Atk * curatt.Cthd * (1 - enemyatt.Def / (enemyatt.Def + 25)) - (enemyatt.Def / 4.5f)) * phase;
        damage *= (1 - enemyatt.PysImmune);
        damage = Mathf.Clamp(damage, 0, 999999);
        debug.logs(isdebug, () =>
        {
            debug.log(isdebug, "暴击伤害2号公式v=((c.Atk*c.Cthd*(1-e.Def/(e.Def+25)))-(e.Def/4.5f))*phase;");
            debug.log(isdebug, "暴击伤害2号公式" + damage + "=((" + curatt.Atk + "*" + curatt.Cthd + "*(1-" + enemyatt.Def + "/(" + enemyatt.Def + "+25)))-(" + enemyatt.Def + "/4.5f))*" + phase + "");
        });
        return damage;
    }

    public override float TrueRatioHarm(AttrStrategy enemAtt, float Ratio)
    {
        Attr enemyatt = enemAtt.GetCurAttr();
        float damage = 0;
        // Ignores defence and immunity: the damage is a fraction of the enemy's MaxHp, for example
        // Ratio 0.1 on MaxHp 500 gives 50.
        damage = enemyatt.MaxHp * Ratio;
        return damage;
    }

    public float SkillNormalAttack(AttrStrategy enemAtt, float phase, AttackSkill As)
    {
        PerkManager perkmanager = GameUtils.GetModule<PerkManager>();
        // Looks the skill up by id to get its level and damage-rate table.
        Perk.SkillInfo sk = perkmanager.GetSkillInfo(As.id);

        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();
        float damage = 0;
        // Adds to the physical part six elemental terms, each ElementAtk*ElemAdd minus the
        // matching enemy resistance, clamped to 0..9999 so a resistance can lower only its own
        // element. damageRate is indexed by Level-1, so skill levels start at 1.
        damage = (curatt.Atk * (1 - enemyatt.Def / (enemyatt.Def + 25)) - (enemyatt.Def / 4.5f) + MathTool.toClamp(curatt.FirAtk * curatt.ElemAdd - enemyatt.FirDef, 0, 9999) + MathTool.toClamp(curatt.IceAtk * curatt.ElemAdd - enemyatt.IceDef, 0, 9999) + MathTool.toClamp(curatt.PoiAtk * curatt.ElemAdd - enemyatt.PoiDef, 0, 9999) + MathTool.toClamp(curatt.EleAtk * curatt.ElemAdd - enemyatt.EleDef, 0, 9999) + MathTool.toClamp(curatt.LigAtk * curatt.ElemAdd - enemyatt.LigDef, 0, 9999) + MathTool.toClamp(curatt.DarAtk * curatt.ElemAdd - enemyatt.DarDef, 0, 9999)) * phase * sk.m_data.damageRate[sk.Level - 1];
        damage *= (1 - enemyatt.PysImmune);
        damage = Mathf.Clamp(damage, 0, 999999);
        debug.logs(isdebug, () =>
        {
            debug.log("技能普通伤害3号公式v=((c.Atk*(1-e.Def/(e.Def+25)))-(e.Def/4.5f)+(c.FirAtk*c.ElemAdd-e.FirDef)+(c.IceAtk*c.ElemAdd-e.IceDef)+(c.PoiAtk*c.ElemAdd-e.PoiDef)+(c.EleAtk*c.ElemAdd-e.EleDef)+(c.LigAtk*c.ElemAdd-e.LigDef)+(c.DarAtk*c.ElemAdd-e.DarDef))*phase*sk.m_data.damageRate[sk.Level-1];");
            debug.log("技能普通伤害3号公式" + damage + "=((" + curatt.Atk + "*(1-" + enemyatt.Def + "/(" + enemyatt.Def + "+25)))-(" + enemyatt.Def + "/4.5f)+(" + curatt.FirAtk + "*" + curatt.ElemAdd + "-" + enemyatt.FirDef + ")+(" + curatt.IceAtk + "*" + curatt.ElemAdd + "-" + enemyatt.IceDef + ")+(" + curatt.PoiAtk + "*" + curatt.ElemAdd + "-" + enemyatt.PoiDef + ")+(" + curatt.EleAtk + "*" + curatt.ElemAdd + "-" + enemyatt.EleDef + ")+(" + curatt.LigAtk + "*" + curatt.ElemAdd + "-" + enemyatt.LigDef + ")+(" + curatt.DarAtk + "*" + curatt.ElemAdd + "-" + enemyatt.DarDef + "))*" + phase + "*" + sk.m_data.damageRate[sk.Level - 1] + "");
        });
        return damage;
    }

    public float SkillCriticalStrikes(AttrStrategy enemAtt, float phase, AttackSkill As)
    {
        PerkManager perkmanager = GameUtils.GetModule<PerkManager>();
        Perk.SkillInfo sk = perkmanager.GetSkillInfo(As.id);
        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();
        float damage = 0;
        // Critical form of SkillNormalAttack: only the Atk term is multiplied by Cthd, and the
        // elemental terms are not.
        damage = (curatt.Atk * curatt.Cthd * (1 - enemyatt.Def / (enemyatt.Def + 25)) - (enemyatt.Def / 4.5f) + Mathf.Clamp(curatt.FirAtk * curatt.ElemAdd - enemyatt.FirDef, 0, 9999) + Mathf.Clamp(curatt.IceAtk * curatt.ElemAdd - enemyatt.IceDef, 0, 9999) + Mathf.Clamp(curatt.PoiAtk * curatt.ElemAdd - enemyatt.PoiDef, 0, 9999) + Mathf.Clamp(curatt.EleAtk * curatt.ElemAdd - enemyatt.EleDef, 0, 9999) + Mathf.Clamp(curatt.LigAtk * curatt.ElemAdd - enemyatt.LigDef, 0, 9999) + Mathf.Clamp(curatt.DarAtk * curatt.ElemAdd - enemyatt.DarDef, 0, 9999)) * phase * sk.m_data.damageRate[sk.Level - 1];
        damage *= (1 - enemyatt.PysImmune);
        damage = Mathf.Clamp(damage, 0, 999999);
        debug.logs(isdebug, () =>
        {
            debug.log("技能暴击伤害4号公式v=((c.Atk*c.Cthd*(1-e.Def/(e.Def+25)))-(e.Def/4.5f)+(c.FirAtk*c.ElemAdd-e.FirDef)+(c.IceAtk*c.ElemAdd-e.IceDef)+(c.PoiAtk*c.ElemAdd-e.PoiDef)+(c.EleAtk*c.ElemAdd-e.EleDef)+(c.LigAtk*c.ElemAdd-e.LigDef)+(c.DarAtk*c.ElemAdd-e.DarDef))*phase*sk.m_data.damageRate[sk.Level-1];");
            debug.log("技能暴击伤害4号公式" + damage + "=((" + curatt.Atk + "*" + curatt.Cthd + "*(1-" + enemyatt.Def + "/(" + enemyatt.Def + "+25)))-(" + enemyatt.Def + "/4.5f)+(" + curatt.FirAtk + "*" + curatt.ElemAdd + "-" + enemyatt.FirDef + ")+(" + curatt.IceAtk + "*" + curatt.ElemAdd + "-" + enemyatt.IceDef + ")+(" + curatt.PoiAtk + "*" + curatt.ElemAdd + "-" + enemyatt.PoiDef + ")+(" + curatt.EleAtk + "*" + curatt.ElemAdd + "-" + enemyatt.EleDef + ")+(" + curatt.LigAtk + "*" + curatt.ElemAdd + "-" + enemyatt.LigDef + ")+(" + curatt.DarAtk + "*" + curatt.ElemAdd + "-" + enemyatt.DarDef + "))*" + phase + "*" + sk.m_data.damageRate[sk.Level - 1] + "");
        });
        return damage;
    }

    public float PhysicsAttack(AttrStrategy enemAtt, float phase)
    {
        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();

        float damage = 0;
        // Unlike NormalAttack, phase scales only the Atk term and not the flat Def/4.5. Example:
        // Atk 100, phase 2, Def 25 gives 100-5.56 = 94.44, while NormalAttack gives 88.89.
        damage = curatt.Atk * phase * (1 - enemyatt.Def / (enemyatt.Def + 25)) - (enemyatt.Def / 4.5f);
        damage *= (1 - enemyatt.PysImmune);
        damage = Mathf.Clamp(damage, 0, 999999);
        debug.logs(isdebug, () =>
        {
            debug.log("普通攻击9号公式v=(c.Atk*phase*(1-e.Def/(e.Def+25)))-(e.Def/4.5f);");
            debug.log("普通攻击9号公式" + damage + "=(" + curatt.Atk + "*" + phase + "*(1-" + enemyatt.Def + "/(" + enemyatt.Def + "+25)))-(" + enemyatt.Def + "/4.5f)");
        });
        return damage;
    }

    public float PhysicsCriticalStrikes(AttrStrategy enemAtt, float phase)
    {
        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();

        float damage = 0;
        // Physical critical: Atk is multiplied by both phase and Cthd before defence, and the flat
        // Def/4.5 is not scaled.
        damage = curatt.Atk * phase * curatt.Cthd * (1 - enemyatt.Def / (enemyatt.Def + 25)) - (enemyatt.Def / 4.5f);
        damage *= (1 - enemyatt.PysImmune);
        damage = Mathf.Clamp(damage, 0, 999999);
        debug.logs(isdebug, () =>
        {
            debug.log("暴击伤害10号公式v=(c.Atk*phase*c.Cthd*(1-e.Def/(e.Def+25)))-(e.Def/4.5f);");
            debug.log("暴击伤害10号公式" + damage + "=(" + curatt.Atk + "*" + curatt.Cthd + "*" + phase + "*(1-" + enemyatt.Def + "/(" + enemyatt.Def + "+25)))-(" + enemyatt.Def + "/4.5f)");
        });
        return damage;
    }

    /// <summary>
    /// 元素技能伤害：(自身A1属性+A2属性)*N-敌人A3属性
    /// </summary>
    /// <param name="AttrId">属性id</param>
    /// <param name="N">倍率</param>
    public float ElementSkillAttack(AttrStrategy enemAtt, int CoverAttrID, List<List<float>> AttrId, float N, out EmitManager.EmitType emitType)
    {
        // Each AttrId row holds a one-based attribute id and a flat bonus; the row factors are
        // multiplied into v, which starts at 1, so an empty list leaves only N.
        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();
        float v = 1;
        // Makes the one-based cover id zero-based before the branch below and the enum conversion
        // use it.
        CoverAttrID -= 1;
        for (int i = 0; i < AttrId.Count; i++)
        {
            // Changes the row's one-based id to a zero-based index into the player's attribute
            // set.
            int id = MathTool.toInt(AttrId[i][0]) - 1;
            float curvalue = curatt[id];
            float attr = AttrId[i][1];
            // Example: rows [[1,10],[3,0.5]] give v = (cur[0]+10)*(cur[2]+0.5), before N and
            // immunity are applied.
            v *= (curvalue + attr);
        }
        v *= N;
        // Immune scales element damage here, while the physical formulas use PysImmune.
        v *= (1 - enemyatt.Immune);
        // A passed cover id of 7 (6 once zero-based) takes off enemy slot 7 and gives
        // EmitType.MonsterBlow. Any other id takes off slot CoverAttrID+6: a passed id of 3
        // becomes 2, takes off slot 8 and gives the emit type converted from 2.
        if (CoverAttrID == 6)
        {
            v -= enemyatt[7];
            emitType = EmitManager.EmitType.MonsterBlow;
        }
        else
        {
            v -= enemyatt[CoverAttrID + 6];
            emitType = MathTool.toEnum<EmitManager.EmitType>(CoverAttrID);
        }
        // Element damage has a floor of 1, while physical formulas can reach 0.
        v = Mathf.Clamp(v, 1, 999999);
        // Runs the same steps again only to build the log string, so a change to the formula above
        // also needs making here to keep the logs correct.
        debug.logs(isdebug, () =>
        {
            string str = "=1";
            float ss = 1;
            for (int i = 0; i < AttrId.Count; i++)
            {
                int id = MathTool.toInt(AttrId[i][0]) - 1;
                float curvalue = curatt[id];
                float attr = AttrId[i][1];
                ss *= (curvalue + attr);
                string beforeStr = str;
                str = beforeStr + "*(" + curvalue + " + " + attr + ")";
            }
            ss *= N;
            str += "*" + N;
            if (CoverAttrID == 6)
            {
                ss -= enemyatt[7];
                str += "-" + enemyatt[7];
            }
            else
            {
                ss -= enemyatt[CoverAttrID + 6];
                str += "-" + enemyatt[CoverAttrID + 6];
            }
            ss = Mathf.Clamp(v, 1, 999999);
            str = ss + str;
            debug.log(new object[] { "元素技能普通伤害 ", str });
        });
        return v;
    }
    public float ElementSkillCriticalStrikes(AttrStrategy enemAtt, int CoverAttrID, List<List<float>> AttrId, float N, out EmitManager.EmitType emitType)
    {
        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();
        float v = 1;
        CoverAttrID -= 1;
        for (int i = 0; i < AttrId.Count; i++)
        {
            int id = MathTool.toInt(AttrId[i][0]) - 1;
            float curvalue = curatt[id];
            float attr = AttrId[i][1];
            v *= (curvalue + attr);
        }
        v *= N;
        v *= (1 - enemyatt.Immune);
        if (CoverAttrID == 6)
        {
            v -= enemyatt[7];
            emitType = EmitManager.EmitType.MonsterBlow;
        }
        else
        {
            v -= enemyatt[CoverAttrID + 6];
            emitType = MathTool.toEnum<EmitManager.EmitType>(CoverAttrID);
        }
        // Cthd is applied after the resistance has been taken off, so the critical multiplier also
        // scales that subtraction.
        v *= curatt.Cthd;
        v = Mathf.Clamp(v, 1, 999999);
        debug.logs(isdebug, () =>
        {
            string str = "=1";
            float ss = 1;
            for (int i = 0; i < AttrId.Count; i++)
            {
                int id = MathTool.toInt(AttrId[i][0]) - 1;
                float curvalue = curatt[id];
                float attr = AttrId[i][1];
                ss *= (curvalue + attr);
                string beforeStr = str;
                str = beforeStr + "*(" + curvalue + " + " + attr + ")";
            }
            ss *= N;
            str += "*" + N;
            if (CoverAttrID == 6)
            {
                ss -= enemyatt[7];
                str += "-" + enemyatt[7];
            }
            else
            {
                ss -= enemyatt[CoverAttrID + 6];
                str += "-" + enemyatt[CoverAttrID + 6];
            }
            ss = Mathf.Clamp(v, 1, 999999);
            str = ss + str + "*" + curatt.Cthd;
            debug.log(new object[] { "元素暴击伤害 ", str });
        });
        return v;
    }

    public float SkinNormalAttackEle(AttrStrategy enemAtt, SkinInfo.line info)
    {
        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();
        float v = 1;
        // Eff13_Arg is split on '^' into the cover id, a float matrix of attribute rows and the
        // multiplier N; it needs at least three parts or the str indexing throws.
        string[] str = StringTool.toSplit(info.Eff13_Arg, '^');
        int CoverAttrID = StringTool.toInt(str[0]);
        // The matrix rows feed the same product loop as ElementSkillAttack, reading [0] as the
        // one-based id and [1] as the bonus.
        List<List<float>> AttrId = StringTool.toFloatMatrixList(str[1], '/', '|');
        float N = StringTool.toFloat(str[2]);
        // From here on the steps match ElementSkillAttack, but no emit type is returned and
        // nothing is logged.
        CoverAttrID -= 1;
        for (int i = 0; i < AttrId.Count; i++)
        {
            int id = MathTool.toInt(AttrId[i][0]) - 1;
            float curvalue = curatt[id];
            float attr = AttrId[i][1];
            v *= (curvalue + attr);
        }
        v *= N;
        v *= (1 - enemyatt.Immune);
        if (CoverAttrID == 6)
        {
            v -= enemyatt[7];
        }
        else
        {
            v -= enemyatt[CoverAttrID + 6];
        }
        v = Mathf.Clamp(v, 1, 999999);
        return v;
    }
    public float SkinSkillCriticalStrikes(AttrStrategy enemAtt, SkinInfo.line info)
    {
        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();
        float v = 1;
        // Reads Eff14_Arg and adds a Cthd multiplication after the resistance, as
        // ElementSkillCriticalStrikes does.
        string[] str = StringTool.toSplit(info.Eff14_Arg, '^');
        int CoverAttrID = StringTool.toInt(str[0]);
        List<List<float>> AttrId = StringTool.toFloatMatrixList(str[1], '/', '|');
        float N = StringTool.toFloat(str[2]);
        CoverAttrID -= 1;
        for (int i = 0; i < AttrId.Count; i++)
        {
            int id = MathTool.toInt(AttrId[i][0]) - 1;
            float curvalue = curatt[id];
            float attr = AttrId[i][1];
            v *= (curvalue + attr);
        }
        v *= N;
        v *= (1 - enemyatt.Immune);
        if (CoverAttrID == 6)
        {
            v -= enemyatt[7];
        }
        else
        {
            v -= enemyatt[CoverAttrID + 6];
        }
        v *= curatt.Cthd;
        v = Mathf.Clamp(v, 1, 999999);
        return v;
    }
    public float SkinSkillElement(AttrStrategy enemAtt, SkinInfo.line info)
    {
        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();
        float v = 1;
        // Same steps as SkinNormalAttackEle, reading Eff15_Arg.
        string[] str = StringTool.toSplit(info.Eff15_Arg, '^');
        int CoverAttrID = StringTool.toInt(str[0]);
        List<List<float>> AttrId = StringTool.toFloatMatrixList(str[1], '/', '|');
        float N = StringTool.toFloat(str[2]);
        CoverAttrID -= 1;
        for (int i = 0; i < AttrId.Count; i++)
        {
            int id = MathTool.toInt(AttrId[i][0]) - 1;
            float curvalue = curatt[id];
            float attr = AttrId[i][1];
            v *= (curvalue + attr);
        }
        v *= N;
        v *= (1 - enemyatt.Immune);
        if (CoverAttrID == 6)
        {
            v -= enemyatt[7];
        }
        else
        {
            v -= enemyatt[CoverAttrID + 6];
        }
        v = Mathf.Clamp(v, 1, 999999);
        return v;
    }
    public float SkinSkillElementCritical(AttrStrategy enemAtt, SkinInfo.line info)
    {
        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();
        float v = 1;
        // Critical form reading Eff16_Arg; Cthd scales the value after the resistance subtraction.
        string[] str = StringTool.toSplit(info.Eff16_Arg, '^');
        int CoverAttrID = StringTool.toInt(str[0]);
        List<List<float>> AttrId = StringTool.toFloatMatrixList(str[1], '/', '|');
        float N = StringTool.toFloat(str[2]);
        CoverAttrID -= 1;
        for (int i = 0; i < AttrId.Count; i++)
        {
            int id = MathTool.toInt(AttrId[i][0]) - 1;
            float curvalue = curatt[id];
            float attr = AttrId[i][1];
            v *= (curvalue + attr);
        }
        v *= N;
        v *= (1 - enemyatt.Immune);
        if (CoverAttrID == 6)
        {
            v -= enemyatt[7];
        }
        else
        {
            v -= enemyatt[CoverAttrID + 6];
        }
        v *= curatt.Cthd;
        v = Mathf.Clamp(v, 1, 999999);
        return v;
    }
    public float SkinNormalAttackPys(AttrStrategy enemAtt, float phase, SkinInfo.line info)
    {
        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();

        float damage = 0;
        // NormalAttack's formula with a further multiplication by the skin's Coeff17.
        damage = (curatt.Atk * (1 - enemyatt.Def / (enemyatt.Def + 25)) - (enemyatt.Def / 4.5f)) * phase * info.Coeff17;
        damage *= (1 - enemyatt.PysImmune);
        damage = Mathf.Clamp(damage, 0, 999999);

        debug.logs(isdebug, () =>
        {
            debug.log(isdebug, "皮肤普攻的物理伤害无暴击 17号公式v=((c.Atk*(1-e.Def/(e.Def+25)))-(e.Def/4.5f))*phase*info.Coeff17;");
            debug.log(isdebug, "皮肤普攻的物理伤害无暴击 17号公式" + damage + "=((" + curatt.Atk + "*(1-" + enemyatt.Def + "/(" + enemyatt.Def + "+25)))-(" + enemyatt.Def + "/4.5f))*" + phase + "" + info.Coeff17 + "");
        });
        return damage;
    }

    public float SkinCriticalStrikesPys(AttrStrategy enemAtt, float phase, SkinInfo.line info)
    {
        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();

        float damage = 0;
        // Critical physical formula multiplied by the skin's Coeff18.
        damage = (curatt.Atk * curatt.Cthd * (1 - enemyatt.Def / (enemyatt.Def + 25)) - (enemyatt.Def / 4.5f)) * phase * info.Coeff18;
        damage *= (1 - enemyatt.PysImmune);
        damage = Mathf.Clamp(damage, 0, 999999);
        debug.logs(isdebug, () =>
        {
            debug.log(isdebug, "皮肤普攻的物理伤害暴击 18号公式v=((c.Atk* c.Cthd*(1-e.Def/(e.Def+25)))-(e.Def/4.5f))*phase*info.Coeff18;");
            debug.log(isdebug, "皮肤普攻的物理伤害暴击 18号公式" + damage + "=((" + curatt.Atk + "*" + curatt.Cthd + "*(1-" + enemyatt.Def + "/(" + enemyatt.Def + "+25)))-(" + enemyatt.Def + "/4.5f))*" + phase + "" + info.Coeff18 + "");
        });
        return damage;
    }
    public float SkinSkillNormalAttack(AttrStrategy enemAtt, float phase, AttackSkill As, SkinInfo.line info)
    {
        PerkManager perkmanager = GameUtils.GetModule<PerkManager>();
        Perk.SkillInfo sk = perkmanager.GetSkillInfo(As.id);
        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();
        float v = 0;
        // SkillNormalAttack's formula further multiplied by the skin's Coeff19; after the immunity
        // scaling below, v is returned as is.
        v = (curatt.Atk * (1 - enemyatt.Def / (enemyatt.Def + 25)) - (enemyatt.Def / 4.5f) + MathTool.toClamp(curatt.FirAtk * curatt.ElemAdd - enemyatt.FirDef, 0, 9999) + MathTool.toClamp(curatt.IceAtk * curatt.ElemAdd - enemyatt.IceDef, 0, 9999) + MathTool.toClamp(curatt.PoiAtk * curatt.ElemAdd - enemyatt.PoiDef, 0, 9999) + MathTool.toClamp(curatt.EleAtk * curatt.ElemAdd - enemyatt.EleDef, 0, 9999) + MathTool.toClamp(curatt.LigAtk * curatt.ElemAdd - enemyatt.LigDef, 0, 9999) + MathTool.toClamp(curatt.DarAtk * curatt.ElemAdd - enemyatt.DarDef, 0, 9999)) * phase * sk.m_data.damageRate[sk.Level - 1] * info.Coeff19;
        v *= (1 - enemyatt.PysImmune);
        debug.logs(isdebug, () =>
        {
            debug.log("技能普通伤害19号公式v=((c.Atk*(1-e.Def/(e.Def+25)))-(e.Def/4.5f)+(c.FirAtk*c.ElemAdd-e.FirDef)+(c.IceAtk*c.ElemAdd-e.IceDef)+(c.PoiAtk*c.ElemAdd-e.PoiDef)+(c.EleAtk*c.ElemAdd-e.EleDef)+(c.LigAtk*c.ElemAdd-e.LigDef)+(c.DarAtk*c.ElemAdd-e.DarDef))*phase*sk.m_data.damageRate[sk.Level-1];");
            debug.log("技能普通伤害19号公式" + v + "=((" + curatt.Atk + "*(1-" + enemyatt.Def + "/(" + enemyatt.Def + "+25)))-(" + enemyatt.Def + "/4.5f)+(" + curatt.FirAtk + "*" + curatt.ElemAdd + "-" + enemyatt.FirDef + ")+(" + curatt.IceAtk + "*" + curatt.ElemAdd + "-" + enemyatt.IceDef + ")+(" + curatt.PoiAtk + "*" + curatt.ElemAdd + "-" + enemyatt.PoiDef + ")+(" + curatt.EleAtk + "*" + curatt.ElemAdd + "-" + enemyatt.EleDef + ")+(" + curatt.LigAtk + "*" + curatt.ElemAdd + "-" + enemyatt.LigDef + ")+(" + curatt.DarAtk + "*" + curatt.ElemAdd + "-" + enemyatt.DarDef + "))*" + phase + "*" + sk.m_data.damageRate[sk.Level - 1] + "");
        });
        return v;
    }

    public float SkinSkillCriticalStrikes(AttrStrategy enemAtt, float phase, AttackSkill As, SkinInfo.line info)
    {
        PerkManager perkmanager = GameUtils.GetModule<PerkManager>();
        Perk.SkillInfo sk = perkmanager.GetSkillInfo(As.id);
        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();
        float v = 0;
        // SkillCriticalStrikes' formula further multiplied by the skin's Coeff20.
        v = (curatt.Atk * curatt.Cthd * (1 - enemyatt.Def / (enemyatt.Def + 25)) - (enemyatt.Def / 4.5f) + Mathf.Clamp(curatt.FirAtk * curatt.ElemAdd - enemyatt.FirDef, 0, 9999) + Mathf.Clamp(curatt.IceAtk * curatt.ElemAdd - enemyatt.IceDef, 0, 9999) + Mathf.Clamp(curatt.PoiAtk * curatt.ElemAdd - enemyatt.PoiDef, 0, 9999) + Mathf.Clamp(curatt.EleAtk * curatt.ElemAdd - enemyatt.EleDef, 0, 9999) + Mathf.Clamp(curatt.LigAtk * curatt.ElemAdd - enemyatt.LigDef, 0, 9999) + Mathf.Clamp(curatt.DarAtk * curatt.ElemAdd - enemyatt.DarDef, 0, 9999)) * phase * sk.m_data.damageRate[sk.Level - 1] * info.Coeff20;
        v *= (1 - enemyatt.PysImmune);
        debug.logs(isdebug, () =>
        {
            debug.log("技能暴击伤害20号公式v=((c.Atk*c.Cthd*(1-e.Def/(e.Def+25)))-(e.Def/4.5f)+(c.FirAtk*c.ElemAdd-e.FirDef)+(c.IceAtk*c.ElemAdd-e.IceDef)+(c.PoiAtk*c.ElemAdd-e.PoiDef)+(c.EleAtk*c.ElemAdd-e.EleDef)+(c.LigAtk*c.ElemAdd-e.LigDef)+(c.DarAtk*c.ElemAdd-e.DarDef))*phase*sk.m_data.damageRate[sk.Level-1];");
            debug.log("技能暴击伤害20号公式" + v + "=((" + curatt.Atk + "*" + curatt.Cthd + "*(1-" + enemyatt.Def + "/(" + enemyatt.Def + "+25)))-(" + enemyatt.Def + "/4.5f)+(" + curatt.FirAtk + "*" + curatt.ElemAdd + "-" + enemyatt.FirDef + ")+(" + curatt.IceAtk + "*" + curatt.ElemAdd + "-" + enemyatt.IceDef + ")+(" + curatt.PoiAtk + "*" + curatt.ElemAdd + "-" + enemyatt.PoiDef + ")+(" + curatt.EleAtk + "*" + curatt.ElemAdd + "-" + enemyatt.EleDef + ")+(" + curatt.LigAtk + "*" + curatt.ElemAdd + "-" + enemyatt.LigDef + ")+(" + curatt.DarAtk + "*" + curatt.ElemAdd + "-" + enemyatt.DarDef + "))*" + phase + "*" + sk.m_data.damageRate[sk.Level - 1] + "");
        });
        return v;
    }

    public override bool isHitRate(bool isSkill, AttrStrategy enemAtt)
    {
        Attr enemyatt = enemAtt.GetCurAttr();
        Attr curatt = GetCurAttr();
        float acc = 0;
        // Skills get a flat +0.3 added to Acc and ignore the enemy's dodge, while normal attacks
        // use Acc minus Dod; the result is passed to GameUtils.InRand.
        if (isSkill)
        {
            acc = curatt.Acc + 0.3f;
        }
        else
        {
            acc = curatt.Acc - enemyatt.Dod;
        }
        return GameUtils.InRand(acc);
    }

    public override bool isCthr(float assign = 1)
    {
        // assign scales the critical rate before the roll; the default of 1 uses Cthr as it is.
        float prop = GetCurAttr().Cthr * assign;
        bool result = GameUtils.InRand(prop);
        return result;
    }

    public override bool IsMpChange(float magicValue)
    {
        // Only checks that MP is enough and changes nothing; MpChange does the deduction.
        Attr curatt = GetCurAttr();
        bool result = false;
        if (curatt.Mp >= magicValue)
        {
            result = true;
        }
        return result;
    }

    public bool IsMaxHp()
    {
        // Exact float comparison between Hp and MaxHp.
        return GetCurAttr().Hp == GetCurAttr().MaxHp;
    }

    public override bool IsDie()
    {
        // Exact comparison with 0 works because HpChange and BeInjured set Hp to exactly 0
        // whenever it would drop to or below 0.
        return GetCurAttr().Hp == 0;
    }

    public override void AddShield(float bV, int AttrId, float N)
    {
        Attr curatt = GetCurAttr();
        // Replaces any shield that is there rather than adding to it, and records the same value
        // as MaxShield.
        curatt.Shield = (ObscuredFloat)(bV * curatt[AttrId] * N);
        curatt.MaxShield = curatt.Shield;
    }

    public override void ShieldOver(int AttrId, float N)
    {
        Attr curatt = GetCurAttr();
        // Turns what is left of the shield into an HP change scaled by the attribute at AttrId and
        // by N, then removes the shield.
        float value = (float)curatt.Shield * (float)curatt[AttrId] * N;
        HpChange(value);
        curatt.Shield = 0;
    }

    /// <summary>
    /// Returns true only when this hit uses up the shield. Example: shield 30 and damage 50 give
    /// protect 30, damage 20, shield 0 and true; shield 80 and damage 50 give protect 50, damage 0,
    /// shield 30 and false.
    /// </summary>
    public override bool Protect(ref float damage, ref float protect)
    {
        bool isClearShield = false;
        Attr curatt = GetCurAttr();
        // With no shield, damage and protect are left as they are and the method returns false.
        if (curatt.Shield <= 0)
        {
            return false;
        }
        if ((float)curatt.Shield > damage)
        {
            protect = damage;
            damage = 0;
            curatt.Shield = (ObscuredFloat)((float)curatt.Shield - protect);
        }
        else if ((float)curatt.Shield <= damage)
        {
            protect = (float)curatt.Shield;
            damage = damage - (float)curatt.Shield;
            curatt.Shield = 0;
            isClearShield = true;
        }
        return isClearShield;
    }

    public override bool BeInjured(float damage)
    {
        // While invincible, damage is ignored and the method reports no death.
        if (isInvicible)
        {
            return false;
        }
        // Abs makes sure any input lowers HP, even a negative damage value.
        HpChange(-Mathf.Abs(damage));
        if (GetCurAttr().Hp == 0)
        {
            return true;
        }
        return false;
    }

    public override bool HpChange(float value)
    {
        Attr curatt = GetCurAttr();
        // Positive values heal and negative values hurt.
        curatt.Hp = (ObscuredFloat)((float)curatt.Hp + value);
        if ((float)curatt.Hp <= 0)
        {
            // Sets HP to exactly 0 and returns true when HP falls to or below 0, which is what
            // IsDie depends on.
            curatt.Hp = 0;
            return true;
        }
        return false;
    }

    public override bool MpChange(float magicValue)
    {
        Attr curatt = GetCurAttr();
        bool result = false;
        if (curatt.Mp >= magicValue)
        {
            // Deducts only when MP covers the cost; otherwise MP stays the same and the method
            // returns false.
            curatt.Mp = (ObscuredFloat)((float)curatt.Mp - magicValue);
            result = true;
        }
        return result;
    }

    public void SetHp(float hp)
    {
        Attr curatt = GetCurAttr();
        // hp is stored in CurHp and multiplied by MaxHp, so it is a fraction: 0.5 with MaxHp 200
        // gives Hp 100.
        curatt.CurHp = (ObscuredFloat)hp;
        curatt.Hp = (ObscuredFloat)((float)curatt.CurHp * curatt.MaxHp);
    }

    public void SetMp(float mp)
    {
        Attr curatt = GetCurAttr();
        curatt.CurMp = (ObscuredFloat)mp;
        // Same scaling for MP: CurMp times MaxMp gives Mp.
        curatt.Mp = (ObscuredFloat)((float)curatt.CurMp * curatt.MaxMp);
    }

    /// <summary>
    /// Handle of the timer scheduled last by RecoverHp.
    /// </summary>
    private Timer.TimerProc thp;

    private void RecoverHp()
    {
        if (IsDie())
        {
            return;
        }

        // Each tick adds 10% of HpRes to HP and then calls RecoverHp again, so the chain keeps
        // going until IsDie stops the next schedule.
        thp = Timer.Instance.Add(rHpTime, 1, () => {
            Attr Player = GetCurAttr();
            Player.Hp = ((float)Player.Hp + (float)GetCurAttr().HpRes * 0.1f); RecoverHp();
        });
    }

    /// <summary>
    /// Handle of the timer scheduled last by RecoverMp, so StartRecoverMp can cancel it.
    /// </summary>
    private Timer.TimerProc tmp;
    public void StartRecoverMp()
    {
        // Removes the pending tick first so that repeated calls from Init, InLevel, OutLevel and
        // InRoom do not stack extra regeneration chains.
        Timer.Instance.Remove(tmp);
        RecoverMp();
    }

    public void RecoverMp()
    {
        if (IsDie())
        {
            return;
        }

        // Each tick adds 10% of MpRes to MP and reschedules itself through RecoverMp, storing the
        // new handle in tmp.
        tmp = Timer.Instance.Add(rMpTime, 1, () => {
            Attr Player = GetCurAttr();
            Player.Mp = ((float)Player.Mp + (float)GetCurAttr().MpRes * 0.1f); RecoverMp();
        });
    }

    public float AttributeRecoverHp()
    {
        // Heals 15% of MaxHp plus HpRes, for example MaxHp 200 and HpRes 5 heal 35, and returns
        // the amount added.
        float addHp = GetCurAttr().MaxHp * 0.15f + (float)GetCurAttr().HpRes;
        HpChange(addHp);
        return addHp;
    }

    public void AddBagAttr(List<PlayerAttrFactory.BagAttr> dowerList)
    {
        m_Factory.AddBagAttr(dowerList);
    }

    public void SetBagAttr(List<PlayerAttrFactory.BagAttr> dowerList)
    {
        m_Factory.SetBagAttr(dowerList);
    }

    /// <summary>
    /// Static, so it turns formula logging on or off for every instance; it is passed to the
    /// debug.logs calls above.
    /// </summary>
    public static bool isdebug = false;

    public void WeaponSwaps(string wpnId)
    {
        m_Factory.WeaponSwaps(wpnId);
    }

    public void AddExp(float _exp)
    {
        m_Factory.AddExp(_exp);
    }

    public override void AddAttr(int id, float v, bool isRatio)
    {
        m_Factory.AddAttr(id, v, isRatio);
    }

    public void SetLevelAttr(LevelAddAttr info)
    {
        m_Factory.SetLevelAttr(info);
    }

    public void CountLevelAll()
    {
        m_Factory.CountLevelAll();
    }
    public void CountLevelBattleAttr()
    {
        m_Factory.CountLevelBattleAttr();
    }
}

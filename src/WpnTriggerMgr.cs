/*
 * Turns weapon trigger conditions into talent effects on the hero and on monsters in a fight.
 * OnTrigger checks each reported condition against WeaponManager.CurTriggers, rolls each entry's
 * rate, tests its condition with TrigAnalyze and queues the matching effects in m_actEffects.
 * DoAttrTempEffect applies the queued AttrOnce totals as temporary bag attributes, DoActualEffect
 * runs the rest through EffectData, and EndAttrTempEffect takes the attributes back off.
 * DirectTrigger runs the same checks but applies effects at once without queuing. ActClear empties
 * the queue.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class WpnTriggerMgr : Singleton<WpnTriggerMgr>
{
    /// <summary>
    /// Copied once when the class is first initialized, so later changes to WeaponManager.isdebug
    /// do not reach it.
    /// </summary>
    public static bool Isdebug = WeaponManager.isdebug;
    /// <summary>
    /// Looked up again on every use rather than cached.
    /// </summary>
    WeaponManager m_mgr { get { return GameUtils.GetModule<WeaponManager>(); } }

    Player player;
    /// <summary>
    /// Caches GameUtils.Hero on first use and fetches it again only while the cached value is null.
    /// </summary>
    public Player Player
    {
        get { if (player == null) { player = GameUtils.Hero; } return player; }
    }

    /// <summary>
    /// When true, EffectData returns before applying any effect, for both queued and direct
    /// triggers.
    /// </summary>
    public bool CloseEffect;        //关闭天赋效果

    public void ActClear() { m_actEffects.Clear(); }

    /// <summary>
    /// Each TrigArg carries a condition and the argument array that TrigAnalyze and EffectData read
    /// by position. A condition of 0 is skipped, as is any condition with no entry in CurTriggers.
    /// </summary>
    public void OnTrigger(params TrigArg[] _trigList)
    {
        for (int i = 0; i < _trigList.Length; i++)
        {
            if (_trigList[i].Con != 0)
            {
                List<TrigData> data;
                if (m_mgr.CurTriggers.TryGetValue((int)_trigList[i].Con, out data))
                {
                    // An entry fires only if GameUtils.InRand passes for its Rate and its
                    // condition holds. Because of the &&, the condition is not tested when the
                    // roll fails.
                    for (int j = 0; j < data.Count; j++)
                    {
                        //random判断
                        if (GameUtils.InRand(data[j].Rate) && TrigAnalyze(_trigList[i].Con, data[j], _trigList[i].Args))
                        {
                            for (int k = 0; k < data[j].Effects.Count; k++)
                            {
                                // Each effect of a firing entry is queued with the same argument
                                // array the trigger was reported with.
                                ActualEffect curEffect = new ActualEffect(data[j].Effects[k], _trigList[i].Args);
                                if (!m_actEffects.Contains(curEffect))
                                {
                                    debug.log(Isdebug, "没有  加入触发");
                                    m_actEffects.Add(curEffect);
                                }
                                else
                                {
                                    // An effect already in the queue is queued again unless its
                                    // effect type number is in SingleTriggerEffect. Listed types
                                    // are therefore kept once per queue, and other types can
                                    // stack.
                                    if (!GameUtils.Contains(SingleTriggerEffect, (int)curEffect.Effect.EffectType))
                                    {
                                        debug.log(Isdebug, "一次生效 加入触发");
                                        m_actEffects.Add(curEffect);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    #region 条件
    //需要参数条件
    private bool TrigAnalyze(WpnTrigCon _type, TrigData _data, params object[] _args)
    {
        // Tests one trigger entry's extra condition, ConAgr, against the trigger arguments.
        // Conditions without extra data return true, and any condition type not handled below
        // returns false.
        debug.lin(Isdebug);
        debug.log(Isdebug, "触发条件 ID", (int)_type, "效果", GameUtils.toString(_type), "配置", _data.ConAgr);
        switch (_type)
        {
            case WpnTrigCon.Null:
            case WpnTrigCon.Wear:
                return true;
            case WpnTrigCon.Crit:
                // 暴击
                return true;
            case WpnTrigCon.Dodge:
                // 闪避
                return true;
            case WpnTrigCon.Kill:
                // 击杀
                return true;

            case WpnTrigCon.UseSkill:
                {
                    // For UseSkill the first argument is the skill id as an int, compared as text
                    // with ConAgr.
                    string skill = StringTool.toString((int)_args[0]);
                    debug.log(Isdebug, "技能Id: ", skill, _data.ConAgr);
                    return StringTool.StringSame(_data.ConAgr, skill);
                }
            case WpnTrigCon.Dead:
                // 死亡
                return true;
            case WpnTrigCon.NotHurt:
                {
                    // The hero's most recent Injured record decides. With none at all the
                    // condition holds; otherwise it holds when TimeTool.GetCurTtimeSecondsDelta
                    // for that record exceeds ConAgr, so ConAgr "5" with a delta of 7 gives true.
                    BattleRecord.RecordData curRecord = this.Player.battleRecord.FindRecently(BattleRecord.RecordType.Injured);
                    if (curRecord.type == BattleRecord.RecordType.Null) return true;

                    float time = StringTool.toFloat(_data.ConAgr);
                    if (TimeTool.GetCurTtimeSecondsDelta(curRecord.dateTime) > time)
                        return true;
                    return false;
                }

            case WpnTrigCon.SkillLowHp:
                {
                    // Here the first argument is the monster's attribute strategy and the fourth
                    // is the skill id. ConAgr is "skill|hp", and both parts must match, with the
                    // monster's current hp at or below hp.
                    ObscuredFloat monsterHurt = ((MonsterAttrStrategy)_args[0]).GetCurAttr().CurHp;
                    string skill = StringTool.toString((int)_args[3]);
                    debug.log(Isdebug, "skill: " + skill + ", hp: " + monsterHurt);

                    string[] con = _data.ConAgr.Split('|');
                    debug.log(Isdebug, "needSkill: " + con[0] + ", needHp: " + con[1]);
                    return StringTool.StringSame(con[0], skill) && monsterHurt <= StringTool.toFloat(con[1]);
                }
            case WpnTrigCon.AttLowHp:
                {
                    // Holds when the monster in the first argument has current hp at or below the
                    // number in ConAgr.
                    ObscuredFloat monsterHurt = ((MonsterAttrStrategy)_args[0]).GetCurAttr().CurHp;
                    debug.log(Isdebug, "hp: " + monsterHurt);
                    return monsterHurt <= StringTool.toFloat(_data.ConAgr);
                }
            case WpnTrigCon.SkillKill:
                {
                    // SkillKill reads the skill id from the fourth argument, unlike UseSkill.
                    string skill = StringTool.toString((int)_args[3]);
                    debug.log(Isdebug, "技能Id: ", skill, _data.ConAgr);
                    return StringTool.StringSame(_data.ConAgr, skill);
                }
            case WpnTrigCon.HurtHpRatio:
                {
                    // The second argument is the hero's attribute strategy; its current hp is
                    // compared as a plain number with ConAgr.
                    ObscuredFloat playerHurt = ((PlayerAttrStrategy)_args[1]).GetCurAttr().CurHp;
                    debug.log(Isdebug, "hp: " + playerHurt);
                    return playerHurt <= StringTool.toFloat(_data.ConAgr);
                }
            case WpnTrigCon.AttackIdx:
                {
                    // The second and third arguments are the skill id and attack index, matched as
                    // text against ConAgr "skill|index".
                    string skill = StringTool.toString((int)_args[1]);
                    string index = StringTool.toString((int)_args[2]);
                    debug.log(Isdebug, "skill: " + skill + ", index: " + index);

                    string[] con = _data.ConAgr.Split('|');
                    debug.log(Isdebug, "needSkill: " + con[0] + ", needindex: " + con[1]);
                    return StringTool.StringSame(con[0], skill) && StringTool.StringSame(con[1], index);
                }

        }
        return false;
    }
    #endregion

    //================================
    private List<PlayerAttrFactory.BagAttr> m_tempAttrs = new List<PlayerAttrFactory.BagAttr>();
    /// <summary>
    /// Set by DoAttrTempEffect and cleared by EndAttrTempEffect, so the temporary attributes are
    /// added and removed at most once each per pair of calls.
    /// </summary>
    private bool isDoAttrTemp;
    public void DoAttrTempEffect()
    {
        if (isDoAttrTemp) return;
        isDoAttrTemp = true;

        // The flag is set before this return, so even with an empty queue a second call is blocked
        // until EndAttrTempEffect runs.
        if (m_actEffects.Count <= 0) return;
        m_tempAttrs.Clear();

        // AttrOnce arguments are "key|value" and are summed per key, so "atk|5" and "atk|3" become
        // one BagAttr of atk 8.
        Dictionary<string, float> attrDic = new Dictionary<string, float>();
        for (int i = 0; i < m_actEffects.Count; i++)
        {
            if (m_actEffects[i].Effect.EffectType == WpnTrigEff.AttrOnce)
            {
                string[] rij = m_actEffects[i].Effect.EffectArg.Split('|');
                if (!attrDic.ContainsKey(rij[0]))
                {
                    attrDic.Add(rij[0], 0);
                }
                attrDic[rij[0]] += StringTool.toFloat(rij[1]);
            }
        }
        if (attrDic.Count <= 0) return;
        foreach (var item in attrDic) { m_tempAttrs.Add(new PlayerAttrFactory.BagAttr(item.Key, item.Value)); }
        debug.log(Isdebug, "12号触 增加属性");

        if (Isdebug)
        {
            for (int i = 0; i < m_tempAttrs.Count; i++)
            {
                debug.log(Isdebug, "12号触发开始啦: " + m_tempAttrs[i].Key + " , " + m_tempAttrs[i].Value);
            }
        }
        // m_tempAttrs keeps these totals so EndAttrTempEffect can subtract exactly what was added.
        m_mgr.playerMag.m_Strategy.AddBagAttr(m_tempAttrs);
        
    }

    public void EndAttrTempEffect()
    {
        if (!isDoAttrTemp) return;
        isDoAttrTemp = false;

        if (m_tempAttrs.Count <= 0) return;
        // Negating the stored values and adding them again removes the bonus. The list is then
        // cleared and the level battle attributes recounted.
        for (int i = 0; i < m_tempAttrs.Count; i++) { m_tempAttrs[i].Value = -m_tempAttrs[i].Value; }
        if (Isdebug)
        {
            debug.log(Isdebug, "12号触 减少属性");
            for (int i = 0; i < m_tempAttrs.Count; i++)
            {
                debug.log(Isdebug, "12号触发结束啦: " + m_tempAttrs[i].Key + " , " + m_tempAttrs[i].Value);
            }
        }
        m_mgr.playerMag.m_Strategy.AddBagAttr(m_tempAttrs);
        m_tempAttrs.Clear();
        
        m_mgr.playerMag.m_Strategy.CountLevelBattleAttr();
    }

    //单次有效
    int[] SingleTriggerEffect = { 3, 7, 8, 10, 11, 14, 16 };
    //实际可触发效果
    private List<ActualEffect> m_actEffects = new List<ActualEffect>();

    /// <summary>
    /// Runs every queued effect through EffectData except AttrOnce, which only DoAttrTempEffect
    /// applies. The queue is left as it is until ActClear.
    /// </summary>
    public void DoActualEffect()
    {
        if (m_actEffects.Count <= 0) return;

        for (int i = 0; i < m_actEffects.Count; i++)
        {
            debug.log(Isdebug, "触发队列", (int)m_actEffects[i].Effect.EffectType, GameUtils.toString(m_actEffects[i].Effect.EffectType), ": ", m_actEffects[i].Effect.EffectArg);
            if (m_actEffects[i].Effect.EffectType == WpnTrigEff.AttrOnce)
            {
                continue;
            }
            EffectData(m_actEffects[i]);
        }
    }

    /// <summary>
    /// Same matching as OnTrigger, but it rolls UnityEngine.Random itself and applies each effect
    /// at once, with no queue and no single-trigger check.
    /// </summary>
    public void DirectTrigger(params TrigArg[] _trigList)
    {
        for (int i = 0; i < _trigList.Length; i++)
        {
            if (_trigList[i].Con != 0)
            {
                List<TrigData> data;
                if (m_mgr.CurTriggers.TryGetValue((int)_trigList[i].Con, out data))
                {
                    for (int j = 0; j < data.Count; j++)
                    {
                        //random判断
                        float random = UnityEngine.Random.Range(0f, 1f);
                        // Rate is a chance from 0 to 1 here: 0.25 fires when the draw is 0.25 or
                        // less, and 1 always fires.
                        if (random <= data[j].Rate && TrigAnalyze(_trigList[i].Con, data[j], _trigList[i].Args))
                        {
                            for (int k = 0; k < data[j].Effects.Count; k++)
                            {
                                ActualEffect curEffect = new ActualEffect(data[j].Effects[k], _trigList[i].Args);
                                // AttrOnce effects are skipped, so direct triggers never give the
                                // temporary attributes.
                                if (curEffect.Effect.EffectType == WpnTrigEff.AttrOnce)
                                {
                                    continue;
                                }
                                EffectData(curEffect);
                            }
                        }
                    }
                }
            }
        }
    }

    #region 条件
    /// <summary>
    /// Applies one effect using its EffectArg text and the trigger arguments kept in Agrs. Argument
    /// positions depend on the trigger that produced the effect.
    /// </summary>
    private void EffectData(ActualEffect _eff)
    {
        if (CloseEffect)
        {
            debug.log(Isdebug, "关闭天赋效果");
            return;
        }
        debug.lin(Isdebug);
        debug.log(Isdebug, "触发效果 ID", (int)_eff.Effect.EffectType, "效果", GameUtils.toString(_eff.Effect.EffectType), "配置", _eff.Effect.EffectArg, "获取参数 ", _eff.Agrs);

        switch (_eff.Effect.EffectType)
        {
            case WpnTrigEff.SkillCurCod:
                {
                    // EffectArg "skillId|cd" is handed to perkMag to set a temporary cooldown for
                    // that skill.
                    string[] eff = _eff.Effect.EffectArg.Split('|');
                    int skilId = StringTool.toInt(eff[0]);
                    float cd = StringTool.toFloat(eff[1]);
                    m_mgr.perkMag.TalentSetSkillTemporaryCd(skilId, cd);
                    break;
                }
            case WpnTrigEff.Buff:
                {
                    string[] eff = _eff.Effect.EffectArg.Split('|');
                    // A first part of "1" puts the buff on the hero and "2" puts it on the role in
                    // the first trigger argument; other values do nothing.
                    if (eff[0].Equals("1"))
                    {
                        this.Player.battleObj.AddBuff(StringTool.toInt(eff[1]));
                    }
                    else if (eff[0].Equals("2"))
                    {
                        if (_eff.Agrs.Length <= 0)
                        {
                            debug.log(Isdebug, "配置错误,当前不能触发给敌人加BUFF");
                            return;
                        }
                        AttrStrategy role = _eff.Agrs[0] as AttrStrategy;
                        role.battleObject.AddBuff(StringTool.toInt(eff[1]));
                    }
                    break;
                }
            case WpnTrigEff.HealDamRatio:
                {
                    debug.log(Isdebug, _eff, _eff.Agrs);
                    // Agrs[2] is the damage dealt, and the hero heals that times the ratio, so 200
                    // damage and ratio 0.1 heal 20.
                    float damage = (float)_eff.Agrs[2];
                    float ratio = StringTool.toFloat(_eff.Effect.EffectArg);
                    float hp = damage * ratio;
                    debug.log(Isdebug, "伤害", damage, ratio, "回血", hp);
                    this.Player.m_PlayeAttrStrategy.HpChange(hp);

                    EmitManager.inst.Emit(Player.transform, EmitManager.EmitType.Heal, MathTool.toLong(hp), false);
                    break;
                }
            case WpnTrigEff.HealAttRatio:
                {
                    // EffectArg is "type|ratio": the hero heals the named attribute's value times
                    // ratio, so 400 and 0.05 heal 20.
                    string[] eff = _eff.Effect.EffectArg.Split('|');
                    int type = StringTool.toInt(eff[0]);
                    float ratio = StringTool.toFloat(eff[1]);

                    float value = Player.m_PlayeAttrStrategy.GetTypeAttrValue(eff[0]);
                    debug.log(Isdebug, "属性值:", value);
                    value *= ratio;
                    debug.log(Isdebug, "血量:", value);
                    this.Player.m_PlayeAttrStrategy.HpChange(value);

                    EmitManager.inst.Emit(Player.transform, EmitManager.EmitType.Heal, MathTool.toLong(value), false);

                    break;
                }
            //额外伤害万分比 (攻击者，攻击倍数)
            case WpnTrigEff.ExtDamRatio:
                {
                    // The first argument is the struck role. It loses Agrs[2] times the ratio in
                    // EffectArg, and the number shown is that loss as a negative long.
                    AttrStrategy role = _eff.Agrs[0] as AttrStrategy;
                    float hurt = (float)_eff.Agrs[2];
                    float ratio = StringTool.toFloat(_eff.Effect.EffectArg);
                    float realExtHurt = hurt * ratio;
                    role.HpChange(-realExtHurt);

                    EmitManager.inst.Emit(role.role.transform, EmitManager.EmitType.MonsterBlow, -MathTool.toLong(realExtHurt), false);
                    break;
                }
            //额外伤害按属性比 (攻击者，哪个值+配置属性*比例)
            case WpnTrigEff.ExtAttRatio:
                {
                    AttrStrategy role = _eff.Agrs[0] as AttrStrategy;

                    string[] eff = _eff.Effect.EffectArg.Split('|');
                    int type = StringTool.toInt(eff[0]);
                    float ratio = StringTool.toFloat(eff[1]);
                    // The hero's current value for the attribute number in EffectArg, times ratio
                    // and negated, is applied to the role's hp, so 300 and 0.5 give -150.
                    float value = Player.m_PlayeAttrStrategy.GetCurAttr((AttrType)type);
                    float realExtHurt = -value * ratio;
                    debug.log(Isdebug, Attr.TypeGetName(MathTool.toEnum<AttrType>(type)), value , "伤害" , realExtHurt);

                    role.HpChange(realExtHurt);

                    EmitManager.inst.Emit(role.role.transform, EmitManager.EmitType.MonsterBlow, MathTool.toLong(realExtHurt), false);
                    break;
                }
            //额外伤害为目标最大血量的比例
            case WpnTrigEff.ExtDamMaxHp:
                {
                    AttrStrategy role = _eff.Agrs[0] as AttrStrategy;
                    // The loss is a share of the target's own MaxHp, so 1000 max hp and ratio 0.05
                    // remove 50.
                    Attr attr = role.GetCurAttr();
                    float value = (float)attr.MaxHp;
                    float ratio = StringTool.toFloat(_eff.Effect.EffectArg);
                    float realExtHurt = value * ratio;
                    debug.log(Isdebug, "最大", value, "伤害", realExtHurt);
                    role.HpChange(-realExtHurt);

                    EmitManager.inst.Emit(role.role.transform, EmitManager.EmitType.MonsterBlow, -MathTool.toLong(realExtHurt), false);
                    break;
                }
            case WpnTrigEff.CastSkill:
                {
                    // EffectArg is appended to "Skill" to name the event sent to the hero's "main"
                    // FSM.
                    GameUtils.SendPlayerFsmEvent(string.Format("Skill{0}", _eff.Effect.EffectArg), "main");
                    break;
                }
            case WpnTrigEff.Release:
                debug.log(Isdebug, GameUtils.toString(WpnTrigEff.Release), _eff.Effect.EffectArg);

                // EffectArg is split on "^", then "/", then "|". rl[0][0][0] picks the release
                // type, and rl[1] holds its groups.
                List<List<List<string>>> rl = StringTool.toStringSpaceList(_eff.Effect.EffectArg, '^', '/', '|');
                int releaseType = StringTool.toInt(rl[0][0][0]);

                if (releaseType == 1)
                {
                    //skillId , skillodd, MPnum(消耗蓝量), caseTimes(释放技能动画时间)
                    //释放物ID^释放天赋能力/释放概率触发值/MP消耗值/施法次数(不填默认1)/次数间隔(不填默认0)
                    string skillId = rl[1][0][0];
                    // Type 1 reads skill id, talent odds and MP cost from the first group, plus an
                    // optional cast count and interval. Both default to 0 when absent, and the
                    // interval is read as a whole number.
                    float skillodd = StringTool.toFloat(rl[1][0][1]);
                    float needMp = StringTool.toFloat(rl[1][0][2]);
                    int num = 0; float multicastInterval = 0;
                    if (rl[1][0].Count > 3)
                    {
                        num = StringTool.toInt(rl[1][0][3]);
                        if (rl[1][0].Count > 4) { multicastInterval = StringTool.toInt(rl[1][0][4]); }
                    }
                    // Because of the &&, MP is spent only after the talent check passes, and the
                    // release happens only if MpChange also returns true.
                    if (m_mgr.perkMag.TalentIsSimpleSkillOk(skillId, skillodd) && m_mgr.playerMag.m_Strategy.MpChange(needMp))
                    {
                        debug.log(Isdebug, "创建释放物");
                        GameUtils.DoRelease(this.Player.avatar, skillId, Vector3.zero, "releaseobjs", num, multicastInterval);
                    }
                }
                else if (releaseType == 2)
                {
                    //释放物ID^释放天赋能力/释放概率触发值/MP消耗值^Transform|（1是自身的的相对坐标系，2是世界的坐标系）|X|Y|Z/fsm|V1|V2|V3(可有多组)
                    string skillId = rl[1][0][0];
                    // Type 2 uses the same first group, then "mode|x|y|z", then the FSM name, then
                    // any number of "name|type|value" groups from index 3 on.
                    float skillodd = StringTool.toFloat(rl[1][0][1]);
                    float needMp = StringTool.toFloat(rl[1][0][2]);
                    if (m_mgr.perkMag.TalentIsSimpleSkillOk(skillId, skillodd) && m_mgr.playerMag.m_Strategy.MpChange(needMp))
                    {
                        var role = Player;
                        debug.log(Isdebug, "创建赋值施放物");
                        var isparen = StringTool.toInt(rl[1][1][0]);
                        var pos = new Vector3(StringTool.toFloat(rl[1][1][1]), StringTool.toFloat(rl[1][1][2]), StringTool.toFloat(rl[1][1][3]));
                        // Mode 2 turns the offset into a world position by adding the hero's
                        // position. Mode 1 keeps it as a local offset, applied after the callback
                        // parents the object to the hero.
                        if (isparen == 2)
                        {
                            pos += role.transform.position;
                        }
                        var FsmName = rl[1][2][0];
                        var Valuebags = new List<FsmValueBag>();
                        for (int i = 3; i < rl[1].Count; i++)
                        {
                            var OneFsmValue = rl[1][i];
                            var bag = new FsmValueBag();
                            bag.name = OneFsmValue[0];
                            bag.type = StringTool.toInt(OneFsmValue[1]);
                            bag.v = OneFsmValue[2];
                            Valuebags.Add(bag);
                        }
                        Action<GameObject> callback = (go) =>
                        {
                            if (isparen == 1)
                            {
                                go.transform.parent = role.transform;
                                go.transform.localPosition = pos;
                            }
                            GameUtils.SetFsmValuation(go, FsmName, Valuebags);
                        };
                        GameUtils.DoRelease(role, skillId, pos, callback, "releaseobjs");
                    }
                }
                else if (releaseType == 3)
                {
                    // Type 3 releases nothing: the first group names an FSM on the hero, and the
                    // remaining groups are written into it.
                    var Valuebags = new List<FsmValueBag>();
                    for (int i = 1; i < rl[1].Count; i++)
                    {
                        var OneFsmValue = rl[1][i];
                        var bag = new FsmValueBag();
                        bag.name = OneFsmValue[0];
                        bag.type = StringTool.toInt(OneFsmValue[1]);
                        bag.v = OneFsmValue[2];
                        Valuebags.Add(bag);
                    }
                    string FsmName = rl[1][0][0];
                    GameUtils.SetFsmValuation(this.Player.gameObject, FsmName, Valuebags);
                }
                break;
            case WpnTrigEff.ExtDam:
                {
                    debug.log(Isdebug, "额外伤害,配置", _eff.Effect.EffectArg);
                    debug.log(Isdebug, "额外伤害,触发传", _eff.Agrs);
                    // EffectArg is "skillId^params^mp", where params is "/" groups of "|" numbers.
                    // It needs at least seven trigger arguments and three parts; otherwise only a
                    // log line is written.
                    string[] datas = StringTool.toSplit(_eff.Effect.EffectArg, '^');
                    if (_eff.Agrs.Length <= 6 || datas.Length <= 2) { debug.log(Isdebug, "配置错误"); }
                    else
                    {
                        int skillId = StringTool.toInt(datas[0]);
                        List<List<float>> configParams = StringTool.toFloatMatrixList(datas[1], '/', '|');
                        float mpNum = StringTool.toFloat(datas[2]);
                        float realHurt = 0;

                        // Agrs[0] is the role that loses hp, and Agrs[1]'s PlayeStrategy computes
                        // the damage. Agrs[4] and Agrs[5] mark skill and critical hits, and
                        // Agrs[6] gives the damage coefficient used for physical hits.
                        AttrStrategy attackRole = _eff.Agrs[0] as AttrStrategy;
                        PlayerAttrStrategy playerRole = (_eff.Agrs[1] as AttrStrategy).PlayeStrategy;
                        bool isSkillAttack = (bool)_eff.Agrs[4];
                        bool isCriti = (bool)_eff.Agrs[5];
                        AttackArgs attArg = _eff.Agrs[6] as AttackArgs;
                        float oddRate = attArg.damageCoef;

                        // Skill hits also send PlayerMagicAttack and use the element formulas,
                        // which pick the number style through the out type. The computed amount is
                        // then taken from the target's hp.
                        if (isSkillAttack)
                        {
                            vp_GlobalEvent<Role, string>.Send("PlayerMagicAttack", attackRole.role, _eff.Effect.EffectArg);
                            if (isCriti)
                            {
                                EmitManager.EmitType type;
                                realHurt = playerRole.ElementSkillCriticalStrikes(attackRole, skillId, configParams, mpNum, out type);
                                EmitManager.inst.Emit(attackRole.role.transform, type, MathTool.toLong(realHurt), true);
                            }
                            else
                            {
                                EmitManager.EmitType type;
                                realHurt = playerRole.ElementSkillAttack(attackRole, skillId, configParams, mpNum, out type);
                                EmitManager.inst.Emit(attackRole.role.transform, type, MathTool.toLong(realHurt), false);
                            }
                        }
                        else
                        {
                            if (isCriti)
                            {
                                realHurt = playerRole.PhysicsCriticalStrikes( attackRole, oddRate);
                                EmitManager.inst.Emit(attackRole.role.transform, EmitManager.EmitType.Crit, MathTool.toLong(realHurt), false);
                            }
                            else
                            {
                                realHurt = playerRole.PhysicsAttack(attackRole, oddRate);
                                EmitManager.inst.Emit(attackRole.role.transform, EmitManager.EmitType.MonsterBlow, MathTool.toLong(realHurt), false);
                            }
                        }
                        debug.log(Isdebug, "是否技能", isSkillAttack, "是否暴击", isCriti, "伤害值", realHurt);
                        attackRole.HpChange(-realHurt);
                        break;
                    }
                break;
                }
            //发送Fsm消息 FsmMessage|是否传值
            case WpnTrigEff.FsmNotify:
                {
                    string[] eff = StringTool.toSplit(_eff.Effect.EffectArg, '|');
                    // EffectArg is "event|flag". A flag of "1" first copies the monster's position
                    // into MonsterPos: Agrs[0] for most triggers, Agrs[1] for Kill and SkillKill,
                    // whose killer comes first.
                    if (StringTool.StringSame(eff[1] , "1"))
                    {
                        var role = (_eff.Agrs[0] as MonsterAttrStrategy) ?? (_eff.Agrs[1] as AttrStrategy);
                        //暂时是全部传怪的信息
                        var dada = role.role.gameObject.transform.position;
                        GameUtils.SetObjFsmVariable<Vector3>(Player.gameObject , "MonsterPos", dada, "actions");
                    }
                    // The event is sent to the hero's "actions" FSM whatever the flag.
                    GameUtils.SendObjFsmEvent(Player.gameObject, eff[0], "actions");
                }
                break;

                
            default:
                // Effect types without a case are only logged.
                debug.log(Isdebug, _eff.Effect.EffectType, "触发时跳过");
                break;
        }
    }
    #endregion
}

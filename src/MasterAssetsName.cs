/*
 * Resolves one hit between two battle objects into final damage, its side effects and its popups.
 * GetDamages is the entry point. When the caller passes no preset damage and an attacker role
 * exists, it computes damage through PlayerAttack or EnemyAttack, or a true-ratio hit; otherwise
 * it uses the incoming value as is. The result is then randomized, reduced by the target's
 * protection, applied as injury and fed to weapon triggers, achievement totals, death handling and
 * damage popups. BattleObject keeps per-skill hit times that GetDamages writes and CheckInterval
 * reads, and PlayerBattleRecord logs the "Beaten" event GetDamages sends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleAttack
{
    /// <summary>
    /// Both saves are loaded lazily on first access and then kept for the life of the process.
    /// </summary>
    private static SkinSave save;
    private static AchievementSave Achisave;
    private static bool Isdebug { get { return DebugUI.battleAttack; } }
    /// <summary>
    /// Reloads nothing after the first call; returns the level of the current skin, and 0 disables
    /// every skin bonus below.
    /// </summary>
    private static int IsSkin { get { if (save == null) { save = SkinSave.Loads(); } return save.GetSkinLevel(save.curskin); } }
    /// <summary>
    /// Looks up the CSV row on every access, keyed by the skin level rather than the skin id.
    /// </summary>
    private static CSV.SkinInfo.line skinInfo { get { return CSV.SkinInfo.getline(IsSkin); } }

    private static AchievementSave m_acSave
    {
        get
        {
            if (Achisave == null)
            {
                Achisave = AchievementSave.Loads();
            }


            return Achisave;
        }
    }

    /// <summary>
    /// 真正的攻击计算
    /// </summary>
    public static void GetDamages(ref int _damage, ref bool _crit, BattleObject _HitBattle, BattleObject _AttackBattle, AttackSkill Skill, AttackArgs Args, ref bool _block, float _coCentX)
    {
        // Returning here leaves every ref argument unchanged and skips OnDamage, so CheckInterval
        // still treats this skill as not having hit the target.
        if (_HitBattle.role == null || !_HitBattle.role.IsInjured || _HitBattle.role.isInvicible) return;

        AttrStrategy HitAttr = _HitBattle.m_AttrStrategy;
        bool IsHitPlay = (_HitBattle.role) is Player;
        bool IsHitMon = (_HitBattle.role) is Monster;
        bool IsHitSkill = IsSkill(Skill);
        // Stays true for preset damage (Args.damage above 0, or no attacker role); then the
        // weapon-trigger and achievement block is skipped and _block is not inverted at the end.
        bool processBlock = true;
        // Starts from the caller's value, which survives when computation runs but the pair is
        // neither player-on-monster nor monster-on-player.
        float attackDamage = _damage;
        float supplementalShield = 0;

        if (Args.damage <= 0 && _AttackBattle && _AttackBattle.role)
        {
            processBlock = false;
            bool IsAttackPlay = (_AttackBattle.role) is Player;
            bool IsAttackMon = (_AttackBattle.role) is Monster;
            AttrStrategy AttAttr = _AttackBattle.m_AttrStrategy;

            //锁血攻击
            if (Skill.TrueRatioHarm > 0)
            {
                // A true-ratio hit ignores crit and hit rolls; _block true here means "landed",
                // and it is flipped to false at 181 so no Block popup shows.
                attackDamage = AttAttr.TrueRatioHarm(HitAttr, Skill.TrueRatioHarm);
                _crit = false;
                _block = true;
            }
            else
            {

                if (IsHitMon && IsAttackPlay)
                {
                    var monster = _HitBattle.role as Monster;

                    // In this path _block comes back as the hit-roll result, true meaning the
                    // attack landed.
                    attackDamage = PlayerAttack(AttAttr, HitAttr, IsHitSkill, ref _crit, ref _block, Skill, Args, monster.monsterType);
                }
                else if (IsHitPlay && IsAttackMon)
                {
                    attackDamage = EnemyAttack(AttAttr, HitAttr, IsHitSkill, ref _crit, ref _block, Skill, Args);
                }
            }
        }

        // Example: 200 becomes an integer in roughly 190..210; anything below 1 becomes 0, which
        // later marks the hit as blocked at 188.
        FloatDamage(ref attackDamage);

        debug.log(Isdebug, _HitBattle.gameObject, "计算伤害", attackDamage);

        // Entered for landed computed hits and for every preset-damage hit; a computed miss skips
        // injury entirely.
        if (_block || processBlock)
        {
            if ((_HitBattle.role) is Player)
            {
                Singleton<StatisticsMgr>.Instance.HurtCount++;
            }

            AppendBuff(Skill.id, _AttackBattle, _HitBattle);

            //──────────────────格挡处理
            bool IsProtected = HitAttr.Protect(ref attackDamage, ref supplementalShield);
            //──────────────────结算处理
            bool IsKill = HitAttr.BeInjured(attackDamage);
            //──────────────────

            debug.log(Isdebug, _HitBattle.gameObject, "实际伤害", attackDamage);

            // Only computed hits feed weapon triggers and achievement totals.
            if (!processBlock)
            {
                //──────────────────触发武器词条
                if (IsHitMon && IsKill)
                {
                    Singleton<WpnTriggerMgr>.Instance.DirectTrigger(new TrigArg(WpnTrigCon.Kill,
                            new object[] { _AttackBattle.m_AttrStrategy, HitAttr, attackDamage }));

                    // Non-skill killing blows add to enemDamage here, and skill killing blows add
                    // to it at 145, so each monster kill is counted once and non-lethal hits on
                    // monsters are not counted.
                    if (!IsHitSkill)
                    {
                        m_acSave.enemDamage += attackDamage;
                        Singleton<AchievementSys>.Instance.HarmAchieve(AchievementSys.HarmTyp.TotalHarm);
                    }

                }
                else if (IsHitPlay && IsKill)
                {
                    Singleton<StatisticsMgr>.Instance.DeadCount++;
                    Singleton<StatisticsMgr>.Instance.KillMeMonster = _AttackBattle.role as Monster;
                    Singleton<WpnTriggerMgr>.Instance.DirectTrigger(new TrigArg(WpnTrigCon.Dead,
                        new object[] { _AttackBattle.m_AttrStrategy, HitAttr, attackDamage }));

                    // Lethal hits add here and non-lethal ones at 155, so every landed hit on the
                    // player adds to playerDamage exactly once.
                    m_acSave.playerDamage += attackDamage;
                    Singleton<AchievementSys>.Instance.HarmAchieve(AchievementSys.HarmTyp.GetHarm);
                }


                //──────────────────技能有效打击
                if (IsHitMon && IsHitSkill && IsKill)
                {
                    Singleton<WpnTriggerMgr>.Instance.DirectTrigger(new TrigArg(WpnTrigCon.SkillKill,
                            new object[] { _AttackBattle.m_AttrStrategy, HitAttr, attackDamage, Skill.id }));

                    //是否刺客
                    if (Skill.UseWpnType == (int)WeaponType.OneHandSword)
                    {
                        m_acSave.oneHandSwordDamage += attackDamage;
                        Singleton<AchievementSys>.Instance.HarmAchieve(AchievementSys.HarmTyp.WeaponHarm, _weaponType: (WeaponType)Skill.UseWpnType);
                    }
                    else if (Skill.UseWpnType == (int)WeaponType.Dagger)
                    {
                        m_acSave.daggerDamage += attackDamage;
                        Singleton<AchievementSys>.Instance.HarmAchieve(AchievementSys.HarmTyp.WeaponHarm, _weaponType: (WeaponType)Skill.UseWpnType);
                    }
                    else if (Skill.UseWpnType == (int)WeaponType.Bow)
                    {
                        m_acSave.bowDamage += attackDamage;
                        Singleton<AchievementSys>.Instance.HarmAchieve(AchievementSys.HarmTyp.WeaponHarm, _weaponType: (WeaponType)Skill.UseWpnType);
                    }

                    //是否斗士
                    m_acSave.enemDamage += attackDamage;
                    Singleton<AchievementSys>.Instance.HarmAchieve(AchievementSys.HarmTyp.TotalHarm);

                }
                //──────────────────玩家收到伤害
                if (IsHitPlay && !IsKill)
                {
                    Singleton<WpnTriggerMgr>.Instance.DirectTrigger(new TrigArg(WpnTrigCon.HurtHpRatio,
                        new object[] { _AttackBattle, HitAttr.PlayeStrategy, attackDamage, IsHitSkill, _crit, Args }));

                    m_acSave.playerDamage += attackDamage;
                    Singleton<AchievementSys>.Instance.HarmAchieve(AchievementSys.HarmTyp.GetHarm);

                    vp_GlobalEvent.Send("Beaten");
                }


                // Writes the achievement save after every landed computed hit.
                m_acSave.Save();
            }
            //──────────────────角色死亡
            debug.log(Isdebug, _HitBattle.gameObject, "死亡", IsKill);

            if (IsKill)
            {
                _HitBattle.role.IsDeath = true;
                // When the role is mid-animation the death action is not started here.
                if (!_HitBattle.role.IsAnimation)
                    _HitBattle.role.ContinueDeathAction();
            }
            else
            {
                _HitBattle.role.IsDeath = false;
            }
        }

        if (!processBlock)
        {
            // Converts "hit landed" into the popup's block flag: a computed miss (false, damage 0)
            // becomes true and shows a Block popup.
            _block = !_block;
        }

        _damage = MathTool.toInt(attackDamage);

        Emit(_HitBattle.transform, (int)_damage, _crit, _block, IsHitPlay);

        // Tells the caller a landed hit that rounded to 0 counts as blocked, without adding a
        // popup.
        if (!_block && _damage == 0) _block = true;

        if (supplementalShield > 0)
        {
            EmitManager.inst.Emit(_HitBattle.transform, EmitManager.EmitType.Shield, MathTool.toInt(supplementalShield));
        }
        _HitBattle.OnDamage(Skill);
    }

    /// <summary>
    /// 玩家攻击
    /// </summary>
    private static float PlayerAttack(AttrStrategy player, AttrStrategy enemy, bool isSkill, ref bool _crit, ref bool _block,
                                                                     AttackSkill Skill, AttackArgs Args, MonsterType _enemTyp = MonsterType.Ordinary_1)
    {
        //注入策略实例
        PlayerAttrStrategy Player = player as PlayerAttrStrategy;
        MonsterAttrStrategy Enemy = enemy as MonsterAttrStrategy;

        //触发玩家受击攻击系统
        vp_GlobalEvent<Role, AttackSkill, AttackArgs>.Send("PlayerAttack", enemy.role, Skill, Args);

        float power = 0;

        // Clears trigger state left by the previous hit before any trigger for this one fires.
        Singleton<WpnTriggerMgr>.Instance.ActClear();

        // The hit roll; every damage and trigger step below is gated on this value being true.
        _block = Player.isHitRate(isSkill, Enemy);

        float CoCent = Args.damageCoef;

        //处理是否触发天赋或皮肤
        bool IsTriggerTalent, IsTriggerSkin;
        IsTriggerTalent = Skill.isTriggerTalent;
        IsTriggerSkin = Skill.isTriggerSkin;

        if (isSkill)
        {
            debug.log(Isdebug, "技能");

            if (_block)
            {
                // Low-HP triggers fire before the crit roll so DoAttrTempEffect can change
                // attributes used by the roll and the damage; EndAttrTempEffect at 305 undoes them
                // under the same condition.
                Singleton<WpnTriggerMgr>.Instance.OnTrigger(new TrigArg(WpnTrigCon.SkillLowHp, new object[] { Enemy, Player, power, Skill.id, isSkill, _crit, Args }));
                Singleton<WpnTriggerMgr>.Instance.DoAttrTempEffect();
            }
            //──────已触发武器词条─────────
            _crit = Player.isCthr(0.5f);

            if (_crit)
            {
                debug.log(Isdebug, "暴击");

                if (_block)
                {
                    debug.log(Isdebug, "命中");

                    power = Player.SkillCriticalStrikes(Enemy, CoCent, Skill);
                    // Skill hits get skin bonuses only when the skill allows it; normal attacks at
                    // 329 and 372 skip that check.
                    if (IsSkin != 0 && IsTriggerSkin)
                    {
                        if (skinInfo.Procsperhit != -1 && _enemTyp != MonsterType.Princes_3 && GameUtils.InBattle)
                        {
                            // Example: Procsperhit 0.25 succeeds on rolls at or below 25, about
                            // one in four.
                            int prob = GameUtils.Range(1, 100);

                            if (prob <= skinInfo.Procsperhit * 100)
                            {
                                // Bonus is Coeff17 times (1 + tower layer), and the layer falls
                                // back to 10 outside a room; example Coeff17 100 on layer 3 adds
                                // 400, or 1100 with no room.
                                power += skinInfo.Coeff17 * (1 + (Singleton<TowerSys>.Instance.m_curRoom != null ? Singleton<TowerSys>.Instance.m_curRoom.Layer : 10));
                                debug.log("一击必杀", power);
                            }
                        }
                        if (skinInfo.ele != -1)
                        {

                            float Ele = Player.SkinSkillElementCritical(Enemy, skinInfo);
                            power += Ele;
                            // The popup type comes from the first '^'-separated field of Eff16_Arg
                            // minus one, and the element damage is shown negated.
                            EmitManager.inst.Emit(enemy.role.transform, (EmitManager.EmitType)(skinInfo.Eff16_Arg.toSplit('^')[0].toInt() - 1), -Ele.toLong());
                        }
                    }

                    // Skill crits fire the Crit trigger only for talent-enabled skills, while
                    // normal-attack crits at 353 always fire it.
                    if (IsTriggerTalent)
                    {
                        Singleton<WpnTriggerMgr>.Instance.OnTrigger(new TrigArg(WpnTrigCon.Crit, new object[] { Enemy, Player, power, Skill.id, isSkill, _crit, Args }));
                    }
                }
            }
            else if (_block)
            {
                debug.log(Isdebug, "命中");

                power = Player.SkillNormalAttack(Enemy, CoCent, Skill);
                if (IsSkin != 0 && IsTriggerSkin)
                {
                    if (skinInfo.Procsperhit != -1 && _enemTyp != MonsterType.Princes_3 && GameUtils.InBattle)
                    {
                        int index = GameUtils.Range(1, 100);

                        if (index <= skinInfo.Procsperhit * 100)
                        {
                            power += skinInfo.Coeff19 * (1 + (Singleton<TowerSys>.Instance.m_curRoom != null ? Singleton<TowerSys>.Instance.m_curRoom.Layer : 10));
                            debug.log("一击必杀", power);
                        }
                    }
                    if (skinInfo.ele != -1)
                    {
                        float Ele = Player.SkinSkillElement(Enemy, skinInfo);
                        power += Ele;
                        EmitManager.inst.Emit(enemy.role.transform, (EmitManager.EmitType)(skinInfo.Eff15_Arg.toSplit('^')[0].toInt() - 1), -Ele.toLong());
                    }
                }
            }
            else
            {
                _crit = false;
            }

            //──────────────────────
            if (_block)
            {
                // DoActualEffect and EndAttrTempEffect run only when the hit landed, pairing with
                // DoAttrTempEffect at 230.
                Singleton<WpnTriggerMgr>.Instance.DoActualEffect();
                Singleton<WpnTriggerMgr>.Instance.EndAttrTempEffect();
            }

        }
        else
        {
            if (_block)
            {
                Singleton<WpnTriggerMgr>.Instance.OnTrigger(new TrigArg(WpnTrigCon.AttLowHp, new object[] { Enemy, Player, power, Skill.id, isSkill, _crit, Args }));
                Singleton<WpnTriggerMgr>.Instance.DoAttrTempEffect();
            }
            //──────已触发武器词条─────────
            _crit = Player.isCthr();

            if (_crit)
            {
                debug.log(Isdebug, "暴击");

                if (_block)
                {
                    debug.log(Isdebug, "命中");

                    power = Player.CriticalStrikes(Enemy, CoCent);

                    if (IsSkin != 0)
                    {
                        if (skinInfo.Procsperhit != -1 && _enemTyp != MonsterType.Princes_3 && GameUtils.InBattle)
                        {
                            int index = GameUtils.Range(1, 100);
                            if (index <= skinInfo.Procsperhit * 100)
                            {
                                power += skinInfo.Coeff18 * (1 + (Singleton<TowerSys>.Instance.m_curRoom != null ? Singleton<TowerSys>.Instance.m_curRoom.Layer : 10));
                                debug.log("一击必杀", power);
                            }
                        }
                        // Princes_3 enemies never get the one-hit bonus but instead have power
                        // scaled; example power 1000 with BOSSProcsperhit 1.5 gives 1500, before
                        // element damage is added.
                        if (_enemTyp == MonsterType.Princes_3)
                        {
                            power *= (float)skinInfo.BOSSProcsperhit;
                        }
                        if (skinInfo.ele != -1)
                        {
                            float Ele = Player.SkinSkillCriticalStrikes(Enemy, skinInfo);
                            power += Ele;
                            EmitManager.inst.Emit(enemy.role.transform, (EmitManager.EmitType)(skinInfo.Eff14_Arg.toSplit('^')[0].toInt() - 1), -Ele.toLong());

                        }

                    }
                    Singleton<WpnTriggerMgr>.Instance.OnTrigger(new TrigArg(WpnTrigCon.Crit, new object[] { Enemy, Player, power, Skill.id, isSkill, _crit, Args }));
                }
                else
                {
                    // A normal-attack crit that missed is reported as no crit, so GetDamages shows
                    // no Crit popup for it.
                    _crit = false;
                }

            }
            else
            {
                debug.log(Isdebug, "没有暴击");

                if (_block)
                {

                    debug.log(Isdebug, "命中");

                    power = Player.NormalAttack(Enemy, CoCent);

                    if (IsSkin != 0)
                    {
                        if (skinInfo.Procsperhit != -1 && _enemTyp != MonsterType.Princes_3 && GameUtils.InBattle)
                        {
                            int index = GameUtils.Range(1, 100);
                            if (index <= skinInfo.Procsperhit * 100)
                            {
                                // The non-crit normal hit reuses Coeff17, the same coefficient as
                                // the skill crit at 252.
                                power += skinInfo.Coeff17 * (1 + (Singleton<TowerSys>.Instance.m_curRoom != null ? Singleton<TowerSys>.Instance.m_curRoom.Layer : 10));
                                debug.log("一击必杀", power);
                            }
                        }
                        if (_enemTyp == MonsterType.Princes_3)
                        {
                            power *= (float)skinInfo.BOSSProcsperhit;
                        }
                        if (skinInfo.ele != -1)
                        {
                            float Ele = Player.SkinNormalAttackEle(Enemy, skinInfo);
                            power += Ele;
                            EmitManager.inst.Emit(enemy.role.transform, (EmitManager.EmitType)(skinInfo.Eff13_Arg.toSplit('^')[0].toInt() - 1), -Ele.toLong());
                        }

                    }
                }
            }

            //──────────────────────
            if (_block)
            {
                Singleton<WpnTriggerMgr>.Instance.DoActualEffect();
                Singleton<WpnTriggerMgr>.Instance.EndAttrTempEffect();
            }



        }

        // Returns 0 on a miss because power is only set inside the hit branches.
        return power;
    }

    /// <summary>
    /// Monster-on-player damage: one hit roll, then a crit roll only when it lands, and no skin or
    /// talent bonuses.
    /// </summary>
    private static float EnemyAttack(AttrStrategy enemy, AttrStrategy player, bool isSkill, ref bool _crit, ref bool _block, AttackSkill Skill, AttackArgs Args)
    {
        //注入策略实例
        PlayerAttrStrategy Player = player as PlayerAttrStrategy;
        MonsterAttrStrategy Enemy = enemy as MonsterAttrStrategy;

        Singleton<WpnTriggerMgr>.Instance.ActClear();

        float power = 0;
        float CoCent = Args.damageCoef;

        _block = Enemy.isHitRate(isSkill, Player);

        if (_block)
        {

            _crit = Enemy.isCthr();

            if (_crit)
            {
                power = Enemy.CriticalStrikes(Player, CoCent);

            }
            else
            {
                power = Enemy.NormalAttack(Player, CoCent);

            }

        }
        else
        {
            // On a dodge, the player's Dodge trigger fires with power 0, and _crit is left as the
            // caller passed it.
            Singleton<WpnTriggerMgr>.Instance.DirectTrigger(new TrigArg(WpnTrigCon.Dodge, new object[] { Enemy, Player, power, Skill.id, isSkill, _crit, Args }));
        }

        return power;
    }

    private static bool IsSkill(AttackSkill Skill)
    {
        // Only DynamicAttackSkill instances count as skills; every other AttackSkill is treated as
        // a normal attack.
        if (Skill is DynamicAttackSkill)
        {
            return true;
        }

        return false;
    }

    private static void FloatDamage(ref float damage)
    {
        if (damage < 1)
        { damage = 0; }
        else
        {
            // Spread is ±5% of the damage, so the result is rounded to a whole number but kept as
            // a float.
            float plus = UnityEngine.Random.Range(-damage * 0.05f, damage * 0.05f);
            damage = MathTool.toInt(damage + plus);
        }
    }


    /// <summary>
    /// Popup priority is Block, then Crit, then the victim side; non-blocked zero damage emits
    /// nothing.
    /// </summary>
    public static void Emit(Transform obj, int damage, bool crit, bool block, bool PlayerHit)
    {
        if (block)
        {
            EmitManager.inst.Emit(obj, EmitManager.EmitType.Block, damage);
        }
        else if (damage > 0)
        {
            if (crit)
                EmitManager.inst.Emit(obj, EmitManager.EmitType.Crit, damage);
            else if (PlayerHit)
                EmitManager.inst.Emit(obj, EmitManager.EmitType.PlaierBlow, damage);
            else
                EmitManager.inst.Emit(obj, EmitManager.EmitType.MonsterBlow, damage);
        }
    }

    private static void AppendBuff(int SkillId, BattleObject AttackBattle, BattleObject HitBattle)
    {
        // Buff chances are per mille: prop 250 becomes InRand(0.25).
        Perk.SkillInfo info = GameUtils.GetModule<PerkManager>().GetSkillInfo(SkillId);

        var enemBuffs = info.EnemBuffs;
        // Target buffs are applied even when there is no attacker; only entries triggered on
        // attacking an enemy are considered.
        for (int i = 0; i < enemBuffs.Count; ++i)
        {
            AddBuffInfo item = enemBuffs[i];
            if (item.triggerType == AffectTriggerType.ON_ATTACK_ENEMY)
            {
                bool succeed = GameUtils.InRand((float)item.prop / 1000);
                if (succeed)
                {
                    debug.log(Isdebug, "技能给敌人加Buff 技能ID", SkillId, "BuffID", item.id);
                    HitBattle.AddBuff(item.id);
                }
            }
        }
        // Self buffs need a live attacker with a role, because they go onto the attacker.
        if (AttackBattle && AttackBattle.role)
        {
            var myBuffs = info.MyBuffs;
            for (int i = 0; i < myBuffs.Count; ++i)
            {
                AddBuffInfo item = myBuffs[i];
                if (item.triggerType == AffectTriggerType.ON_ATTACK_ENEMY)
                {
                    bool succeed = GameUtils.InRand((float)item.prop / 1000);
                    if (succeed)
                    {
                        debug.log(Isdebug, "技能给敌人加Buff 技能ID", SkillId, "BuffID", item.id);
                        AttackBattle.AddBuff(item.id);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 击退
    /// </summary>
    public static void Repel(MoveArgs rep, Role HitRole, bool reverse)
    {
        if (rep != null)
        {
            // Roles with Weight 500 or more are not knocked back.
            if (HitRole.GetCurAttr().Weight < 500)
            {
                // Example: scale 2 and the hit role's own move speed of 5 give speed 10 for
                // rep.time.
                float speed = rep.scale * HitRole.CurAttr(AttrType.MoSpd);
                float time = rep.time;
                GameUtils.toMove(HitRole.transform, speed, time, reverse);
            }
        }
    }

    public static void AttackStageMove(AttackSkill skill, int attackIdx, Role role)
    {
        debug.log(Isdebug, role.name, "攻击阶段位移", attackIdx);
        // Stages without a move entry are skipped, so move may be shorter than the skill's stage
        // count.
        if (skill.move != null && skill.move.Length > 0 && skill.move.Length > attackIdx)
        {
            MoveArgs move = skill.move[attackIdx];
            float speed = move.scale * role.CurAttr(AttrType.MoSpd);
            float time = move.time;
            // Left-facing roles move with reverse set, so the move follows the facing direction.
            bool reverse = role.avatar.faceDirection == FaceDirection.LEFT;
            GameUtils.toMove(role.avatar.transform, speed, time, reverse);

        }
    }

}
public class RestoreHpArgs
{
    public int restoreNum;
    public Vector3 point;

}
/// <summary>
/// Carries one hit's data to the receiver; the full constructor fills every field except repel.
/// </summary>
public class DamageArgs : UnityEngine.Object
{
    // 基础伤害数值
    public int damage;
    // 角色承受的力度
    public int force;
    // 击退参数
    public MoveArgs repel;
    // 暴击
    public bool crit;
    // 攻击者中心点
    public Vector3 attackerPoint;
    // 受击者点
    public Vector3 point;
    // 受击动画
    public BeatenAnimation beatenAnimation;
    // 受击特效
    public GameObject hitEffect;
    // 伤害类型
    public BeatenType beatenTpye = BeatenType.Skill;

    public bool blocking;

    public FaceDirection dorcedDirection = FaceDirection.LEFT;

    public DamageArgs() { }

    public DamageArgs(int damage, int force, Vector3 attackerPoint, Vector3 point,
        FaceDirection dorcedDirection = FaceDirection.LEFT,
        BeatenAnimation beatenAnimation = BeatenAnimation.Ordinary,
        BeatenType beatenTpye = BeatenType.Skill,
        GameObject hitEffect = null, bool crit = false, bool blocking = false)
    {
        this.damage = damage;
        this.force = force;
        this.attackerPoint = attackerPoint;
        this.point = point;
        this.dorcedDirection = dorcedDirection;
        this.beatenAnimation = beatenAnimation;
        this.beatenTpye = beatenTpye;
        this.hitEffect = hitEffect;
        this.crit = crit;
        this.blocking = blocking;
    }
}
/// <summary>
/// 战斗对象，附着在Role上，Role和其部件需要的战斗组件都在这里
/// </summary>
public class BattleObject : MonoBehaviour
{
    private BattleBuff buff;
    public Role role;
    // 免疫符
    [EnumFlags] public BuffSignType immueSign;
    // 额外伤害符，只对对方有效
    [EnumFlags] public BuffSignType extraDamageSign;
    // 等级
    public int level;

    private PlayMakerFSM playMakerFsm;
    private PlayMakerFSM mainFsm;
    private Dictionary<AttackSkill, float> hitTimeFromSkillDic;

    public bool trapImmune; // 陷阱是否无敌
    public bool canBlock; // 是否可以格挡
    public bool storingDamage; // 蓄力攻击切给伤害

    /// <summary>
    /// Valid only after Init has set role; reading it earlier dereferences a null role.
    /// </summary>
    public AttrStrategy m_AttrStrategy => role.m_AttrStrategy;

    private CampType _camp; // 所属阵营

    /// <summary>
    /// Must run before AddBuff, RemoveBuff, HasSign, OnDamage or CheckInterval, which use the buff
    /// component and dictionary created here.
    /// </summary>
    public void Init(Role _role = null, CampType camp = CampType.NONE)
    {
        this._camp = camp;
        buff = gameObject.GetOrAddComponent<BattleBuff>();
        hitTimeFromSkillDic = new Dictionary<AttackSkill, float>();
        // Looks up the PlayMaker FSM named "main" on this GameObject.
        mainFsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "main");
        extraDamageSign = 0;
        trapImmune = false;
        canBlock = false;
        storingDamage = false;
        role = _role;
    }

    public void TryAddBuff(AddBuffInfo info, BattleObject enemy)
    {
        // The roll is an integer in 0..999, so prop 250 succeeds for 0..249, which is 25%.
        if (UnityEngine.Random.Range(0, 1000) < info.prop)
        {
            if (info.target == TargetType.SELF)
            {
                AddBuff(info.id);
            }
            else if (info.target == TargetType.ENEMY)
            {
                enemy.AddBuff(info.id);
            }
            else if (info.target == TargetType.ENEMYS)
            {
                // A multi-enemy target only logs and applies nothing.
                debug.log("没有多个敌人这种类型！");
                return;
            }
        }
    }

    public void AddBuff(int id)
    {
        buff.AddBuff(id);
    }

    public void RemoveBuff(int id)
    {
        buff.RemoveBuff(id);

    }
    public void ClearAllBuffs()
    {
        buff.ClearAllBuffs();
    }

    public bool HasSign(BuffSignType tag)
    {
        return buff.BattleCheckSigns(tag);
    }


    public Attr GetCurRoleAttr()
    {
        Attr roleAttr = m_AttrStrategy.GetCurAttr();
        return roleAttr;
    }

    public float CurAttr(AttrType t)
    {
        return m_AttrStrategy.GetCurAttr(t);
    }

    public void OnDamage(AttackSkill skill)
    {
        // Keyed by skill instance, so each skill keeps only its latest hit time on this object.
        hitTimeFromSkillDic.AddOrSet(skill, Time.time);
    }

    /// <summary>
    /// Example: last hit at 10.0, interval 0.5, now 10.6 gives 10.0 &lt; 10.1, true; a skill that
    /// never hit also passes.
    /// </summary>
    public bool CheckInterval(AttackSkill skill, float interval)
    {
        if (hitTimeFromSkillDic.TryGetValue(skill, out float t))
        {
            return t < Time.time - interval;
        }

        return true;
    }
}
public class BattleRecord
{
    public enum RecordType
    {
        Null,
        Injured,
    }

    /// <summary>
    /// Appended in time order, which FindRecently relies on to return the newest match first.
    /// </summary>
    protected List<RecordData> RecordDataList = new List<RecordData>();

    public class RecordData
    {
        public RecordType type;
        public DateTime dateTime;

        public RecordData() { }
        public RecordData(RecordType type, DateTime dateTime) { this.type = type; this.dateTime = dateTime; }
    }

    /// <summary>
    /// Clears the previous level's records before monitoring starts again, so records never span
    /// levels.
    /// </summary>
    public void Inlevel()
    {
        RecordDataList.Clear();
        InMonitor();
    }

    public virtual void InMonitor()
    {

    }

    public void Outlevel()
    {
        UnMonitor();
    }

    public virtual void UnMonitor()
    {

    }

    /// <summary>
    /// 获取最近一次记录
    /// </summary>
    /// <param name="record">记录类型</param>
    /// <returns></returns>
    public RecordData FindRecently(RecordType record)
    {
        // Scans newest to oldest and stops at the first match.
        for (int i = RecordDataList.Count - 1; i >= 0; i--)
        {
            if (RecordDataList[i].type == record)
            {
                return RecordDataList[i];
            }
        }

        // When nothing matches, returns a fresh record with type Null and a default DateTime
        // instead of null.
        return new RecordData();
    }
}
public class PlayerBattleRecord : BattleRecord
{
    public override void InMonitor()
    {
        // Listens for the "Beaten" event that GetDamages sends on every non-lethal hit on the
        // player.
        vp_GlobalEvent.Register("Beaten", Beaten);
    }

    /// <summary>
    /// Must be paired with InMonitor through Outlevel, or the handler stays registered across
    /// levels.
    /// </summary>
    public override void UnMonitor()
    {
        vp_GlobalEvent.Unregister("Beaten", Beaten);
    }

    private void Beaten()
    {
        // Each injury is stored with the time from TimeTool.CutTime.
        RecordDataList.Add(new RecordData(RecordType.Injured, TimeTool.CutTime()));
    }
}
/// <summary>
/// 可被击碎物
/// </summary>
public class BreakableObject : MonoBehaviour
{
    private BattleObject m_attackObj; // 攻击者对象
    public bool penetrable; // 是否可穿透

    private void Awake()
    {
        // The event is scoped to this GameObject, so only senders targeting it reach SetObject.
        vp_TargetEvent<System.Object>.Register(this.gameObject, "AttackObject", SetObject);

    }
    private void SetObject(System.Object _obj)
    {
        // The explicit cast throws if the payload is not a BattleObject; a null payload clears the
        // stored attacker.
        m_attackObj = (BattleObject)_obj;
    }

    private void OnDestroy()
    {
        // Unregisters the handler that Awake registered, so a destroyed object is not left as an
        // event target.
        vp_TargetEvent<System.Object>.Unregister(this.gameObject, "AttackObject", SetObject);
    }
}

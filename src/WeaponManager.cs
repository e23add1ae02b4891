/*
 * Builds and maintains each weapon type's talent tree from the WpnTalent table. Talents are
 * grouped by type and base id, placed on a fixed grid and linked to the talents they unlock, and
 * grid cells record which connecting lines are lit. For the current weapon type, leveled talents
 * become condition-keyed triggers, and their permanent effects are folded into attribute totals,
 * skill changes and battle inheritance rules. Lifecycle order matters: OnModuleInit builds the
 * tree, OnModulePrepared fetches PerkManager, and OnModuleInitComplete fetches PlayerManager
 * before the first RefreshTrigger, which needs both. Upgrades, resets, one-click mapping and
 * activation each finish by rebuilding triggers so effects match the current levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CSV;

/// <summary>
/// 武器管理器 ，管理全部的武器
/// </summary>
public class WeaponManager : IGameModule
{
    /// <summary>
    /// One battle inheritance rule: attribute SourceId, scaled by Proportion, is added to attribute
    /// InheritId. Both ids are 0-based positions in Attr.
    /// </summary>
    public class BirgInheritAttrBag
    {
        public int InheritId;
        public int SourceId;
        public float Proportion;
    }
    /// <summary>
    /// 当前武器类型枚举 
    /// </summary>
    public int CurWpnType;

    /// <summary>
    /// Weapon type, then talent base id (the row key without its last two characters), to talent
    /// data.
    /// </summary>
    private Dictionary<int, Dictionary<string, TalentItemData>> m_AllTalentData = new Dictionary<int, Dictionary<string, TalentItemData>>();
    /// <summary>
    /// Per weapon type, the talent with PreGrade 0, whose level gates every other talent through
    /// PreGrade.
    /// </summary>
    private Dictionary<int, TalentItemData> m_talentProData = new Dictionary<int, TalentItemData>();
    /// <summary>
    /// Per weapon type, a maxX by maxY grid. Cells without a talent hold empty TalentItemData
    /// objects that only carry line directions in Dirs.
    /// </summary>
    private Dictionary<int, TalentItemData[ , ]> m_talentArray = new Dictionary<int, TalentItemData[ , ]>();

    /// <summary>
    /// Grid size: a talent's X must be below maxX and its Y below maxY, or placing it throws.
    /// </summary>
    public int maxX = 5;
    public int maxY = 6;


    /// <summary>
    /// Condition id, from a talent row's ConN_ID column, to the triggers waiting on it; rebuilt
    /// only for CurWpnType.
    /// </summary>
    private Dictionary<int, List<TrigData>> m_curTriggers = new Dictionary<int, List<TrigData>>();

    /// <summary>
    /// Attribute name to accumulated permanent bonus, refilled by AnalyzeEternalEffects and then
    /// copied into m_eternalAttrs.
    /// </summary>
    private Dictionary<string, float> m_eternalAttDic = new Dictionary<string, float>();
    private List<PlayerAttrFactory.BagAttr> m_eternalAttrs = new List<PlayerAttrFactory.BagAttr>();


    public Dictionary<int, Dictionary<string, TalentItemData>> AllTalentData { get => m_AllTalentData; set => m_AllTalentData = value; }
    public Dictionary<int, TalentItemData> TalentProData { get => m_talentProData; set => m_talentProData = value; }
    public Dictionary<int, TalentItemData[ , ]> TalentArray { get => m_talentArray; set => m_talentArray = value; }
    public Dictionary<int, List<TrigData>> CurTriggers { get => m_curTriggers; }
    public List<PlayerAttrFactory.BagAttr> EternalAttrs { get => m_eternalAttrs; }

    public static bool isdebug { get => DebugUI.weaponManager; }


    public void OnModuleInit()
    {
        InitAllTalentData();
    }

    public void OnModuleResetData()
    {

    }

    public PerkManager perkMag;
    public void OnModulePrepared()//DataMap
    {
        Singleton<PlayerEquipMgr>.Instance.Init();
        perkMag = GameUtils.GetModule<PerkManager>();

    }
    public PlayerManager playerMag;
    public void OnModuleInitComplete()//EnemyMap场景上初始化
    {
        // playerMag must be set before RefreshTrigger, because InheritAttr effects read player
        // attributes through it.
        playerMag = GameUtils.GetModule<PlayerManager>();

        RefreshTrigger();
        //设置所有具有被动属性天赋
        var et = m_AllTalentData.GetEnumerator();
        while (et.MoveNext())
        {
            var dic = et.Current.Value;
            var et2 = dic.GetEnumerator();
            while (et2.MoveNext())
            {
                // For ActiveType 1, pushes each talent's current level to its skill, whatever that
                // level is.
                if (et2.Current.Value.ActiveType == 1)//被动技能 
                {
                    perkMag.TalentSetSkillLevel(et2.Current.Value.SkillId, et2.Current.Value.CurLevel);
                }
            }
        }
    }

    public void OnModuleUpdate()
    {

    }

    public void OnModuleQuit()
    {
    }

    private void InitAllTalentData()
    {
        string id;
        //拆分id，同一个技能分为不同等级写入csv
        foreach (var item in CSV.WpnTalent.Instance().Datadic)
        {
            var line = CSV.WpnTalent.getline(item.Key);
            int type = (int)line.WpnType;
            Dictionary<string, TalentItemData> all;
            if (!m_AllTalentData.TryGetValue(type, out all))
            {
                all = new Dictionary<string, TalentItemData>();
                m_AllTalentData.Add(type, all);
            }

            // Row keys end in a two-character level suffix. Stripping it merges every level of one
            // talent into one entry, whose LevelData collects the rows in dictionary enumeration
            // order.
            id = item.Key.Substring(0, item.Key.Length - 2);

            TalentItemData data;
            if (!all.TryGetValue(id, out data))
            {
                data = new TalentItemData(id, OnTalentUpdate);
                all.Add(id, data);
            }
            data.LevelData.Add(line);
        }

        //获取最大的行列
        foreach (var item in m_AllTalentData)
        {
            m_talentArray[item.Key] = new TalentItemData[maxX, maxY];
            for (int i = 0; i < maxX; i++)
            {
                for (int j = 0; j < maxY; j++)
                {
                    m_talentArray[item.Key][i, j] = new TalentItemData();
                }
            }

            foreach (var data in item.Value)
            {
                if (data.Value.PreGrade == 0)
                {
                    // With AddOrSet, if several talents of a type have PreGrade 0, the last one
                    // enumerated is kept.
                    m_talentProData.AddOrSet(item.Key, data.Value);
                }
                if (!string.IsNullOrEmpty(data.Value.PreId))
                {
                    List<string> li;
                    // Registers this talent under its prerequisite, keyed by the prerequisite
                    // level that unlocks it. PreId must name a talent of the same type, or the
                    // lookup throws.
                    if (!item.Value[data.Value.PreId].UnlockTalents.TryGetValue(data.Value.PreLevel, out li))
                    {
                        li = new List<string>();
                        item.Value[data.Value.PreId].UnlockTalents.Add(data.Value.PreLevel, li);
                    }
                    li.Add(data.Value.KeyId);
                }
                else
                {
                    // Talents without a prerequisite unlock as soon as the gate talent's level
                    // reaches their PreGrade. This lookup needs the type's gate talent already
                    // recorded.
                    if (m_talentProData[item.Key].CurLevel >= data.Value.PreGrade)
                    {
                        data.Value.Unlocked = true;
                    }
                }

                // The gate talent (PreGrade 0) itself is not placed on the grid.
                if (data.Value.PreGrade > 0)
                {
                    m_talentArray[item.Key][data.Value.X, data.Value.Y] = data.Value;
                }
            }
        }

        // Lines are drawn in a separate pass, after every talent of every type is placed, because
        // DoConnect reads target positions and grid cells.
        foreach (var dir in m_AllTalentData)
        {
            foreach (var data in dir.Value)
            {
                if (data.Value.UnlockTalents.Count > 0)
                {
                    foreach (var item in data.Value.UnlockTalents)
                    {
                        List<string> un = item.Value;
                        for (int i = 0; i < un.Count; i++)
                        {
                            DoConnect(data.Value, un[i], item.Key);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the target's Unlocked when the origin has reached the unlock level and the gate talent
    /// has reached the target's PreGrade, then marks the path with that state. Horizontal cells
    /// (Dirs key 1) run along the origin's row, then vertical cells (Dirs key 0) run down the
    /// target's column. Example: origin (1,1) and target (3,2) mark (2,1) and (3,1) horizontal and
    /// (3,2) vertical. AddOrSet lets a later connection through a shared cell overwrite an earlier
    /// state.
    /// </summary>
    public void DoConnect(TalentItemData _origin, string _unlockId, int _oriUnlockLv)
    {
        var _target = m_AllTalentData[_origin.WpnType][_unlockId];
        if (_origin.CurLevel >= _oriUnlockLv && m_talentProData[_origin.WpnType].CurLevel >= _target.PreGrade)
        {
            _target.Unlocked = true;
        }
        else
        {
            _target.Unlocked = false;
        }
        int x = _target.X - _origin.X;
        int y = _target.Y - _origin.Y;
        if (x > 0)
        {
            //显示x轴横着的线
            for (int i = 0; i < x; i++)
            {
                var item = m_talentArray[_origin.WpnType][_origin.X + i + 1, _origin.Y];
                item.Dirs.AddOrSet(1, _target.Unlocked);
            }
        }
        else if (x < 0)
        {
            //显示x轴横着的线
            for (int i = 0; i < Math.Abs(x); i++)
            {
                var item = m_talentArray[_origin.WpnType][_origin.X - i, _origin.Y];
                item.Dirs.AddOrSet(1, _target.Unlocked);
            }
        }
        //显示y轴竖着的线
        for (int i = 0; i < y; i++)
        {
            var item = m_talentArray[_origin.WpnType][_origin.X + x, _origin.Y + i + 1];
            item.Dirs.AddOrSet(0, _target.Unlocked);
        }
    }

    /// <summary>
    /// Draws the same path as DoConnect, but only lights cells and leaves the target's Unlocked as
    /// it is. OnTalentUpdate uses it for targets it has just unlocked.
    /// </summary>
    public void DoConnnectUnlock(TalentItemData _origin, TalentItemData _unlock)
    {
        var _target = _unlock;
        int x = _target.X - _origin.X;
        int y = _target.Y - _origin.Y;
        if (x > 0)
        {
            //显示x轴横着的线
            for (int i = 0; i < x; i++)
            {
                var item = m_talentArray[_origin.WpnType][_origin.X + i + 1, _origin.Y];
                item.Dirs[1] = true;
            }
        }
        else if (x < 0)
        {
            //显示x轴横着的线
            for (int i = 0; i < Math.Abs(x); i++)
            {
                var item = m_talentArray[_origin.WpnType][_origin.X - i, _origin.Y];
                item.Dirs[1] = true;
            }
        }
        //显示y轴竖着的线
        for (int i = 0; i < y; i++)
        {
            var item = m_talentArray[_origin.WpnType][_origin.X + x, _origin.Y + i + 1];
            item.Dirs[0] = true;
        }
    }

    /// <summary>
    /// Clears every line on the type's grid, re-derives unlocks and redraws all connections. This
    /// loop only ever turns Unlocked on, while DoConnect may also turn targets off.
    /// </summary>
    public void RefreshSingleWpnTalent(int _type)
    {
        var ary = m_talentArray[_type];
        for (int i = 0; i < maxX; i++)
        {
            for (int j = 0; j < maxY; j++)
            {
                ary[i, j].Dirs.Clear();
            }
        }
        var all = m_AllTalentData[_type];
        var et = all.GetEnumerator();
        while (et.MoveNext())
        {
            if (m_talentProData[_type].CurLevel >= et.Current.Value.PreGrade)
            {
                if (!string.IsNullOrEmpty(et.Current.Value.PreId))
                {
                    // The prerequisite is looked up in the same type's dictionary by PreId.
                    if (all[et.Current.Value.PreId].CurLevel >= et.Current.Value.PreLevel)
                    {
                        et.Current.Value.Unlocked = true;
                    }
                }
                else
                {
                    et.Current.Value.Unlocked = true;
                }
            }

            if (et.Current.Value.UnlockTalents.Count > 0)
            {
                var et2 = et.Current.Value.UnlockTalents.GetEnumerator();
                while (et2.MoveNext())
                {
                    List<string> un = et2.Current.Value;
                    for (int i = 0; i < un.Count; i++)
                    {
                        DoConnect(et.Current.Value, un[i], et2.Current.Key);
                    }
                }
            }
        }
    }

    #region 计算当前天赋产生的触发信息
    /// <summary>
    /// Only CurWpnType's talents produce triggers, and m_AllTalentData must contain that type.
    /// </summary>
    public void RefreshTrigger()
    {
        m_curTriggers.Clear();
        var et = m_AllTalentData[CurWpnType].GetEnumerator();
        while (et.MoveNext())
        {
            TalentItemData data = et.Current.Value;
            //该天赋被激活了
            if (data.CurLevel > 0)
            {
                bool hasSured = true;
                //主动的
                if (data.ActiveType == 0 || data.ActiveType == 1 && data.Activated)
                {
                    hasSured = false;
                    for (int i = 1; i <= 3; i++)
                    {
                        AddTrigger(data.CurId, i);
                    }
                }
                // Other leveled talents use only the slots listed in the row's surely column,
                // skipping negative entries.
                if (hasSured)
                {
                    List<int> sured = CSV.WpnTalent.getline(data.CurId).surely.toList();
                    for (int i = 0; i < sured.Count; i++)
                    {
                        int surY = sured[i];
                        if (surY < 0)
                            continue;
                        AddTrigger(data.CurId, surY);
                    }
                }
            }
        }
        AnalyzeEternalEffects();
    }

    private void AddTrigger(string CurId, int conId)
    {
        // Reads the integer column Con1_ID to Con3_ID of the talent's current-level row, where -1
        // means the slot has no condition. Several talents may share one condition id, so triggers
        // are grouped in lists.
        int condId = CSV.WpnTalent.Instance().getintById(CurId, string.Format("Con{0}_ID", conId));
        if (condId != -1)
        {
            if (m_curTriggers.ContainsKey(condId))
            {
                m_curTriggers[condId].Add(new TrigData(CurId, conId));
            }
            else
            {
                List<TrigData> datas = new List<TrigData>();
                m_curTriggers.Add(condId, datas);
                m_curTriggers[condId].Add(new TrigData(CurId, conId));
            }
        }
    }

    /// <summary>
    /// Recomputes every permanent effect from scratch. Accumulators are cleared and talent CDs are
    /// reset before the triggers are walked, and UpdataAllSkillTalentCd runs only after all effects
    /// have set their values.
    /// </summary>
    private void AnalyzeEternalEffects()
    {

        m_eternalAttDic.Clear();
        m_eternalAttrs.Clear();
        m_birgInheritAttrBags.Clear();
        perkMag.InitAllSkillTalentCd();

        var et = m_curTriggers.GetEnumerator();
        while (et.MoveNext())
        {
            var item = et.Current.Value;
            for (int i = 0; i < item.Count; i++)
            {
                for (int j = 0; j < item[i].Effects.Count; j++)
                {
                    EternalEffectData(item[i].Effects[j], ref m_eternalAttDic);
                }
            }
        }

        var et2 = m_eternalAttDic.GetEnumerator();
        while (et2.MoveNext())
        {
            m_eternalAttrs.Add(new PlayerAttrFactory.BagAttr(et2.Current.Key, et2.Current.Value));
        }
        perkMag.UpdataAllSkillTalentCd();
    }

    /// <summary>
    /// Arguments are '|' separated, except SkillFsmValue, which uses '^'. An argument with too few
    /// parts throws on indexing.
    /// </summary>
    private void EternalEffectData(TrigEffect _eff, ref Dictionary<string, float> AttDic)
    {
        debug.log(isdebug,"执行实际的永久提升效果  类型ID ", (int)_eff.EffectType, " 效果 ", GameUtils.toString(_eff.EffectType), " 参数 ", _eff.EffectArg);
        switch (_eff.EffectType)
        {
            case WpnTrigEff.DelSkill:
                var delSkillId = StringTool.toInt(_eff.EffectArg);
                debug.log(isdebug,"删除技能", delSkillId);
                perkMag.LoseSkill(delSkillId);
                break;
            case WpnTrigEff.GetSkill:
                // Format "skillId" or "skillId|talentKey". With a key, that talent of the current
                // type records the granted skill id.
                var arg1 = StringTool.toSplit(_eff.EffectArg, '|');
                var getSkillId = StringTool.toInt(arg1[0]);
                debug.log(isdebug,"获得技能", getSkillId);
                perkMag.TalentAddSkill(getSkillId);
                //设置天赋技能对应的slot
                if (arg1.Length > 1)
                {
                    m_AllTalentData[CurWpnType][arg1[1]].SkillId = getSkillId;
                    debug.log(isdebug,"slot: " + arg1[1]);
                }
                break;
            case WpnTrigEff.SkillMax:
                var arg2 = StringTool.toSplit(_eff.EffectArg, '|');
                var szskId = StringTool.toInt(arg2[0]);
                var maxValue = StringTool.toInt(arg2[1]);
                perkMag.TalentSetSkillMaxuseCounter(szskId, maxValue);
                debug.log(isdebug,"设置技能最大次数", arg2);
                break;
            case WpnTrigEff.SkillCod:
                var arg3 = StringTool.toSplit(_eff.EffectArg, '|');
                var cdSkillId = StringTool.toInt(arg3[0]);
                var cdValue = StringTool.toFloat(arg3[1]);
                perkMag.TalentSetSkillCd(cdSkillId, cdValue);
                debug.log(isdebug,"设置技能CD ", arg3);
                break;
            case WpnTrigEff.InheritAttr:
                // Format "target|source|ratio": adds the player's current source value times ratio
                // to the target total. Example: a source of 200 with ratio 0.1 adds 20.
                var arg4 = StringTool.toSplit(_eff.EffectArg, '|');
                if (arg4.Length > 0)
                {
                    debug.log(isdebug,"设置继承属性", arg4);
                    if (!AttDic.ContainsKey(arg4[0]))
                    {
                        AttDic.Add(arg4[0], 0);
                    }
                    var key = arg4[0];
                    var key1 = arg4[1];
                    float arg = StringTool.toFloat(arg4[2]);
                    float add = playerMag.m_Strategy.GetTypeAttrValue(key1) * arg;
                    float value = AttDic[key];
                    AttDic[key] = add + value;
                }
                break;
            case WpnTrigEff.AttrEternal:
                var arg5 = StringTool.toSplit(_eff.EffectArg, '|');
                debug.log(isdebug,"设置永久属性", arg5);
                if (!AttDic.ContainsKey(arg5[0]))
                {
                    AttDic.Add(arg5[0], 0);
                }
                // The invariant culture parses the decimal point the same way under any system
                // locale.
                AttDic[arg5[0]] += float.Parse(arg5[1], System.Globalization.CultureInfo.InvariantCulture);
                break;
            case WpnTrigEff.SkillFsmValue:
                var arg6 = StringTool.toSplit(_eff.EffectArg, '^');
                debug.log(isdebug,"对技能的释放物体进行属性修正", arg6);
                perkMag.TalentSetReleaseObjFsmValue(StringTool.toInt(arg6[0]), arg6[1]);
                break;
            case WpnTrigEff.BattleInheritAttr:
                // Format "inherit|source|ratio" with 1-based attribute positions, so "3|1|0.5"
                // gives InheritId 2 and SourceId 0. Bags only take effect later, in
                // BattleInheritAttr.
                var arg7 = StringTool.toSplit(_eff.EffectArg, '|');
                BirgInheritAttrBag cBag = new BirgInheritAttrBag();
                cBag.InheritId = StringTool.toInt(arg7[0]) - 1;
                cBag.SourceId = StringTool.toInt(arg7[1]) - 1;
                cBag.Proportion = StringTool.toFloat(arg7[2]);
                m_birgInheritAttrBags.Add(cBag);
                break;
            default:
                break;
        }
    }

    #endregion

    #region 被动属性值相关

    //技能升级的时候，需要修改CD相应的部分
    public void ResetTrigger()
    {
        // The eternal attributes must be rebuilt before the player's talent bag is reset from
        // them.
        RefreshTrigger();
        DoEternalEffect();
    }

    public static List<PlayerAttrFactory.BagAttr> staticEternalAttrs = new List<PlayerAttrFactory.BagAttr>();

    public void DoEternalEffect()
    {
        AddEternalAttr();
    }

    private List<BirgInheritAttrBag> m_birgInheritAttrBags = new List<BirgInheritAttrBag>();


    /// <summary>
    /// 添加永久属性
    /// </summary>
    private void AddEternalAttr()
    {
        // The talent bag is rebuilt from the current eternal attributes, so bonuses of removed
        // talents are dropped.
        playerMag.m_Strategy.WeaponResetTalent();
    }

    #endregion
    /// <summary>
    /// 升级一天赋 ，传过来的参数是 按下了 升级天赋的数据
    /// </summary>
    public void UpdateTalentData(TalentItemData _data)
    {
        // The talent's level changes first, so the rebuilt triggers read its new level.
        _data.Upgrade();
        ResetTrigger();
        vp_GlobalEvent.Send("RefreshWpnForge");
    }

    /// <summary>
    /// Callback handed to every TalentItemData built in InitAllTalentData. A change to the gate
    /// talent can alter any talent's unlock state, so the whole type is refreshed. Otherwise only
    /// the talents registered for the new level are checked and lit, and the unlock event is sent
    /// once.
    /// </summary>
    private void OnTalentUpdate(TalentItemData _data)
    {
        if (_data.PreGrade == 0)
        {
            RefreshSingleWpnTalent(_data.WpnType);
        }
        else if (_data.UnlockTalents.Count > 0 && _data.UnlockTalents.ContainsKey(_data.CurLevel))
        {
            bool lighting = false;
            List<string> li = _data.UnlockTalents[_data.CurLevel];
            for (int i = 0; i < li.Count; i++)
            {
                TalentItemData _target = m_AllTalentData[_data.WpnType][li[i]];
                if (m_talentProData[_data.WpnType].CurLevel >= _target.PreGrade)
                {
                    _target.Unlocked = true;
                    DoConnnectUnlock(_data, _target);
                    if (!lighting)
                    {
                        lighting = true;
                    }
                }
                else
                {
                    _target.Unlocked = false;
                }
            }
            if (lighting)
            {
                vp_GlobalEvent.Send("TalentItemUnlock");
            }
        }
    }

    /// <summary>
    /// 重置所有天赋
    /// </summary>
    public void ResetAllTalent(int _type)
    {
        debug.log(isdebug,"重置所有天赋");
        var all = m_AllTalentData[_type];
        var et = all.GetEnumerator();
        while (et.MoveNext())
        {
            et.Current.Value.Reset();
        }
        m_talentProData[_type].Reset();
        RefreshSingleWpnTalent(_type);

        // Resets the type's talent points in SaveManager, then removes skills granted by that
        // type's talents.
        Singleton<SaveManager>.Instance.ResetTalentPoint(_type);

        perkMag.LoseWpnTypeSkill(_type);

        vp_GlobalEvent.Send("ResetTalent");
        vp_GlobalEvent.Send("RefreshWpnForge");

        // Triggers exist only for the current type, so other types need no rebuild.
        if (_type == CurWpnType)
        {
            ResetTrigger();
        }
    }

    /// <summary>
    /// 一键映射天赋
    /// </summary>
    public void TalentMap(int _id)
    {
        // levels and talents are parallel lists: levels[i] is the level set for talents[i].
        CSV.TalentMap.line aTMline = CSV.TalentMap.getline(_id);
        var type = aTMline.wpnType;
        int sumLevel = 0;
        for (int i = 0; i < aTMline.levels.Count; i++)
        {
            sumLevel += aTMline.levels[i];
        }
        // The type's total points must cover the sum of all target levels. The success tip is
        // shown before the mapping is applied.
        if (Singleton<SaveManager>.Instance.GetTalentTotalPoint(type) < sumLevel)
        {
            GameUtils.ShowTips("天赋点数不足！无法进行天赋映射！");
            return;
        }
        else
        {
            GameUtils.ShowTips("天赋映射已成功，请前往查看");
        }

        debug.log(isdebug,"一键映射天赋");

        var all = m_AllTalentData[type];
        var et = all.GetEnumerator();
        while (et.MoveNext())
        {
            et.Current.Value.Reset();
        }
        m_talentProData[type].Reset();
        Singleton<SaveManager>.Instance.ResetTalentPoint(type);
        perkMag.LoseWpnTypeSkill(type);
        int _ParamVal = 0;//给入参用的，相当于一个空项
        for (int i = 0; i < aTMline.talents.Count; i++)
        {
            TalentItemData _TalentItemData;
            // Ids not present for the type are skipped without notice.
            if (all.TryGetValue(aTMline.talents[i], out _TalentItemData))
            {
                _TalentItemData.SetLevel(aTMline.levels[i], ref _ParamVal);
            }
        }

        RefreshSingleWpnTalent(type);

        vp_GlobalEvent.Send("RefreshWpnForge");
        if (type == CurWpnType)
        {
            ResetTrigger();

            vp_GlobalEvent.Send("ResetTalent");
        }
    }

    /// <summary>
    /// Searches only the current weapon type; a missing id is just logged.
    /// </summary>
    public void ActivateTalent(string _id, bool _activate)
    {
        if (m_AllTalentData[CurWpnType].TryGetValue(_id, out var talent))
        {
            talent.Activate(_activate);
            ResetTrigger();
        }
        else
        {
            debug.log("没有id为: " + _id + "的天赋");
        }
    }

    bool NeedNotify()
    {
        // True when PlayerEquipMgr reports that building or forging is possible.
        bool cnd = Singleton<PlayerEquipMgr>.Instance.CanBuild() || Singleton<PlayerEquipMgr>.Instance.CanForge();
        debug.log(string.Format("{0}", cnd ? "需要通知铁匠" : "不需要通知铁匠"));
        return cnd;
    }


    /// <summary>
    /// Applies bags in list order, each reading source and target after earlier bags have written,
    /// so chained bags stack. Example: source 100, proportion 0.2 and target 50 give 70.
    /// </summary>
    public void BattleInheritAttr(ref Attr attr)
    {
        for (int i = 0; i < m_birgInheritAttrBags.Count; i++)
        {
            var curbag = m_birgInheritAttrBags[i];
            var InheritAttr = attr[curbag.InheritId];
            var SourceAttr = attr[curbag.SourceId];
            attr[curbag.InheritId] = (float)SourceAttr * curbag.Proportion + (float)InheritAttr;
            // Logging here is switched off by the false flag.
            debug.logs(false,attr, (attrs) =>
            {
                debug.log("计算战斗天赋叠加属性", attrs[curbag.InheritId] + "=" + SourceAttr + "*" + curbag.Proportion + "+" + InheritAttr);
            });
        }
    }

    public void OnApplicationPause(bool isfocus)
    {

    }

    public void OnApplicationFocus(bool isfocus)
    {

    }
}

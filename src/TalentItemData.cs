/*
 * Represents one node of a weapon talent tree, built from the WpnTalent row "<KeyId>01" plus the
 * saved level. Row ids are KeyId followed by a two-digit level, so CurId follows the current
 * level's row, and level 0 uses row 01. Upgrade, SetLevel and Reset change the level and persist
 * it; the first two also deduct talent points and update skill levels for active talents. The
 * parameterless constructor builds a placeholder marked invalid.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System;
using CSV;
using UnityEngine;

public class TalentItemData
{
    public string KeyId;
    public string CurId;
    public int CurLevel;
    public int SkillId;
    public List<WpnTalent.line> LevelData;
    public Dictionary<int, List<string>> UnlockTalents; //解锁的后续天赋树节点
    public Dictionary<int, bool> Dirs; //@0 1 2 对应前置节点方向 connect 对应 为true

    public bool Unlocked;
    public bool Valid;
    public string Name;
    public int ActiveType;
    public bool Activated;
    public int WpnType;
    public string Atlas;
    public string Icon;
    public string PreId;
    public int PreLevel;
    public int PreGrade;
    public int X;
    public int Y;
    public Action<TalentItemData> UpdateCb;

    public class ConStat
    {
        public int Dir;
        public bool Unlocked;

        public ConStat(int _dir, bool _unlocked = false)
        {
            this.Dir = _dir;
            this.Unlocked = _unlocked;
        }
    }

    public TalentItemData(string _id, Action<TalentItemData> _cb)
    {
        this.KeyId = _id;
        this.UpdateCb = _cb;
        this.CurLevel =
            Singleton<SaveManager>.Instance.GetTalentLevel(KeyId); //获取当前某个天赋key 保存的等级 用来设置天赋节点的等级（1 2 3级） curlevel是当前天赋等级
        // Level 0 still maps to row 01: key "A" at level 0 gives "A01", and at level 3 gives
        // "A03".
        this.CurId = string.Format("{0}{1:D2}", KeyId, this.CurLevel <= 0 ? 1 : this.CurLevel);
        this.LevelData = new List<WpnTalent.line>();
        this.UnlockTalents = new Dictionary<int, List<string>>();
        this.Dirs = new Dictionary<int, bool>();
        this.Valid = true;
        this.Unlocked = false;

        WpnTalent.line data = WpnTalent.getline(string.Format("{0}{1:D2}", _id, 1)); //1级的ID
        this.Name = data.Name;
        this.ActiveType = data.Active; //1主动技能 0被动技能 
        if (this.ActiveType == 1)
        {
            //如果类型是主动技能
            this.SkillId = data.ActiveSkillId;
            this.Activated =
                PerkManager.TalentGetSaveUseActivateSkill(this.SkillId); //取出的是当前保存或启用的技能 返回是否已设置启用技能标签
        }
        else
        {
            this.Activated = false; // 被动技能都是false
        }

        this.WpnType = data.WpnType;
        this.Atlas = data.Atlas;
        this.Icon = data.Icon; //新增
        // PreID ends in a two-digit level. Everything before it is the prerequisite key and the
        // last two digits the required level; an empty PreID gives no prerequisite and level 0.
        // int.Parse throws if those two characters are not digits.
        this.PreId = GameUtils.CsvFieldNotEmpty(data.PreID) ? data.PreID.Substring(0, data.PreID.Length - 2) : string.Empty; //001001 如果PreID不为空 则PreId是 001 组合起来是 001001
        this.PreLevel = GameUtils.CsvFieldNotEmpty(data.PreID) ? int.Parse(data.PreID.Substring(data.PreID.Length - 2, 2)) : 0; //前置需求等级 如 01
        this.PreGrade = data.PreGrade;
        // Both grid coordinates are shifted to zero-based positions.
        this.X = data.Number -1 ; //排序 从1开始 所以排序程度X要-1 
        this.Y = GameUtils.RowTranslate(data.PreGrade) -1; //根据前置序号定位列数
    }

    public TalentItemData()
    {
        this.Valid = false;
        this.Dirs = new Dictionary<int, bool>();
    }

    public void Upgrade()
    {
        // The pre-increment saves the new level. Each upgrade costs one talent point of this
        // weapon type.
        Singleton<SaveManager>.Instance.SaveTalentLevel(this.KeyId, ++this.CurLevel);
        this.CurId = string.Format("{0}{1:D2}", this.KeyId, this.CurLevel);
        Singleton<SaveManager>.Instance.ChangeTalentPoint(this.WpnType, -1);
        if (this.ActiveType == 1)
        {
            GameUtils.GetModule<PerkManager>().TalentSetSkillLevel(this.SkillId, CurLevel);
        }

        if (this.UpdateCb != null)
        {
            this.UpdateCb(this);
        }
    }

    public void SetLevel(int _lv, ref int _activeSlot)
    {
        this.CurLevel = _lv;
        Singleton<SaveManager>.Instance.SaveTalentLevel(this.KeyId, this.CurLevel);
        this.CurId = string.Format("{0}{1:D2}", this.KeyId, this.CurLevel);
        // Deducts the whole level at once, so setting level 3 removes 3 points. Active talents
        // also take a skill slot, and the caller's counter is incremented before use, so a counter
        // starting at 0 assigns slot 1.
        Singleton<SaveManager>.Instance.ChangeTalentPoint(this.WpnType, -this.CurLevel);
        if (this.ActiveType == 1)
        {
            var perks = GameUtils.GetModule<PerkManager>();
            perks.TalentSetSkillLevel(this.SkillId, CurLevel);
            perks.InstallSkill(this.WpnType, this.SkillId, ++_activeSlot);
        }
    }

    /// <summary>
    /// Clears the level and unlock state but refunds no points and leaves Activated unchanged.
    /// </summary>
    public void Reset()
    {
        this.CurLevel = 0;
        this.Unlocked = false;
        Singleton<SaveManager>.Instance.SaveTalentLevel(this.KeyId, CurLevel);
        this.CurId = string.Format("{0}{1:D2}", this.KeyId, 1);
    }

    public void Activate(bool _activate)
    {
        // Passive talents ignore the request and stay inactive.
        if (this.ActiveType == 1)
        {
            this.Activated = _activate;
        }
    }
}

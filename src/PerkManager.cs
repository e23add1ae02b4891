/*
 * Runs the player's perk skills. It holds the current weapon's installed skill ids, which are the
 * same array as PerkSave's layout, plus a cache of SkillInfo objects per id, and it delegates
 * persistence to PerkSave. getSkillInfo creates skill objects on demand, so looking up any id,
 * including 0 for an empty slot, adds a cached entry and records it as acquired. OnModuleInit
 * syncs the weapon type from the equipment save and OnModulePrepared equips the current weapon's
 * skills. Each update ticks installed skills, runs UseSkill and writes the save if the static
 * isSave flag is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PerkManager : IGameModule {
    public bool isdebug {
        get {
            return DebugUI.perkManager;
        }
    }
    //保存的数据
    Perk.PerkSave saveData;
    /// <summary>
    /// Loaded on first access, so reads before OnModuleInit still get the saved instance.
    /// </summary>
    public Perk.PerkSave SaveData {
        get {
            if (saveData == null) {
                saveData = Perk.PerkSave.Loads();
            }
            return saveData;
        }
        set { saveData = value; }
    }
    //武器逻辑
    public WeaponManager weaponMag;
    //技能使用逻辑
    public Perk.UseSkill useSkill;
    //当前装备的技能信息
    int[] curInstallSkillInfo;
    //全部的技能信息   技能id，技能的值
    public Dictionary<int, Perk.SkillInfo> SkillList = new Dictionary<int, Perk.SkillInfo>();

    public void OnModuleInit() {
        // The equipment save's weapon type overrides the perk save's own value and is written back
        // at once. UseSkill is created here, before OnModuleUpdate needs it.
        SaveData.CurWpnType = PlayerEquipMgr.GetSaveCurWpnType();
        SaveData.Save();
        useSkill = new Perk.UseSkill(this);
    }

    public void OnModuleResetData() {
    }

    //触发器触发逻辑
    public WpnTriggerMgr WpnTriggerMgr;

    public void OnModulePrepared() {
        weaponMag = GameUtils.GetModule<WeaponManager>();
        WpnTriggerMgr = Singleton<WpnTriggerMgr>.Instance;
        PlsyerStrategy = GameUtils.GetModule<PlayerManager>().m_Strategy;
        // CurInstallSkillInfo becomes the very array PerkSave stores for this weapon, so in-place
        // slot edits here are what gets saved.
        CurInstallSkillInfo = SaveData.SwitchWeapon(SaveData.CurWpnType);
        EquipPerk();
    }

    public void OnModuleInitComplete() {
        EquipPerk();
    }

    //玩家的属性
    public AttrStrategy PlsyerStrategy;

    public Player m_player {
        get {
            return GameUtils.Hero;
        }
    }

    //当前装备的技能Id;为0时表示未装备技能
    public int[] CurInstallSkillInfo {
        get {
            return curInstallSkillInfo;
        }
        set {
            debug.log(isdebug, "装备技能", value);
            curInstallSkillInfo = value;
        }
    }

    public void OnModuleUpdate() {
        // Every slot is looked up, empty ones included; only skills flagged installed with a
        // positive id get Updata. Save then writes to disk only if isSave was set since the last
        // write.
        for (int i = 0; i < CurInstallSkillInfo.Length; i++) {
            int skillid = CurInstallSkillInfo[i];
            Perk.SkillInfo info = getSkillInfo(skillid);
            if (info.isInstall && (info.Id > 0)) {
                info.Updata();
            }
        }
        useSkill.useSkill();
        Save();
    }

    public void OnModuleQuit() {
    }

    public void OnApplicationPause(bool isfocus) {
        CloseActivation();
    }

    public void OnApplicationFocus(bool isfocus) {
    }

    /// <summary>
    /// Static so PerkSave, which has no reference to the manager, can flag changes; Save clears it
    /// before writing.
    /// </summary>
    public static bool isSave = false;
    public void Save() {
        if (isSave) {
            isSave = false;
            SaveData.Save();
        }
    }

    /// <summary>
    /// 通知UI更新
    /// </summary>
    public void UpdataUi() {
        if (GameUtils.BattleUi != null) {
            GameUtils.BattleUi.ResetSkill();
        }
    }

    /// <summary>
    /// 设置技能等级
    /// </summary>
    /// <param name="skillId"></param>
    /// <param name="level"></param>
    void SetSkillLevel(int skillId, int level) {
        getSkillInfo(skillId).SetLevel(level);
    }

    /// <summary>
    /// 装备技能
    /// </summary>
    void EquipPerk() {
        for (int i = 0; i < CurInstallSkillInfo.Length; i++) {
            // Each id is passed together with its own slot, so InstallSkill always takes its
            // re-equip branch here and only calls Equip again. That is why running this in both
            // OnModulePrepared and OnModuleInitComplete does not move anything.
            if (CurInstallSkillInfo[i] > 0)
                InstallSkill(CurInstallSkillInfo[i], i);
        }
    }

    /// <summary>
    /// 生成技能
    /// </summary>
    /// <param name="id"></param>
    Perk.SkillInfo CreatorSkill(int id, PerkManager perk) {
        // A plain SkillInfo remains when the CSV use type matches none of the three kinds; Init
        // runs on whichever object was chosen.
        Perk.SkillInfo skillInfo = new Perk.SkillInfo();
        var line = CSV.Skills.getline(id);
        switch (ObscuredTool.toEnum<Perk.SkillUseType>(line.useType)) {
            case Perk.SkillUseType.direct:
                skillInfo = new Perk.DirectSkillInfo();
                break;

            case Perk.SkillUseType.activate:
                skillInfo = new Perk.ActivateSkillInfo();
                break;

            case Perk.SkillUseType.passivity:
                skillInfo = new Perk.PassivitySkillInfo();
                break;
        }
        skillInfo.Init(id, perk);
        return skillInfo;
    }

    /// <summary>
    /// 添加技能
    /// </summary>
    /// <param name="skillid"></param>
    Perk.SkillInfo AddSkill(int skillid) {
        debug.log(isdebug, "添加技能", skillid);
        // New ids are created, cached and recorded as acquired in PerkSave.
        if (!SkillList.ContainsKey(skillid)) {
            Perk.SkillInfo info = CreatorSkill(skillid, this);
            SkillList.Add(skillid, info);
            SaveData.AddSkillId(skillid);
            return info;
        } else {
            var info = SkillList[skillid];
            info.Resets();
            return info;
        }
    }

    /// <summary>
    /// 装备技能
    /// </summary>
    /// <param name="skillId"></param>
    /// <param name="pos"></param>
    void InstallSkill(int skillId, int pos) {
        // When the slot already holds the id, only Equip runs. Otherwise the occupant is unloaded,
        // the new skill is equipped, its earlier slot is cleared and the save is flagged. For
        // example, moving skill 7 from slot 1 to slot 3 leaves slot 1 at 0 and slot 3 at 7, and
        // the former slot-3 skill is unloaded.
        if (skillId != CurInstallSkillInfo[pos]) {
            Perk.SkillInfo install_info = getSkillInfo(skillId);
            //卸载当前位置装备技能
            Perk.SkillInfo dev_info = getSkillInfo(CurInstallSkillInfo[pos]);
            debug.log(isdebug, "装备一个技能到指定位置", skillId, pos, install_info);

            dev_info.Unload();
            install_info.Equip(SaveData.CurWpnType, pos);
            //清理之前装备的技能
            for (int i = 0; i < CurInstallSkillInfo.Length; i++) {
                if (CurInstallSkillInfo[i] == skillId) {
                    CurInstallSkillInfo[i] = 0;
                    break;
                }
            }
            //刷新正确的技能
            CurInstallSkillInfo[pos] = skillId;
            //保存
            SaveData.InstallSkilll(skillId, pos);
            UpdataUi();
        } else {
            Perk.SkillInfo dev_info = getSkillInfo(skillId);
            dev_info.Equip(SaveData.CurWpnType, pos);
            debug.log(isdebug, "技能是装备好的,激活他", skillId, pos, dev_info);
        }
    }

    /// <summary>
    /// 获取技能信息
    /// </summary>
    /// <param name="skillid"></param>
    Perk.SkillInfo getSkillInfo(int skillid) {
        Perk.SkillInfo info;
        // An unknown id, including 0, is built through AddSkill, so a lookup always yields an
        // entry.
        if (SkillList.TryGetValue(skillid, out info)) {
            return info;
        } else {
            return AddSkill(skillid);
        }
    }

    /// <summary>
    /// 装备一个技能到当前武器的指定位置，如果该技能已装备在其他位置，那么将其卸载，并装备到新位置
    /// </summary>
    /// <param name="type"></param>
    /// <param name="skillId"></param>
    /// <param name="pos"></param>
    public void InstallSkill(int type, int skillId, int pos) {
        // For another weapon only the stored layout changes: the skill leaves its first old slot
        // and goes into pos. No SkillInfo is unloaded or equipped, because that weapon is not
        // active.
        if (SaveData.CurWpnType == type) {
            InstallSkill(skillId, pos);
        } else {
            //获取数据
            int[] skillids = SaveData.GetWeapon(type);

            for (int i = 0; i < skillids.Length; i++) {
                if (skillids[i] == skillId) {
                    skillids[i] = 0;
                    break;
                }
            }
            //写入数据
            SaveData.InstallSkillAll[type] = skillids;
            //保存数据
            SaveData.InstallSkilll(type, skillId, pos);
            //标记保存
            isSave = true;
        }
    }

    #region 激活/禁用 技能

    /// <summary>
    /// 失去技能
    /// </summary>
    /// <param name="skillid"></param>
    public void LoseSkill(int skillid) {
        debug.log(isdebug, "失去技能", skillid);
        // Lose runs on the skill object, then PerkSave drops the id from the acquired list and
        // clears it from every layout before the current slots are checked.
        getSkillInfo(skillid).Lose();
        SaveData.LoseSkill(skillid);
        for (int i = 0; i < CurInstallSkillInfo.Length; i++) {
            if (CurInstallSkillInfo[i] == skillid) {
                CurInstallSkillInfo[i] = 0;
                break;
            }
        }
        UpdataUi();
    }
    /// <summary>
    /// 失去当前武器的所有技能
    /// </summary>
    public void LoseWpnTypeSkill(int type) {
        // For the current weapon, every slot's skill is lost and the layout is replaced with a
        // fresh InitSkill array. SwitchWeapon must run after that replacement so
        // CurInstallSkillInfo follows the new array rather than the old one. Cached skills of this
        // weapon type are then dropped, and the starting skill is equipped again.
        if (SaveData.CurWpnType == type) {
            //失去技能
            debug.log(isdebug, "失去当前武器技能全部");
            for (int i = 0; i < CurInstallSkillInfo.Length; i++) {
                int skillid = CurInstallSkillInfo[i];
                Perk.SkillInfo info = getSkillInfo(skillid);
                info.Lose();
            }
            //通知活得技能的武器信息
            SaveData.LoseWpnTypeSkill(type);
            //将该武器技能的数据回归到初始状态
            CurInstallSkillInfo = SaveData.SwitchWeapon(type);
            //处理武器的技能类型
            DisposeWpnTypeSkill(type);
            EquipPerk();
            UpdataUi();
        } else {
            //获取已装备技能
            int[] skillids = SaveData.GetWeapon(type);
            // GetWeapon creates a missing layout, and with it the starting skill, before that
            // skill is lost here.
            for (int i = 0; i < skillids.Length; i++) {
                Perk.SkillInfo info = getSkillInfo(skillids[i]);
                info.Lose();
            }
            SaveData.LoseWpnTypeSkill(type);
            DisposeWpnTypeSkill(type);
        }
    }

    /// <summary>
    /// 处理武器技能类型
    /// </summary>
    /// <param name="type"></param>
    void DisposeWpnTypeSkill(int type) {
        // Keys are copied first because removing from a Dictionary while enumerating it throws. A
        // removed entry is rebuilt fresh on its next lookup.
        List<int> list = new List<int>(SkillList.Keys);

        for (int i = 0; i < list.Count; i++) {
            int k = list[i];
            var line = CSV.Skills.getline(k);
            if ((int)line.wpnType == type) {
                SkillList.Remove(k);
                debug.log(isdebug, "删除技能", k);
            }
        }
    }

    /// <summary>
    /// 切换武器
    /// 1应答当前武器技能可使用
    /// 2切换武器数据
    /// 3切换当前武器技能为可用
    /// 4重新装备技能
    /// </summary>
    public void SwitchWeapon(int type) {
        //卸载技能
        for (int i = 0; i < CurInstallSkillInfo.Length; i++) {
            // The old weapon's skills are disused before the swap; after it, the new weapon's
            // skills are reset and equipped through the re-equip branch.
            Perk.SkillInfo info = getSkillInfo(CurInstallSkillInfo[i]);
            info.Disuse();
        }

        //切换武器，返回技能
        CurInstallSkillInfo = SaveData.SwitchWeapon(type);

        //激活技能
        for (int i = 0; i < CurInstallSkillInfo.Length; i++) {
            Perk.SkillInfo info = getSkillInfo(CurInstallSkillInfo[i]);
            info.Resets();
        }
        //装备技能
        EquipPerk();
        UpdataUi();
    }

    /// <summary>
    /// 禁用装备技能
    /// </summary>
    public void CloseActivation() {
        // OnApplicationPause calls this whatever its flag value.
        for (int i = 0; i < CurInstallSkillInfo.Length; i++) {
            Perk.SkillInfo info = getSkillInfo(CurInstallSkillInfo[i]);
            info.Disuse();
        }
        UpdataUi();
    }

    #endregion 激活/禁用 技能

    #region 获取

    /// <summary>
    /// 获取技能信息
    /// </summary>
    /// <param name="skillid"></param>
    public Perk.SkillInfo GetSkillInfo(int skillid) {
        Perk.SkillInfo info = getSkillInfo(skillid);
        return info;
    }

    /// <summary>
    /// 获取当前武器装备的技能//如果为0，那么说明该技能位为空
    /// </summary>
    /// <param name="No"></param>
    public int GetInstallSkillId(int No) {
        // 0 means the slot is empty; No must be a valid index into the current array.
        int id = -1;
        id = CurInstallSkillInfo[No];
        return id;
    }

    public int GetInstallSkillId(int type, int No) {
        int id = -1;
        if (SaveData.CurWpnType == type) {
            id = GetInstallSkillId(No);
        } else {
            // Another weapon's layout comes from GetWeapon, which creates it, granting its
            // starting skill, if missing.
            id = SaveData.GetWeapon(type)[No];
        }
        return id;
    }

    /// <summary>
    ///  获取当前武器装备的技能信息//如果为0，那么说明该技能位为空 会自动创建一个技能数据
    /// </summary>
    /// <param name="No"></param>
    public Perk.SkillInfo GetInstallSkillInfo(int No) {
        Perk.SkillInfo info = getSkillInfo(CurInstallSkillInfo[No]);
        return info;
    }

    #endregion 获取

    #region 天赋监听事件

    /// <summary>
    /// 通过天赋监听，使用可装备技能
    /// </summary>
    /// <param name="skillid"></param>
    public static bool TalentGetSaveUseActivateSkill(int skillid) {
        // Direct skills are always usable. Activate skills are usable only if listed as activated
        // in the save, and any other use type is not. Being static, it reads the save through
        // Loads.
        int type = (int) CSV.Skills.getline(skillid).useType;
        //直接使用的技能，一定为真
        //只有激活类技能，才能激活，
        if (type == (int) Perk.SkillUseType.direct) {
            return true;
        } else if (type == (int) Perk.SkillUseType.activate) {
            return Perk.PerkSave.Loads().GetUseActivateSkill(skillid);
        }
        //被动技能，一定为假
        else {
            return false;
        }
    }

    Dictionary<string, DateTime> m_simpleCdList = new Dictionary<string, DateTime>();

    /// <summary>
    /// Cooldown per name, by wall clock. The first call for a name records the time and returns
    /// true. Later calls succeed, and restart the timer, only once _cd seconds have passed. With
    /// _cd 5, calls at 0 s, 3 s and 6 s return true, false and true, and the 3 s call does not
    /// restart the timer.
    /// </summary>
    public bool TalentIsSimpleSkillOk(string _name, float _cd) {
        if (m_simpleCdList.ContainsKey(_name)) {
            double lastTime = DateTime.Now.Subtract(m_simpleCdList[_name]).TotalSeconds;
            if (lastTime >= _cd) {
                m_simpleCdList[_name] = DateTime.Now;
            } else {
                return false;
            }
        } else {
            GameUtils.AddOrSet(m_simpleCdList, _name, DateTime.Now);
        }
        return true;
    }

    /// <summary>
    /// 天赋添加技能
    /// </summary>
    /// <param name="skillid"></param>
    public void TalentAddSkill(int skillid) {
        debug.log(isdebug, "添加技能", skillid);
        Perk.SkillInfo info = getSkillInfo(skillid);
        // Only disables the skill when it is both installed and in use; looking it up creates its
        // entry if missing.
        if (info.isInstall && info.isInUse) {
            info.Disuse();
        }
    }

    public void TalentSetSkillLevel(int skillId, int level) {
        SetSkillLevel(skillId, level);
    }

    /// <summary>
    /// 重置技能冷却
    /// </summary>
    public void InitAllSkillTalentCd() {
        // Skipped during battle; entries with key 0, which come from empty slots, are left alone.
        if (GameUtils.InBattle)
            return;

        debug.log(isdebug, "重置全部技能的CD");
        var ive = SkillList.GetEnumerator();
        while (ive.MoveNext()) {
            if (ive.Current.Key > 0) {
                ive.Current.Value.ResetTalentCd();
            }
        }
    }

    /// <summary>
    /// 重置技能冷却
    /// </summary>
    public void UpdataAllSkillTalentCd() {
        // Same guard and key filter as InitAllSkillTalentCd, but calls ResetUpdataCd.
        if (GameUtils.InBattle)
            return;
        debug.log(isdebug, "重置全部技能的CD");
        var ive = SkillList.GetEnumerator();
        while (ive.MoveNext()) {
            if (ive.Current.Key > 0) {
                ive.Current.Value.ResetUpdataCd();
            }
        }
    }

    /// <summary>
    /// 修改技能冷却
    /// </summary>
    public void TalentSetSkillCd(int id, float time) {
        Perk.SkillInfo info = getSkillInfo(id);
        info.SetTalentCd(time);
        debug.log(isdebug, "修改总的CD值", id, info.dataCd, "天赋", info.TalentCd, "修改后", info.CurCd, time);
    }

    public void TalentSetSkillMaxuseCounter(int id, int Counter) {
        getSkillInfo(id).MaxuseCounter = Counter;
        debug.log(isdebug, "修改最大使用次数", id, getSkillInfo(id).MaxuseCounter, Counter);
    }

    /// <summary>
    /// 修改技能CD延时
    /// </summary>
    public void TalentSetSkillTemporaryCd(int id, float time) {
        Perk.SkillInfo info = getSkillInfo(id);
        // Adds directly to the current cooldown, whereas TalentSetSkillCd goes through
        // SetTalentCd.
        info.CurCd += time;
        debug.log(isdebug, "修改临时的CD值", id, info.CurCd, time);
    }

    /// <summary>
    /// 修改当前技能使用后往fsm传递的值
    /// </summary>
    /// <param name="id"></param>
    /// <param name="v"></param>
    public void TalentSetReleaseObjFsmValue(int id, string v) {
        Perk.SkillInfo info = getSkillInfo(id);

        info.SetReleaseObjFsmValue(v);
    }

    #endregion 天赋监听事件
}

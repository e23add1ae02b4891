/*
 * Persists the perk state: the current weapon type, a six-slot skill layout per weapon type, the
 * acquired skill ids and the activated equippable skill ids. Each field has its own SaveGame key,
 * built from the InstallSkillId save key number plus a digit. Load keeps the current field value
 * when a key is missing. Most mutating methods set PerkManager.isSave so the manager writes on its
 * next update, while SwitchWeapon also saves at once. Layouts are created lazily by GetWeapon
 * through InitSkill, which also grants the weapon's starting skill.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Perk {
    /// <summary>
    ///  已获取技能、已激活技能
    ///  武器装备技能对照表
    /// </summary>
    public class PerkSave : SaveManager.SaveDate {

        /// <summary>
        /// Names the four stored fields; the key strings below use the digits 0 to 3 in the same
        /// order, not these enum values.
        /// </summary>
        public enum SaveKey {
            CurWpnType,
            InstallSkillAll,
            AcquireSkillId,
            UseActivateSkillId,
        }

        public static SaveManager.SaveKey key = SaveManager.SaveKey.InstallSkillId;

        /// <summary>
        /// Key number and digit are joined as text; with a key number of 12, for example, the
        /// weapon type is stored under "120" and the activated list under "123".
        /// </summary>
        private static string ck = string.Format("{0}{1}", (int)key, 0);
        private static string ik = string.Format("{0}{1}", (int)key, 1);
        private static string ak = string.Format("{0}{1}", (int)key, 2);
        private static string uk = string.Format("{0}{1}", (int)key, 3);

        /// <summary>
        /// 当前的武器Id
        /// </summary>
        public int CurWpnType;

        /// <summary>
        /// 装备技能列表
        /// </summary>
        public Dictionary<int, int[]> InstallSkillAll = new Dictionary<int, int[]>();

        /// <summary>
        ///  当前已获取的技能
        /// </summary>
        public List<int> AcquireSkillId = new List<int>();

        /// <summary>
        /// 以激活的可装备技能
        /// </summary>
        public List<int> UseActivateSkillId = new List<int>();

        /// <summary>
        /// Returns the instance SaveManager holds for this key; PerkManager caches what it gets.
        /// </summary>
        public static PerkSave Loads() {
            return Singleton<SaveManager>.Instance.GetSaveKey<PerkSave>(key);
        }

        public override void Load() {
            // The current value is the fallback, so on a fresh save the fields keep their initial
            // values, including the empty collections.
            CurWpnType = BayatGames.SaveGamePro.SaveGame.Load<int>(ck, CurWpnType);
            InstallSkillAll = BayatGames.SaveGamePro.SaveGame.Load<Dictionary<int, int[]>>(ik, InstallSkillAll);
            AcquireSkillId = BayatGames.SaveGamePro.SaveGame.Load<List<int>>(ak, AcquireSkillId);
            UseActivateSkillId = BayatGames.SaveGamePro.SaveGame.Load<List<int>>(uk, UseActivateSkillId);
        }

        public override void Save() {
            BayatGames.SaveGamePro.SaveGame.Save<int>(ck, CurWpnType);
            BayatGames.SaveGamePro.SaveGame.Save<Dictionary<int, int[]>>(ik, InstallSkillAll);
            BayatGames.SaveGamePro.SaveGame.Save<List<int>>(ak, AcquireSkillId);
            BayatGames.SaveGamePro.SaveGame.Save<List<int>>(uk, UseActivateSkillId);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init() {
            // Starts on weapon type 1; SwitchWeapon creates that layout, which grants its starting
            // skill, and saves at once.
            CurWpnType = 1;
            SwitchWeapon(CurWpnType);
        }

        /// <summary>
        /// 添加技能
        /// </summary>
        /// <param name="skillId"></param>
        public void AddSkillId(params int[] skillId) {
            // Each id is checked against the list as it grows, so duplicates are skipped within
            // one call too: AddSkillId(5, 5) adds 5 once.
            for (int i = 0; i < skillId.Length; i++) {
                int id = skillId[i];
                bool ishave = false;
                for (int j = 0; j < AcquireSkillId.Count; j++) {
                    if (AcquireSkillId[j] == id) {
                        ishave = true;
                        break;
                    }
                }
                if (!ishave) AcquireSkillId.Add(id);
            }
            PerkManager.isSave = true;
        }

        /// <summary>
        /// 失去技能
        /// </summary>
        /// <param name="skillId"></param>
        public void LoseSkill(int skillId) {
            AcquireSkillId.Remove(skillId);
            // The skill is cleared from every weapon's layout, not only the current one, and just
            // its first occurrence per weapon is set to 0, meaning an empty slot. The arrays
            // change in place, so anyone holding the same array sees the change.
            var lie = InstallSkillAll.GetEnumerator();
            while (lie.MoveNext()) {
                int[] skillids = lie.Current.Value;
                for (int j = 0; j < skillids.Length; j++) {
                    if (skillids[j] == skillId) {
                        skillids[j] = 0;
                        break;
                    }
                }
            }
            PerkManager.isSave = true;
        }

        /// <summary>
        /// 失去武器类型的技能
        /// </summary>
        /// <param name="WpnType"></param>
        public void LoseWpnTypeSkill(int WpnType) {
            // Only weapons that already have a layout are reset. The fresh array replaces the
            // stored reference, so holders of the old array keep their values until they fetch it
            // again.
            if (InstallSkillAll.ContainsKey(WpnType)) {
                InstallSkillAll[WpnType] = InitSkill(WpnType);
            }
            PerkManager.isSave = true;
        }

        /// <summary>
        /// 装备技能
        /// </summary>
        /// <param name="skillId"></param>
        public void InstallSkilll(int skillId, int pos) {
            // Writes in place into the current weapon's array; layouts made by InitSkill have six
            // entries, so pos must be 0 to 5.
            GetWeapon(CurWpnType)[pos] = skillId;
            PerkManager.isSave = true;
        }

        /// <summary>
        /// 装备某类型武器技能
        /// </summary>
        /// <param name="skillId"></param>
        public void InstallSkilll(int WpnType, int skillId, int pos) {
            GetWeapon(WpnType)[pos] = skillId;
            PerkManager.isSave = true;
        }

        /// <summary>
        /// 切换武器
        /// </summary>
        public int[] SwitchWeapon(int WpnType) {
            // Saves immediately instead of waiting for the update loop. It then returns the stored
            // array itself, which PerkManager keeps as its current slots. A layout first created
            // by the GetWeapon call is written only later, through isSave.
            CurWpnType = WpnType;
            PerkManager.isSave = true;
            Save();
            var skill = GetWeapon(CurWpnType);
            debug.log(skill);
            return skill;
        }

        /// <summary>
        /// 获取武器技能
        /// </summary>
        /// <param name="WpnType"></param>
        public int[] GetWeapon(int WpnType) {
            int[] skills;
            // A missing layout is created and stored, so merely reading a weapon's slots can grant
            // its starting skill.
            if (InstallSkillAll.ContainsKey(WpnType)) {
                skills = InstallSkillAll[WpnType];
            } else {
                skills = InitSkill(WpnType);
                InstallSkillAll.Add(WpnType, skills);
            }
            PerkManager.isSave = true;
            return skills;
        }

        public int[] InitSkill(int type) {
            // Six slots, all 0 except slot 0 for weapon types that have a starting skill. That
            // skill is appended directly, without AddSkillId's duplicate check, so each reset
            // appends it again.
            int[] skills = new int[6];
            switch ((WeaponType) type) {
                // None and any unlisted type keep an all-empty layout.
                case WeaponType.None:
                break;

                case WeaponType.OneHandSword:
                skills[0] = 10001;
                AcquireSkillId.Add(10001);
                break;

                case WeaponType.TwoHandSword:
                skills[0] = 10001;
                AcquireSkillId.Add(10001);
                break;

                case WeaponType.Dagger:
                skills[0] = 10003;
                AcquireSkillId.Add(10003);
                break;

                case WeaponType.Hammer:
                skills[0] = 10001;
                AcquireSkillId.Add(10001);
                break;

                case WeaponType.Bow:
                skills[0] = 10005;
                AcquireSkillId.Add(10005);
                break;

                default:
                break;
            }
            debug.log(DebugUI.perkManager, "生成", skills);
            return skills;
        }

        /// <summary>
        /// 设置已激活可装备技能
        /// </summary>
        public void SetUseActivateSkill(int Skill) {
            // There is no duplicate check, and Remove deletes only the first match, so an id added
            // twice needs two removals.
            UseActivateSkillId.Add(Skill);
            PerkManager.isSave = true;
        }

        /// <summary>
        /// 取消激活已装备技能
        /// </summary>
        /// <param name="Skill"></param>
        public void RemoveUseActivateSkill(int Skill) {
            UseActivateSkillId.Remove(Skill);
            PerkManager.isSave = true;
        }

        /// <summary>
        /// 检查是否存在激活
        /// </summary>
        /// <param name="Skill"></param>
        public bool GetUseActivateSkill(int Skill) {
            // True only if the id was activated through SetUseActivateSkill and not yet removed.
            for (int i = 0; i < UseActivateSkillId.Count; i++) {
                if (UseActivateSkillId[i] == Skill) {
                    return true;
                }
            }
            return false;
        }
    }
}

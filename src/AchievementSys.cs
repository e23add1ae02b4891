/*
 * Tracks achievement progress against rows of the Achievement CSV table. Init loads the saved
 * state, gives every table id not yet saved the state 1 (Noget) and sorts rows into one list per
 * Type1 category. Game code calls the matching Achieve method when something relevant changes;
 * each method walks its category list, skips rows no longer in Noget, matches the row's Type2 (and
 * for some categories Type3) against its arguments, then reads a progress value or flag. When the
 * row's condition is met, usually progress reaching Num, the row is set to Canget through
 * AchievementSave and the battle UI's strengthen flag is made visible. Init must run before any
 * check method, since Data stays null until it does.
 */
using System.Collections.Generic;
using UnityEngine;
using BayatGames.SaveGamePro;
using Util;
using CSV;
using ActivitySpace;

public class AchievementSys :Singleton<AchievementSys>
{
    /// <summary>
    /// Saved state shared with AchievementSave; every state change below goes through
    /// Data.SetState, which also schedules a save.
    /// </summary>
    private AchievementSave Data;
    /// <summary>
    /// One list per AchieveType, filled only in Init; a row whose Type1 matches no case is still
    /// given a state but is listed nowhere, so no method ever checks it.
    /// </summary>
    List<Achievement.line> TalentInfo = new List<Achievement.line>();
    List<Achievement.line> WeaponInfo = new List<Achievement.line>();
    List<Achievement.line> EquipInfo = new List<Achievement.line>();
    List<Achievement.line> SpriteInfo = new List<Achievement.line>();
    List<Achievement.line> HarmInfo = new List<Achievement.line>();
    List<Achievement.line> ActivityInfo = new List<Achievement.line>();
    List<Achievement.line> PropInfo = new List<Achievement.line>();
    List<Achievement.line> GuideInfo = new List<Achievement.line>();

    /// <summary>
    /// Single SpriteData reused by the three sprite helpers; each sets SpriteNum before reading
    /// Level or Stage from it.
    /// </summary>
    SpriteData spriteData = new SpriteData();

    /// <summary>
    /// Values match the Type1 column of the Achievement table, which Init switches on.
    /// </summary>
    public enum AchieveType
    {
        Talent = 1, //天赋
        Weapon, //武器
        Equip, //装备
        Sprite, //精灵
        Harm, //伤害
        Activity, //活动
        Prop, //道具
        Guide, //秘钥
    }

    /// <summary>
    /// The per-category enums below are compared with a row's Type2 column.
    /// </summary>
    public enum TalentTyp
    {
        TalentPoint = 1, //G64天赋
        Master, //掌握
    }

    public enum WeaponTyp
    {
        Level = 1, //升级
    }

    public enum EquipTyp
    {
        GamNum = 1, //宝石数量
        EquipType = 2, //装备类型
    }
  

    public enum SpriteTyp
    {
        SpriteNum = 1, //拥有精灵数量
        SpriteLevel = 2, //拥有精灵的等级
        SpriteStage = 3, //拥有精灵的突破等级
    }

    public enum HarmTyp
    {
        TotalHarm = 1, //总伤害
        WeaponHarm = 2,//武器伤害
        EnemyNum = 3,  //怪物数量
        EnemyType = 4, //怪物类型
        GetHarm = 5, //承受伤害
    }

    public enum ActivityTyp
    {
        Wish = 1, //祈愿
    }

    public enum PropTyp
    {
        PropUse = 1, //道具使用
        PropGet = 2,
    }

    public enum GuideTyp
    {
        SpriteLock = 1,
        TalentLock = 2,
        Hard2_1 = 3,
        TowerLock = 4,
    }

    /// <summary>
    /// Per-achievement state kept in AchievementSave: new ids start at Noget and the check methods
    /// move them to Canget; nothing in this class sets Yetget.
    /// </summary>
    public enum SaveType
    {
        Noget = 1, //没结束
        Canget = 2, //可以领取
        Yetget = 3,//已领取
    }

    public void Init()
    {
        Data = AchievementSave.Loads();

        // num is read once before the loop, so rows are taken from indices 0 to num-1.
        for (int num = Achievement.Instance().num(),i =0; i < num; i++)
        {
            // int.Parse throws a FormatException if a row's Type1 is not a number, which stops
            // Init part way.
            int Type = int.Parse(Achievement.Instance().get(i, "Type1"));
            string id = Achievement.Instance().get(i, "id");
            // The check keeps states from earlier sessions and avoids a duplicate-key exception
            // from Add. New entries are only written to disk by a later SetState call, since
            // SetState's Save writes the whole map.
            if (!Data.AchieveState.ContainsKey(id.toInt()))
            {
                Data.AchieveState.Add(id.toInt(), 1);
            }
            switch (Type)
            {
                case (int)AchieveType.Talent: //天赋
                    TalentInfo.Add(Achievement.getline(id));
                    break;
                case (int)AchieveType.Weapon: //武器
                    WeaponInfo.Add(Achievement.getline(id));
                    break;
                case (int)AchieveType.Equip://装备  
                    EquipInfo.Add(Achievement.getline(id));
                    break;
                case (int)AchieveType.Sprite:
                    SpriteInfo.Add(Achievement.getline(id));
                    break;
                case (int)AchieveType.Harm:
                    HarmInfo.Add(Achievement.getline(id));
                    break;
                case (int)AchieveType.Activity:
                    ActivityInfo.Add(Achievement.getline(id));
                    break;
                case (int)AchieveType.Prop:
                    PropInfo.Add(Achievement.getline(id));
                    break;
                case (int)AchieveType.Guide:
                    GuideInfo.Add(Achievement.getline(id));
                    break;
            }
        }

    }


    /// <summary>
    /// Rows must match both the talent subtype and the weapon type in Type3. TalentPoint compares
    /// the total talent points saved for that weapon type with Num, for example 12 points against
    /// Num 10 sets the row to Canget. Master compares the mastery level of PlayerEquipMgr's current
    /// weapon.
    /// </summary>
    public void TalentAchieve(TalentTyp _type, WeaponType _weaponType)
    {
        if (TalentInfo == null) return;

        for (int i = 0; i < TalentInfo.Count; i++)
        {
            Achievement.line line = TalentInfo[i];
            if (Data.GetState((int)line.id).toEnum<SaveType>() == SaveType.Noget)
            {
                if (line.Type2.toEnum<TalentTyp>() == _type && line.Type3.toEnum<WeaponType>() == _weaponType)
                {
                    switch (_type)
                    {
                        case TalentTyp.TalentPoint:
                            int points = Singleton<SaveManager>.Instance.GetTalentTotalPoint((int)_weaponType);

                            if (points >= (int)line.Num)
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }
                            break;

                        case TalentTyp.Master:
                            int MaterLv = Singleton<PlayerEquipMgr>.Instance.CurWpn.MasterLv;

                            if (MaterLv >= (int)line.Num)
                            {
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }
                            break;
                    }

                }
            }
        }

    }

    /// <summary>
    /// Rows must match the subtype and the weapon type in Type3; the grade is a two-part slice of
    /// the saved weapon value for that type, taken by subToInt(3, 2).
    /// </summary>
    public void WeaponAchieve(WeaponTyp _weapon, WeaponType _weaponType)
    {
        if (WeaponInfo == null) return;

        for (int i = 0; i < WeaponInfo.Count; i++)
        {
            Achievement.line line = WeaponInfo[i];
            if (Data.GetState((int)line.id).toEnum<SaveType>() == SaveType.Noget)
            {
                if (line.Type2.toEnum<WeaponTyp>() == _weapon && _weaponType == line.Type3.toEnum<WeaponType>())
                {
                    int weaponGrade = Singleton<SaveManager>.Instance.GetWpn((int)_weaponType).subToInt(3, 2);

                    // A row with Num 5 completes once that grade reads 5 or more.
                    if (weaponGrade >= (int)line.Num)
                    {
                        //开启刚刚完成的标签
                        Data.SetState((int)line.id, (int)SaveType.Canget);
                        GameUtils.BattleUi.m_strengthenflag.visible = true;
                    }

                }
            }
        }

    }

    /// <summary>
    /// GamNum compares the saved gem count with Num. EquipType requires the armor's Quality to
    /// equal Num exactly and its ArmorType to equal Type3, so _armorData is read only in that case
    /// and may be null for GamNum calls.
    /// </summary>
    public void EquipAchieve(EquipTyp _type, ArmorData _armorData)
    {
        if (EquipInfo == null) return;

        for (int i = 0; i < EquipInfo.Count; i++)
        {
            Achievement.line line = EquipInfo[i];
            if (Data.GetState((int)line.id).toEnum<SaveType>() == SaveType.Noget)
            {
                if (line.Type2.toEnum<EquipTyp>() == _type)
                {
                    switch (_type)
                    {
                        case EquipTyp.GamNum:
                            int gamNum = Singleton<SaveManager>.Instance.GetEquipData<int>(SaveManager.EquipSaveKey.GamNum);
                            if (gamNum >= (int)line.Num)
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }
                            break;

                        case EquipTyp.EquipType:
                            // Example: a row with Num 3 and Type3 2 completes only for armor of
                            // quality 3 and armor type 2, not for higher quality.
                            if (_armorData.Quality == (int)line.Num && (int)line.Type3 == _armorData.ArmorType)
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }
                            break;

                    }
                }
            }
        }
    }

    /// <summary>
    /// Each subtype calls one helper: owned sprite count, highest owned level or highest owned
    /// stage, and compares it with Num.
    /// </summary>
    public void SpriteAchieve(SpriteTyp _type)
    {
        if (SpriteInfo == null) return;

        for (int i = 0; i < SpriteInfo.Count; i++)
        {
            Achievement.line line = SpriteInfo[i];
            if (Data.GetState((int)line.id).toEnum<SaveType>() == SaveType.Noget)
            {
                if (line.Type2.toEnum<SpriteTyp>() == _type)
                {
                    switch (_type)
                    {
                        case SpriteTyp.SpriteNum:
                            int spriteNum = GetSpriteInfo();
                            if (spriteNum >= (int)line.Num)
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }
                            break;

                        case SpriteTyp.SpriteLevel:
                            int spriteLevel = GetSpriteLevel();
                            if(spriteLevel >= (int)line.Num)
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }
                            break;

                        case SpriteTyp.SpriteStage:
                            int spritStage = GetSpriteStage();
                            if (spritStage >= (int)line.Num)
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }
                            break;
                    }
                   
                }
            }
        }

    }

    /// <summary>
    /// monsterType defaults to 0 (no type) and _weaponType to None; they are only read by EnemyType and WeaponHarm.
    /// </summary>
    public void HarmAchieve(HarmTyp _type,MonsterType monsterType = 0, WeaponType _weaponType = WeaponType.None)
    {
        if (HarmInfo == null) return;

        for (int i = 0; i < HarmInfo.Count; i++)
        {

            Achievement.line line = HarmInfo[i];
            if (Data.GetState((int)line.id).toEnum<SaveType>() == SaveType.Noget)
            {

                if (line.Type2.toEnum<HarmTyp>() == _type)
                {
                    // Reused as the progress value for the weapon, enemy count and enemy type
                    // cases; TotalHarm and GetHarm read their totals from Data directly.
                    float damage = 0;
                    switch (_type)
                    {
                        case HarmTyp.TotalHarm:
                            // Compares the running float enemDamage total against the integer Num.
                            if (Data.enemDamage >= (int)line.Num)
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }

                            break;
                        case HarmTyp.WeaponHarm:
                            // Type3 1, 3 and 5 pick the one-handed sword, dagger and bow totals;
                            // any other Type3 leaves damage at 0. The row also needs its Type3, as
                            // a WeaponType, to equal _weaponType.
                            if ((int)line.Type3 == 1)
                            {
                                damage = Data.oneHandSwordDamage;
                            }
                            else if ((int)line.Type3 == 3)
                            {
                                damage = Data.daggerDamage;
                            }
                            else if ((int)line.Type3 == 5)
                            {
                                damage = Data.bowDamage;
                            }
                            if(damage >= (int)line.Num && line.Type3.toEnum<WeaponType>() == _weaponType)
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }
                            break; 
                        case HarmTyp.EnemyNum:
                            // EnemyNum adds up kills across the Ordinary, Elite, Princes and Minion
                            // types; the result goes into the float damage variable.
                            damage = Singleton<SaveManager>.Instance.GetMonsterTypeKill((int)MonsterType.Ordinary_1) 
                                + Singleton<SaveManager>.Instance.GetMonsterTypeKill((int)MonsterType.Elite_2) 
                                + Singleton<SaveManager>.Instance.GetMonsterTypeKill((int)MonsterType.Princes_3)
                                + Singleton<SaveManager>.Instance.GetMonsterTypeKill((int)MonsterType.Minion_4);
                            if (damage >= (int)line.Num)
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }
                            break;
                        case HarmTyp.EnemyType:
                            // Reads kills for the passed monsterType only; the row needs Type3
                            // equal to that type, for example 30 kills against Num 25 completes
                            // it.
                            damage = Singleton<SaveManager>.Instance.GetMonsterTypeKill((int)monsterType);
                            if (damage >= (int)line.Num && (int)monsterType == (int)line.Type3)
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }
                            break;
                        case HarmTyp.GetHarm:
                            // Compares the running total of damage the player has taken with Num.
                            if (Data.playerDamage >= (int)line.Num)
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every Wish row compares the saved total wish count with its Num.
    /// </summary>
    public void ActivityAchieve(ActivityTyp _type)
    {
        if (ActivityInfo == null) return;

        for (int i = 0; i < ActivityInfo.Count; i++)
        {
            Achievement.line line = ActivityInfo[i];
            if (Data.GetState((int)line.id).toEnum<SaveType>() == SaveType.Noget)
            {
                if (line.Type2.toEnum<ActivityTyp>() == _type)
                {
                    int randCount = Singleton<SaveManager>.Instance.GetData<int>(SaveManager.GenericSave.WishTotalNum);

                    if (randCount >= (int)line.Num)
                    {
                        //开启刚刚完成的标签
                        Data.SetState((int)line.id, (int)SaveType.Canget);
                        GameUtils.BattleUi.m_strengthenflag.visible = true;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Rows must match the subtype and the item type in Type3. PropUse compares the int saved under
    /// id as a string with Num, so id is only read in that case; PropGet compares the entry count
    /// of the item manager's bag slot indexed by Type3.
    /// </summary>
    public void PropAchieve(PropTyp _type, ItemType _itemtype, int id)
    {
        if (PropInfo == null) return;

        for (int i = 0; i < PropInfo.Count; i++)
        {
            Achievement.line line = PropInfo[i];
            if (Data.GetState((int)line.id).toEnum<SaveType>() == SaveType.Noget)
            {

                if (line.Type2.toEnum<PropTyp>() == _type && line.Type3.toEnum<ItemType>() == _itemtype)
                {
                    switch (_type)
                    {
                        case PropTyp.PropUse:

                            int Num = SaveGame.Load<int>(id.toString());


                            if (Num >= (int)line.Num)
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }

                            break;
                        case PropTyp.PropGet:
                            if (GameManager.Instance.GetModule<ItemManager>().m_Bag[(int)line.Type3].Count >= (int)line.Num)
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }
                            break;
                    }

                    
                }
            }
        }
    }

    /// <summary>
    /// All four subtypes run the same test: the row's Num is converted to an Unlock value and
    /// looked up in the guide save's UnlockList, and a true entry completes the row. The guide save
    /// is loaded again for each matching row.
    /// </summary>
    public void GuideAchieve(GuideTyp _type)
    {
        if (GuideInfo == null) return;

        for (int i = 0; i < GuideInfo.Count; i++)
        {
            Achievement.line line = GuideInfo[i];
            if (Data.GetState((int)line.id).toEnum<SaveType>() == SaveType.Noget)
            {
                if (line.Type2.toEnum<GuideTyp>() == _type)
                {
                    switch (_type)
                    {
                        case GuideTyp.SpriteLock:

                            if (GuideSpace.GuideSave.Loads().UnlockList[line.Num.toEnum<GuideSpace.GuideSave.Unlock>()])
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }

                            break;
                        case GuideTyp.TalentLock:
                            if (GuideSpace.GuideSave.Loads().UnlockList[line.Num.toEnum<GuideSpace.GuideSave.Unlock>()])
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }
                            break;
                        case GuideTyp.Hard2_1:
                            if (GuideSpace.GuideSave.Loads().UnlockList[line.Num.toEnum<GuideSpace.GuideSave.Unlock>()])
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }
                            break;
                        case GuideTyp.TowerLock:
                            if (GuideSpace.GuideSave.Loads().UnlockList[line.Num.toEnum<GuideSpace.GuideSave.Unlock>()])
                            {
                                //开启刚刚完成的标签
                                Data.SetState((int)line.id, (int)SaveType.Canget);
                                GameUtils.BattleUi.m_strengthenflag.visible = true;
                            }
                            break;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Counts how many sprite ids from 1 to 10 the save owns; ids outside that range are never
    /// counted. It also leaves spriteData.SpriteNum on the highest owned id.
    /// </summary>
    public int GetSpriteInfo()
    {
        int num = 0;
        for (int i = 1; i <= 10; i++)
        {
            if (Singleton<SaveManager>.Instance.IsHaveSprite(i))
            {
                num += 1;
                spriteData.SpriteNum = i;
            }
        }

        return num;
    }

    /// <summary>
    /// Returns the highest Level among owned sprites 1 to 10, or 0 if none are owned; for example
    /// owned sprites at levels 4 and 7 give 7.
    /// </summary>
    public int GetSpriteLevel()
    {
        int level = 0;
        for (int i = 1; i <= 10; i++)
        {
            if (Singleton<SaveManager>.Instance.IsHaveSprite(i))
            {
                spriteData.SpriteNum = i;
                if(spriteData.Level > level)
                {
                    level = spriteData.Level;
                }
            }
        }

        return level;
    }

    /// <summary>
    /// Same scan as GetSpriteLevel but over Stage, returning 0 when no sprite is owned.
    /// </summary>
    public int GetSpriteStage()
    {
        int stage = 0;
        for (int i = 1; i <= 10; i++)
        {
            if (Singleton<SaveManager>.Instance.IsHaveSprite(i))
            {
                spriteData.SpriteNum = i;
                if(spriteData.Stage > stage)
                {
                    stage = spriteData.Stage;
                }

            }
        }

        return stage;
    }



}

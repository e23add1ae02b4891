/*
 * Persists game progress through SaveGame as string-keyed entries, each built from a prefix plus
 * enum member names or numeric arguments, and returns a default (0, -1, an empty string, null or
 * an empty list) when a key is missing. Most methods stand alone, but some form groups with an
 * order: map and room keys are written during a run and wiped together by DeleteAllMapData, and
 * bonus-room keys are recorded in lists so they can be deleted later. Skin end times and the
 * owned-skin list are pruned whenever a skin's remaining time is read. SaveDate subclasses are
 * created, loaded and cached once per SaveKey, and later saved through that cache.
 */
using System;
using System.Collections.Generic;
using BayatGames.SaveGamePro;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.Video;

public class SaveManager : Singleton<SaveManager>
{
    #region Classes

    /// <summary>
    /// Contract for cached save objects used by GetSaveKey&lt;T&gt;: Load runs on every first
    /// creation, Init only when no marker key exists yet, and Save only when SetSaveKey(SaveKey) is
    /// called.
    /// </summary>
    public abstract class SaveDate
    {
        public abstract void Save();
        public abstract void Load();
        public abstract void Init();
    }

    #endregion

    #region Enums

    public static int Versions = 1;

    /// <summary>
    /// SetSaveKey, GetSaveKey and the SaveDate marker all build keys from the integer value of
    /// these members, so inserting or reordering members moves existing data to different keys.
    /// </summary>
    public enum SaveKey
    {
        PropertyInitDeploy,
        CamEffSwitch,
        RenderSwitch,
        FrameSwitch,
        OneDie,
        CamFilter,
        AllEfflevel,
        InstallSkillId,
        SignInSave,
        LevelDropSvae,
        GuideSave,
        PlayerAttrSave,
        OnepaySave,
        GradebagSave,
        ActDropSvae,
        GrowSave,
        ItemBagSave,
        VitalitySave,
        MorrowAwradSave,
        AchievementSave,
        TotalChargeSave,
        SkinSave,
        TowerSave,
        RankSave,
        VerifySave,
        PlayerSaveData,
        DragonBoatSave,
    }

    /// <summary>
    /// Keys are built from the member names ("equip_Slot" and so on), so renaming a member orphans
    /// its stored value.
    /// </summary>
    public enum EquipSaveKey
    {
        #region 章节武器

        Slot,
        SoleKey,

        #endregion

        Armor,
        ResPoint,

        #region 甘坎之脉

        GamFree,
        GamMortal,
        GamSlot,
        GamCount,
        GamPurple,
        GamEndTime,
        OwnedLvs,
        LvArmorKeys,

        #endregion

        MasterExp,
        GamNum
    }

    public enum TaskSaveKey
    {
        LastDay,
        LastTime,
        FinishCount,
        AcceCount,
        DataID,
        DataNum,
        DataFinish,
        DataFail,
        DataAcquire,
        DataTrack,
        LastID,
    }

    /// <summary>
    /// Used with the generic SaveData/GetData, whose keys hold only the member name, so a
    /// same-named member of another enum passed there would share the same entry.
    /// </summary>
    public enum GenericSave
    {
        TreeWater,
        TreeGrowth,
        TreeTime,
        TreeLooted,
        WishNum,
        WishTime,
        WishTotalNum,
    }

    public enum MerchantSaveKey
    {
        LastTime,
        LastInterval,
        GoodsItem,
        MailTime,
        MailItem,
    }

    public enum MapSaveKey
    {
        Bound,
        EntryRoom,
        BossRoom,
        RoomDic,
        RoomList,
        MaxAxis,
        CurAxis,
        Diff,
        RoomData,
        Items,
        Chest,
        ReviveNum,
        AdReviveRest,
        LastReviveTime,
        BonusRoom,
        BonusChestInfo,
        BonusChestData,
        FieldMerchants,
    }

    #endregion


    private const string key_newPlayer = "NewPlayer";

    /// <summary>
    /// On the first launch, seeds item counts so that DEFAULT_ASSETS[0] becomes the count of item
    /// 1, DEFAULT_ASSETS[1] of item 2, and so on. Outside debug mode it then plays music and the
    /// intro video after a 1.5 second timer and hands _cb to the video. The marker is saved at
    /// once, before the video starts, so a later launch skips the intro even if it never finished.
    /// A returning player, or debug mode, gets _cb invoked immediately.
    /// </summary>
    public void NewPlayerInit(VideoPlayer _video, Action _cb)
    {
        if (!SaveGame.Exists(key_newPlayer))
        {
            for (int i = 0; i < CustomVars.Instance.DEFAULT_ASSETS.Length; i++)
            {
                GameUtils.ItemMgr.SetItemCount(i + 1, CustomVars.Instance.DEFAULT_ASSETS[i]);
            }

            if (!GameManager.Instance.isDebug)
            {
                Timer.Instance.Add(1.5f, 0, () =>
                {
                    GameUtils.PlayMusic("BGMcg", false);
                    GameUtils.PlayVideo(_video, _cb, true);
                });
            }
            else
            {
                _cb?.Invoke();
            }

            SaveGame.Save(key_newPlayer, 1);
        }
        else
        {
            _cb?.Invoke();
        }
    }

    /// <summary>
    /// Key is "GenericData_" plus the enum member's name, for example "GenericData_TreeWater"; the
    /// enum type itself is not part of the key.
    /// </summary>
    public void SaveData<T>(Enum _enum, T _value)
    {
        string key = string.Format("GenericData_{0}", _enum);
        SaveGame.Save(key, _value);
    }

    /// <summary>
    /// Returns default(T) when nothing was saved, which is 0, false or null depending on T.
    /// </summary>
    public T GetData<T>(Enum _enum)
    {
        string key = string.Format("GenericData_{0}", _enum);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<T>(key);
        }
        return default(T);
    }

    public void DeleteData(Enum _enum)
    {
        string key = string.Format("GenericData_{0}", _enum);
        if (SaveGame.Exists(key))
        {
            SaveGame.Delete(key);
        }
    }

    /// <summary>
    /// The argument's string form is appended, so (WishNum, 3) gives "GenericData_WishNum_3"; it
    /// must format the same way on reads and deletes to hit the same key.
    /// </summary>
    public void SaveData<T1, T2>(Enum _enum, T1 _argument, T2 _value)
    {
        string key = string.Format("GenericData_{0}_{1}", _enum, _argument);
        SaveGame.Save(key, _value);
    }

    public T2 GetData<T1, T2>(Enum _enum, T1 _argument)
    {
        string key = string.Format("GenericData_{0}_{1}", _enum, _argument);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<T2>(key);
        }
        return default(T2);
    }

    public void DeleteData<T>(Enum _enum, T _argument)
    {
        string key = string.Format("GenericData_{0}_{1}", _enum, _argument);
        if (SaveGame.Exists(key))
        {
            SaveGame.Delete(key);
        }
    }

    #region 地图保存相关

    /// <summary>
    /// Marker keys for an unfinished dungeon run and tower run; their presence alone matters, not
    /// their stored value.
    /// </summary>
    private readonly string Key_Gaming = "Key_Gaming";
    private readonly string Key_Towering = "Key_Towering";
    private readonly string Key_ChapterMaxDiff = "Key_ChapterMaxDiff";
    private readonly string Key_MaxSuccess = "Key_MaxSuccess";
    private readonly string Key_FistPass = "Key_FistPass";
    private readonly string Key_Bonus = "Key_Bonus";
    private readonly string Key_MonKill = "Key_MonKill";
    private readonly string Key_MonTypeKill = "Key_MonTypeKill";

    /// <summary>
    /// Cached marker state: -1 means not yet read from storage, 0 means absent and 1 means present.
    /// </summary>
    public int InBattles = -1;
    public int InTowers = -1;

    /// <summary>
    /// Ends the current run: clears both run markers, every room's data within the current bound,
    /// the cursor, entry room and bound, all bonus-room entries and the per-run kill counts. Revive
    /// counters are reset to 0 rather than deleted. The cached flags are only set to 0 when their
    /// key existed, so a flag that was never loaded stays at -1 and is read fresh later.
    /// </summary>
    public void DeleteAllMapData()
    {
        if (SaveGame.Exists(Key_Gaming))
        {
            InBattles = 0;
            SaveGame.Delete(Key_Gaming);
        }
        if (SaveGame.Exists(Key_Towering))
        {
            InTowers = 0;
            SaveGame.Delete(Key_Towering);
        }

        DeleteAllRoomData();
        DeleteMapData(MapSaveKey.CurAxis);
        DeleteMapData(MapSaveKey.EntryRoom);
        DeleteMapData(MapSaveKey.Bound);
        DeleteAllBonusData();
        DeleteMonsterKill();

        Singleton<SaveManager>.Instance.SaveMapData(MapSaveKey.ReviveNum, 0);
        Singleton<SaveManager>.Instance.SaveMapData(MapSaveKey.AdReviveRest, 0);
    }

    public void InBattle()
    {
        InBattles = 1;
        SaveGame.Save(Key_Gaming, 1);
    }

    /// <summary>
    /// Reads storage only while the cache is -1; after that, the cached value answers until
    /// InBattle or DeleteAllMapData changes it.
    /// </summary>
    public bool IsInBattle()
    {
        if (InBattles >= 0)
        {
            if (InBattles == 1)
            {
                return true;
            }
            return false;
        }
        if (SaveGame.Exists(Key_Gaming))
        {
            InBattles = 1;
            return true;
        }
        InBattles = 0;
        return false;
    }

    public void InTower()
    {
        InTowers = 1;
        SaveGame.Save(Key_Towering, 1);
    }

    /// <summary>
    /// Same caching scheme as IsInBattle, applied to the tower marker.
    /// </summary>
    public bool IsInTower()
    {
        if (InTowers >= 0)
        {
            if (InTowers == 1)
            {
                return true;
            }
            return false;
        }
        if (SaveGame.Exists(Key_Towering))
        {
            InTowers = 1;
            return true;
        }
        InTowers = 0;
        return false;
    }

    public void SaveMapData<T>(MapSaveKey _enum, T _value)
    {
        // Map keys use the member name, for example "map_CurAxis".
        string key = string.Format("map_{0}", _enum);
        SaveGame.Save(key, _value);
    }

    public T GetMapData<T>(MapSaveKey _enum)
    {
        string key = string.Format("map_{0}", _enum);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<T>(key);
        }
        return default(T);
    }

    public void DeleteMapData(MapSaveKey _enum)
    {
        string key = string.Format("map_{0}", _enum);
        if (SaveGame.Exists(key))
        {
            SaveGame.Delete(key);
        }
    }

    /// <summary>
    /// Per-room keys append the grid coordinates, so (RoomData, 2, 5) gives "map_RoomData_2_5".
    /// </summary>
    public void SaveRoomData<T>(MapSaveKey _enum, int _x, int _y, T _value)
    {
        string key = string.Format("map_{0}_{1}_{2}", _enum, _x, _y);
        SaveGame.Save(key, _value);
    }

    public T GetRoomData<T>(MapSaveKey _enum, int _x, int _y)
    {
        string key = string.Format("map_{0}_{1}_{2}", _enum, _x, _y);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<T>(key);
        }
        return default(T);
    }

    public void DeleteRoomData(MapSaveKey _enum, int _x, int _y)
    {
        string key = string.Format("map_{0}_{1}_{2}", _enum, _x, _y);
        if (SaveGame.Exists(key))
        {
            SaveGame.Delete(key);
        }
    }

    /// <summary>
    /// Clears every coordinate from (0,0) up to (MaxExpandX-1, MaxExpandY-1) of the RoomManager's
    /// current bound. A bound of 3 by 2 visits six cells, and rooms saved outside the current bound
    /// are left in storage.
    /// </summary>
    public void DeleteAllRoomData()
    {
        var bound = GameUtils.GetModule<RoomManager>().Bound;
        for (int i = 0; i < bound.MaxExpandX; i++)
        {
            for (int j = 0; j < bound.MaxExpandY; j++)
            {
                DeleteSingleRoomData(i, j);
            }
        }
    }

    /// <summary>
    /// Removes the four per-room kinds of data saved at one coordinate; any other MapSaveKey stored
    /// per room is not touched here.
    /// </summary>
    public void DeleteSingleRoomData(int _x, int _y)
    {
        DeleteRoomData(MapSaveKey.RoomData, _x, _y);
        DeleteRoomData(MapSaveKey.Items, _x, _y);
        DeleteRoomData(MapSaveKey.Chest, _x, _y);
        DeleteRoomData(MapSaveKey.FieldMerchants, _x, _y);
    }

    #endregion




    #region 关卡记录相关

    /// <summary>
    /// Unlocks the chapter and difficulty in the guide save, raises the stored highest difficulty
    /// only when _diff exceeds it, and then updates the overall best pair. With no record
    /// GetChapterMax returns -1, so a first clear at difficulty 0 is still stored.
    /// </summary>
    public void SaveChapterMax(int _chapter, int _diff)
    {
        GuideSpace.GuideSave.Loads().SetUnlock(_chapter, _diff);

        int max = GetChapterMax(_chapter);
        if (_diff > max)
        {
            SaveGame.Save(string.Format("{0}_{1}", Key_ChapterMaxDiff, _chapter), _diff);
        }

        SaveMaxSuccess(_chapter, _diff);
    }

    public int GetChapterMax(int _chapter)
    {
        string key = string.Format("{0}_{1}", Key_ChapterMaxDiff, _chapter);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<int>(key);
        }
        return -1;
    }

    /// <summary>
    /// Returns true only once for each chapter and difficulty, because the first call also writes
    /// the key; a caller that checks twice gets false the second time.
    /// </summary>
    public bool IsFistPass(int _chapter, int _diff)
    {
        string key = string.Format("{0}_{1}_{2}", Key_FistPass, _chapter, _diff);
        if (SaveGame.Exists(key))
        {
            return false;
        }
        SaveGame.Save(key, true);
        return true;
    }

    /// <summary>
    /// Compares chapter first and difficulty second. With a stored (1,5), a clear of (2,1) replaces
    /// it, (1,6) replaces it, and (1,4) does not.
    /// </summary>
    private void SaveMaxSuccess(int _chapter, int _diff)
    {
        var tuple = GetMaxSuccess();
        if (_chapter > tuple.Item1 || (_chapter == tuple.Item1 && _diff > tuple.Item2))
        {
            SaveGame.Save(Key_MaxSuccess, new UniRx.Tuple<int, int>(_chapter, _diff));
        }
    }

    /// <summary>
    /// Returns (0,0) when nothing has been cleared, so any chapter above 0 counts as better.
    /// </summary>
    public UniRx.Tuple<int, int> GetMaxSuccess()
    {
        if (SaveGame.Exists(Key_MaxSuccess))
        {
            return SaveGame.Load<UniRx.Tuple<int, int>>(Key_MaxSuccess);
        }
        return new UniRx.Tuple<int, int>(0, 0);
    }

    #endregion

    #region 奖励类房间记录相关

    /// <summary>
    /// Does nothing in debug test mode or when the current scene is not a BonusMap. The key
    /// includes map name and current room coordinates, and it is added to the per-enum bonus list
    /// so DeleteBonusData can find it later. A BonusStatus value is also pushed to the live scene
    /// so the scene matches what was stored.
    /// </summary>
    public void SaveBonusRoomStatus<T>(MapSaveKey _enum, T _status)
    {
        if (GameManager.Instance.isDebug && GameManager.Instance.IsTest)
        {
            return;
        }

        var mgr = GameUtils.GetModule<RoomManager>();
        if (mgr.GameScene is BonusMap)
        {
            string key = string.Format("map_{0}_{1}_{2}_{3}", _enum, mgr.GameScene.MapName, mgr.CurRoom.X, mgr.CurRoom.Y);
            SaveGame.Save(key, _status);
            AddIntoBonusList(_enum, key);

            if (_status.GetType() == typeof(BonusStatus))
            {
                var scene = mgr.GameScene as BonusMap;
                scene.SetStatus((BonusStatus)Convert.ChangeType(_status, typeof(BonusStatus)));
            }
        }
    }

    /// <summary>
    /// Mirrors the save path: the same key is built from the current scene's map name and current
    /// room. Default(T) is returned in test mode, outside a BonusMap or when nothing was saved.
    /// </summary>
    public T GetBonusRoomStatus<T>(MapSaveKey _enum)
    {
        if (GameManager.Instance.isDebug && GameManager.Instance.IsTest)
        {
            return default(T);
        }

        var mgr = GameUtils.GetModule<RoomManager>();
        if (mgr.GameScene is BonusMap)
        {
            string key = string.Format("map_{0}_{1}_{2}_{3}", _enum, mgr.GameScene.MapName, mgr.CurRoom.X, mgr.CurRoom.Y);
            if (SaveGame.Exists(key))
            {
                return SaveGame.Load<T>(key);
            }
            return default(T);
        }
        return default(T);
    }

    /// <summary>
    /// The list is kept free of duplicates, so storage is written only when a new key is added.
    /// </summary>
    public void AddIntoBonusList(MapSaveKey _enum, string _key)
    {
        var list = GetBonusList(_enum);
        if (!list.Contains(_key))
        {
            list.Add(_key);
            SaveGame.Save(string.Format("{0}_{1}", Key_Bonus, _enum), list);
        }
    }

    public List<string> GetBonusList(MapSaveKey _enum)
    {
        string key = string.Format("{0}_{1}", Key_Bonus, _enum);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<List<string>>(key);
        }
        return new List<string>();
    }

    public void DeleteAllBonusData()
    {
        DeleteBonusData(MapSaveKey.BonusRoom);
        DeleteBonusData(MapSaveKey.BonusChestInfo);
        DeleteBonusData(MapSaveKey.BonusChestData);
    }

    /// <summary>
    /// Deletes each recorded room key first and then the list itself, which leaves the next bonus
    /// list for this enum empty.
    /// </summary>
    public void DeleteBonusData(MapSaveKey _enum)
    {
        var list = GetBonusList(_enum);
        for (int i = 0; i < list.Count; i++)
        {
            SaveGame.Delete(list[i]);
        }
        SaveGame.Delete(string.Format("{0}_{1}", Key_Bonus, _enum));
    }

    #endregion

    #region 怪物击杀统计

    /// <summary>
    /// Read-add-write accumulation: a stored 4 with _addNum 3 becomes 7. These per-run counts are
    /// cleared by DeleteMonsterKill.
    /// </summary>
    public void SaveMonterKill(int _type, int _addNum)
    {
        string key = string.Format("{0}_{1}", Key_MonKill, _type);
        int num = GetMonsterKill(_type);
        num += _addNum;
        SaveGame.Save(key, num);
    }

    public int GetMonsterKill(int _type)
    {
        string key = string.Format("{0}_{1}", Key_MonKill, _type);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<int>(key);
        }
        return 0;
    }

    /// <summary>
    /// Clears types 1 through the number of MonsterType members. With 5 members, keys for types 1
    /// to 5 are removed, and any count saved under 0 or above 5 remains.
    /// </summary>
    public void DeleteMonsterKill()
    {
        for (int i = 1; i <= GameUtils.GetEnumCount<MonsterType>(); i++)
        {
            int type = i;
            string key = string.Format("{0}_{1}", Key_MonKill, type);
            if (SaveGame.Exists(key))
            {
                SaveGame.Delete(key);
            }
        }
    }


    /// <summary>
    /// Lifetime counts live under a separate prefix that DeleteMonsterKill does not clear. Each
    /// call also reports to the kill-count and kill-type achievements.
    /// </summary>
    public void SaveMonterTypeKill(int _type, int _addNum)
    {
        string key = string.Format("{0}_{1}", Key_MonTypeKill, _type);
        int num = GetMonsterTypeKill(_type);
        num += _addNum;
        SaveGame.Save(key, num);
        //成就累计击杀敌人
        Singleton<AchievementSys>.Instance.HarmAchieve(AchievementSys.HarmTyp.EnemyNum, 0);
        //成就累计击杀怪物种类
        Singleton<AchievementSys>.Instance.HarmAchieve(AchievementSys.HarmTyp.EnemyType, MathTool.toEnum<MonsterType>(_type));
    }

    public int GetMonsterTypeKill(int _type)
    {
        string key = string.Format("{0}_{1}", Key_MonTypeKill, _type);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<int>(key);
        }
        return 0;
    }

    #endregion

    #region 人物

    #region 天赋
    /// <summary>
    /// Three prefixes hold per-talent levels, the current spendable points per type and the
    /// lifetime earned points per type.
    /// </summary>
    private readonly string Key_TalentData = "Key_TalentData";
    private readonly string Key_TalentPoint = "Key_TalentPoint";
    private readonly string Key_TalentTotalPoint = "Key_TalentTotalPoint";

    public void SaveTalentLevel(string _keyId, int _level)
    {
        string key = string.Format("{0}_{1}", Key_TalentData, _keyId);
        SaveGame.Save(key, _level);
    }


    public int GetTalentLevel(string _keyId)
    {
        string key = string.Format("{0}_{1}", Key_TalentData, _keyId);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<int>(key);
        }
        return 0;
    }


    public void SaveTalentPoint(int _type, int _point)
    {
        string key = string.Format("{0}_{1}", Key_TalentPoint, _type);
        SaveGame.Save(key, _point);
    }

    public int GetTalentPoint(int _type)
    {
        string key = string.Format("{0}_{1}", Key_TalentPoint, _type);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<int>(key);
        }
        return 0;
    }

    private void SaveTalentTotalPoint(int _type, int _point)
    {
        string key = string.Format("{0}_{1}", Key_TalentTotalPoint, _type);
        SaveGame.Save(key, _point);
    }

    public int GetTalentTotalPoint(int _type)
    {
        string key = string.Format("{0}_{1}", Key_TalentTotalPoint, _type);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<int>(key);
        }
        return 0;
    }

    /// <summary>
    /// Only positive changes raise the lifetime total and report the talent-point achievement. The
    /// current points are then changed and floored at 0, so 3 points with a change of -5 are stored
    /// as 0, not -2.
    /// </summary>
    public void ChangeTalentPoint(int _type, int _change)
    {
        if (_change > 0)
        {
            int total = GetTalentTotalPoint(_type);
            SaveTalentTotalPoint(_type, total += _change);
            //成就累计获得天赋点数
            Singleton<AchievementSys>.Instance.TalentAchieve(AchievementSys.TalentTyp.TalentPoint, MathTool.toEnum<WeaponType>(_type));
        }
        int point = GetTalentPoint(_type);
        point += _change;
        if (point <= 0)
        {
            point = 0;
        }
        SaveTalentPoint(_type, point);
    }

    /// <summary>
    /// Refunds spent talent points by setting the current points equal to the lifetime total.
    /// </summary>
    public void ResetTalentPoint(int _type)
    {
        SaveTalentPoint(_type, GetTalentTotalPoint(_type));
    }
    #endregion



    private readonly string Key_CurWpn = "Key_CurWpn";

    public void SaveCurWpn(int _type)
    {
        SaveGame.Save(Key_CurWpn, _type);
    }

    /// <summary>
    /// Returns -1 when no weapon has been chosen, which callers can tell apart from type 0.
    /// </summary>
    public int GetCurWpn()
    {
        if (SaveGame.Exists(Key_CurWpn))
        {
            return SaveGame.Load<int>(Key_CurWpn);
        }
        return -1;
    }


    private readonly string Key_WpnType = "Key_WpnType";

    public void SaveWpn(int _type, string _id)
    {
        string key = string.Format("{0}_{1}", Key_WpnType, _type);
        SaveGame.Save(key, _id);
    }


    public string GetWpn(int _type)
    {
        string key = string.Format("{0}_{1}", Key_WpnType, _type);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<string>(key);
        }
        return string.Empty;
    }

    #region 皮肤
    private readonly string Key_WpnSkin = "Key_WpnSkin";
    private readonly string Key_SkinTime = "Key_SkinTime";
    private readonly string Key_OwnedSkins = "Key_OwnedSkins";

    public void SaveWpnSkin(int _type, string _id)
    {
        string key = string.Format("{0}_{1}", Key_WpnSkin, _type);
        SaveGame.Save(key, _id);
    }

    public void DeleteWpnSkin(int _type)
    {
        string key = string.Format("{0}_{1}", Key_WpnSkin, _type);
        if (SaveGame.Exists(key))
        {
            SaveGame.Delete(key);
        }
    }

    /// <summary>
    /// Checks the equipped skin's remaining time on every read. If it has run out, the equipped
    /// entry is deleted and an empty string is returned, so an expired skin cannot stay equipped.
    /// </summary>
    public string GetWpnSkin(int _type)
    {
        string key = string.Format("{0}_{1}", Key_WpnSkin, _type);
        if (SaveGame.Exists(key))
        {
            string id = SaveGame.Load<string>(key);
            if (GetSkinTime(id) <= 0)
            {
                SaveGame.Delete(key);//皮肤过期，携带的角色皮肤删掉
                return string.Empty;
            }
            return id;
        }
        return string.Empty;
    }

    /// <summary>
    /// A _days of 0 stores DateTime.MaxValue as a permanent end time. Otherwise an inactive skin
    /// gets now plus _days, and an active one has _days added to its stored end time, so 3 days
    /// left plus 7 gives about 10. The skin is then added to the owned list.
    /// </summary>
    public void SaveSkinTime(string _id, int _days)
    {
        string key = string.Format("{0}_{1}", Key_SkinTime, _id);

        if (_days == 0)
        {
            SaveGame.Save(key, DateTime.MaxValue);
            debug.log("皮肤ID: " + _id + ", 剩余天数: 永久");
        }
        else
        {
            if (GetSkinTime(_id) <= 0)
            {
                SaveGame.Save(key, DateTime.Now.AddDays(_days));
                debug.log("皮肤ID: " + _id + ", 剩余天数: " + _days);
            }
            else
            {
                DateTime saveTime = SaveGame.Load<DateTime>(key);
                DateTime finTime = saveTime.AddDays(_days);
                SaveGame.Save(key, finTime);
                int day = Mathf.CeilToInt((float)finTime.Subtract(DateTime.Now).TotalDays);
                debug.log("皮肤ID: " + _id + ", 剩余天数: " + day);
            }
        }

        SaveOwnedSkins(_id);
    }

    /// <summary>
    /// Remaining whole days are rounded up, so 0.2 days left reports 1. Once it reaches 0 or less,
    /// the skin is removed from the owned list, its time key is deleted and 0 is returned, so this
    /// getter also writes storage.
    /// </summary>
    public int GetSkinTime(string _id)
    {
        string key = string.Format("{0}_{1}", Key_SkinTime, _id);
        if (SaveGame.Exists(key))
        {
            DateTime saveTime = SaveGame.Load<DateTime>(key);
            int days = Mathf.CeilToInt((float)saveTime.Subtract(DateTime.Now).TotalDays);
            if (days <= 0)
            {
                List<string> skinList = GetOwnedSkins();
                if (skinList.Contains(_id) && skinList.Remove(_id))//皮肤过期删掉拥有皮肤，删不掉时不变，不存盘
                {
                    SaveGame.Save(Key_OwnedSkins, skinList);
                }
                SaveGame.Delete(key);
                return 0;
            }
            return days;
        }
        return 0;
    }


    /// <summary>
    /// Permanent skins store DateTime.MaxValue, which leaves millions of days remaining and so
    /// passes the 999 threshold; any timed skin with more than 999 days left also counts.
    /// </summary>
    public bool IsSkinPermanent(string _id)
    {
        if (GetSkinTime(_id) > 999)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds the id only once, so repeated purchases or extensions keep a single entry.
    /// </summary>
    public void SaveOwnedSkins(string _id)
    {
        List<string> ownedSkins = GetOwnedSkins();
        if (ownedSkins.Contains(_id))
        {
            return;
        }
        ownedSkins.Add(_id);
        SaveGame.Save(Key_OwnedSkins, ownedSkins);
    }

    public List<string> GetOwnedSkins()
    {
        if (SaveGame.Exists(Key_OwnedSkins))
        {
            var value = SaveGame.Load<List<string>>(Key_OwnedSkins);
            return value;
        }
        return new List<string>();
    }


    #endregion


    #endregion




    #region 装备

    /// <summary>
    /// Equipment keys use the "equip_" prefix with the enum member name, for example
    /// "equip_GamFree".
    /// </summary>
    public void SaveEquipData<T>(Enum _enum, T _value)
    {
        string key = string.Format("equip_{0}", _enum);
        SaveGame.Save(key, _value);
    }

    public T GetEquipData<T>(Enum _enum)
    {
        string key = string.Format("equip_{0}", _enum);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<T>(key);
        }
        return default(T);
    }

    public void DeleteEquipData(Enum _enum)
    {
        string key = string.Format("equip_{0}", _enum);
        if (SaveGame.Exists(key))
        {
            SaveGame.Delete(key);
        }
    }

    public void SaveEquipData<T1, T2>(Enum _enum, T1 _argument, T2 _value)
    {
        string key = string.Format("equip_{0}_{1}", _enum, _argument);
        SaveGame.Save(key, _value);
    }

    public T2 GetEquipData<T1, T2>(Enum _enum, T1 _argument)
    {
        string key = string.Format("equip_{0}_{1}", _enum, _argument);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<T2>(key);
        }
        return default(T2);
    }

    public void DeleteEquipData<T>(Enum _enum, T _argument)
    {
        string key = string.Format("equip_{0}_{1}", _enum, _argument);
        if (SaveGame.Exists(key))
        {
            SaveGame.Delete(key);
        }
    }


    /// <summary>
    /// A null or empty list deletes the level's entry instead of saving an empty one; otherwise
    /// only each armor's SoleKey is stored, not the armor data.
    /// </summary>
    public void SaveCurLevelArmorKeys(int _lv, List<ArmorData> _list)
    {
        if (_list == null || _list.Count <= 0)
        {
            DeleteEquipData(EquipSaveKey.LvArmorKeys, _lv);
        }
        else
        {
            List<string> keys = new List<string>();
            for (int i = 0; i < _list.Count; i++)
            {
                keys.Add(_list[i].SoleKey);
            }
            SaveEquipData(EquipSaveKey.LvArmorKeys, _lv, keys);
        }
    }

    /// <summary>
    /// Returns null when the level has no entry, because the empty list created first is replaced
    /// by GetEquipData's default.
    /// </summary>
    public List<string> GetCurLevelArmorKeys(int _lv)
    {
        List<string> keys = new List<string>();
        keys = GetEquipData<int, List<string>>(EquipSaveKey.LvArmorKeys, _lv);
        return keys;
    }

    /// <summary>
    /// The first read seeds the free count with the configured maximum and persists it, so later
    /// reads return the stored count.
    /// </summary>
    public int GetGambleFree()
    {
        string key = string.Format("equip_{0}", EquipSaveKey.GamFree);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<int>(key);
        }
        else
        {
            int max = CustomVars.Instance.GAMBLE_CONFIG.MaxFreeNum;
            SaveEquipData(EquipSaveKey.GamFree, max);
            return max;
        }
    }

    /// <summary>
    /// Advances an existing end time by exactly one day from its previous value, not from now. An
    /// end time two days in the past moves to one day in the past, so a caller may need to call
    /// this again.
    /// </summary>
    public void RefreshGambleTime()
    {
        string key = string.Format("equip_{0}", EquipSaveKey.GamEndTime);
        if (SaveGame.Exists(key))
        {
            DateTime last = GetEquipData<DateTime>(EquipSaveKey.GamEndTime);
            SaveEquipData(EquipSaveKey.GamEndTime, last.AddDays(1));
        }
        else
        {
            SaveEquipData(EquipSaveKey.GamEndTime, DateTime.Now.AddDays(1));
        }
    }

    #endregion


    #region 任务

    /// <summary>
    /// Task keys combine member name and slot, for example "task_DataID_2".
    /// </summary>
    public void SaveTaskData<T>(TaskSaveKey _enum, int _slot, T _value)
    {
        string key = string.Format("task_{0}_{1}", _enum, _slot);
        SaveGame.Save(key, _value);
    }

    public T GetTaskData<T>(TaskSaveKey _enum, int _slot)
    {
        string key = string.Format("task_{0}_{1}", _enum, _slot);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<T>(key);
        }
        return default(T);
    }

    public void DeleteTaskData(TaskSaveKey _enum, int _slot)
    {
        string key = string.Format("task_{0}_{1}", _enum, _slot);
        if (SaveGame.Exists(key))
        {
            SaveGame.Delete(key);
        }
    }

    /// <summary>
    /// Clears the per-slot task fields but leaves the TaskSaveKey members not listed here, such as
    /// the counters and times.
    /// </summary>
    public void DeleteSingleTaskData(int _slot)
    {
        DeleteTaskData(TaskSaveKey.DataID, _slot);
        DeleteTaskData(TaskSaveKey.DataNum, _slot);
        DeleteTaskData(TaskSaveKey.DataFinish, _slot);
        DeleteTaskData(TaskSaveKey.DataFail, _slot);
        DeleteTaskData(TaskSaveKey.DataAcquire, _slot);
        DeleteTaskData(TaskSaveKey.DataTrack, _slot);
    }

    #endregion


    #region 商店(随机商人)

    /// <summary>
    /// The slot defaults to -1, which is still written into the key ("merchant_LastTime_-1"), so
    /// calls with and without a slot never share an entry.
    /// </summary>
    public void SaveMerchantData<T>(MerchantSaveKey _enum, T _value, int _slot = -1)
    {
        string key = string.Format("merchant_{0}_{1}", _enum, _slot);
        SaveGame.Save(key, _value);
    }

    public T GetMerchantData<T>(MerchantSaveKey _enum, int _slot = -1)
    {
        string key = string.Format("merchant_{0}_{1}", _enum, _slot);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<T>(key);
        }
        return default(T);
    }

    public void DeleteMerchantData(MerchantSaveKey _enum, int _slot = -1)
    {
        string key = string.Format("merchant_{0}_{1}", _enum, _slot);
        if (SaveGame.Exists(key))
        {
            SaveGame.Delete(key);
        }
    }

    /// <summary>
    /// Marks a unique shop item as sold; IsUniqueItemSold reports false until this has been called
    /// for that id.
    /// </summary>
    public void SaveShopUniqueItem(int _id)
    {
        SaveGame.Save(string.Format("ShopUniqueItem_{0}", _id), true);
    }

    public bool IsUniqueItemSold(int _id)
    {
        string key = string.Format("ShopUniqueItem_{0}", _id);
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<bool>(key);
        }
        return false;
    }

    #endregion

    #region 特殊的存储需求

    /// <summary>
    /// Uses the integer value of the SaveKey, so CamEffSwitch is stored under "SaveKey1".
    /// </summary>
    public void SetSaveKey(SaveKey key, int state)
    {
        SaveGame.Save(string.Format("SaveKey{0}", (int)key), state);
    }

    /// <summary>
    /// Relies on the SaveGame load overload that returns defaultValue when the key is absent, so no
    /// Exists check is needed.
    /// </summary>
    public int GetSaveKey(SaveKey key, int defaultValue = 0)
    {
        return SaveGame.Load<int>(string.Format("SaveKey{0}", (int)key), defaultValue);
    }

    #endregion

    public const int SpriteCount = 10;
    public const int MissionCount = 3;
    public const int MaxGetMissionCount = 3;
    public const int UniversalPieceID = 70706310;
    /// <summary>
    /// Holds one SaveDate per SaveKey for the life of this manager; GetSaveKey&lt;T&gt; adds
    /// entries and SetSaveKey(SaveKey) saves them.
    /// </summary>
    Dictionary<SaveKey, SaveDate> SaveCache = new Dictionary<SaveKey, SaveDate>();

    /// <summary>
    /// Saves only objects already loaded through GetSaveKey&lt;T&gt;; an uncached key is silently
    /// ignored.
    /// </summary>
    public void SetSaveKey(SaveKey key)
    {
        if (SaveCache.ContainsKey(key))
        {
            SaveCache[key].Save();
        }
    }

    /// <summary>
    /// On the first request, creates T, runs Load, and runs Init only if the marker key (the
    /// SaveKey's integer as a string) does not exist, then writes that marker and caches the
    /// object. Later requests return the cached instance, and a cached entry of a different type
    /// comes back as null from the as cast.
    /// </summary>
    public T GetSaveKey<T>(SaveKey key) where T : SaveDate, new()
    {
        T state = null;
        if (SaveCache.ContainsKey(key))
        {
            state = SaveCache[key] as T;
        }
        else
        {
            string keyId = StringTool.toString((int)key);
            state = new T();
            state.Load();
            if (!SaveGame.Exists(keyId))
            {
                state.Init();
                SaveGame.Save(keyId, true);
            }
            SaveCache.Add(key, state);
        }
        return state;
    }

    /// <summary>
    /// A sprite counts as owned only if its key exists and holds true.
    /// </summary>
    public bool IsHaveSprite(int spriteNum)
    {
        string key = $"SpriteNum{StringTool.toString(spriteNum)}Have";
        if (SaveGame.Exists(key) && SaveGame.Load<bool>(key))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// A first unlock saves ownership and the starting stage and updates two achievements. A
    /// repeated unlock instead grants pieces: 40 for sprites 7 to 10 and SpriteCount (10) for the
    /// rest.
    /// </summary>
    public void GetSprite(int spriteNum, int Stage)
    {
        string key = $"SpriteNum{StringTool.toString(spriteNum)}Have";
        if (SaveGame.Exists(key))
        {
            if (IsSpecialSpirte(spriteNum))
                GetSpritePiece(spriteNum, 40);
            else
                GetSpritePiece(spriteNum, SpriteCount);
        }
        else
        {
            SaveGame.Save<bool>($"SpriteNum{StringTool.toString(spriteNum)}Have", true);
            SaveGame.Save<int>($"SpriteNum{StringTool.toString(spriteNum)}Stage", Stage);
            //成就精灵解锁个数
            Singleton<AchievementSys>.Instance.SpriteAchieve(AchievementSys.SpriteTyp.SpriteNum);
            //成就精灵阶级和
            Singleton<AchievementSys>.Instance.SpriteAchieve(AchievementSys.SpriteTyp.SpriteStage);
        }
    }

    public bool IsSpecialSpirte(int spriteNum)
    {
        if (spriteNum == 7 || spriteNum == 8 || spriteNum == 9 || spriteNum == 10)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The piece item id is 70706200 plus the sprite number, so sprite 3 adds pieces to item
    /// 70706203.
    /// </summary>
    public void GetSpritePiece(int spriteNum, int pieceCount)
    {
        int PieceID = 70706200 + spriteNum;
        GameUtils.ItemMgr.AddItemCount(PieceID, pieceCount);
    }

    public bool IsSpriteFight(int spriteNum)
    {
        string key = $"SpriteNum{StringTool.toString(spriteNum)}Fight";
        if (SaveGame.Exists(key) && SaveGame.Load<bool>(key))
        {
            return true;
        }
        return false;
    }
    public bool IsSpriteAdven(int spriteNum)
    {
        string key = $"SpriteNum{StringTool.toString(spriteNum)}Adven";
        if (SaveGame.Exists(key) && SaveGame.Load<bool>(key))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Maps a fight slot to the sprite placed there, and 0 means the slot is empty, both when never
    /// set and after CancelFight.
    /// </summary>
    public int GetFightSpriteNum(int fightIndex)
    {
        string key = $"fightIndex{StringTool.toString(fightIndex)}";
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<int>(key);
        }
        return 0;
    }
    /// <summary>
    /// Writes both directions, the sprite's fight flag and the slot's sprite number; CancelFight
    /// must be given the same slot to clear both.
    /// </summary>
    public void SetFightSprite(int spriteNum, int fightIndex)
    {
        SaveGame.Save($"SpriteNum{StringTool.toString(spriteNum)}Fight", true);
        SaveGame.Save($"fightIndex{StringTool.toString(fightIndex)}", spriteNum);
    }
    /// <summary>
    /// Sets the adventure flag and records the mission id; CancelAdven clears the flag and resets
    /// the id to 0.
    /// </summary>
    public void SetFightAdven(int spriteNum, int missionID)
    {
        SaveGame.Save($"SpriteNum{StringTool.toString(spriteNum)}Adven", true);
        SetSpriteAdvenID(spriteNum, missionID);
    }
    public void SetSpriteAdvenID(int spriteNum, int missionID)
    {
        SaveGame.Save($"SpriteNum{StringTool.toString(spriteNum)}AdvenID", missionID);
    }

    public void CancelFight(int spriteNum, int fightIndex)
    {
        SaveGame.Save($"SpriteNum{StringTool.toString(spriteNum)}Fight", false);
        SaveGame.Save($"fightIndex{StringTool.toString(fightIndex)}", 0);
    }
    public void CancelAdven(int spriteNum)
    {
        SaveGame.Save($"SpriteNum{StringTool.toString(spriteNum)}Adven", false);
        SetSpriteAdvenID(spriteNum, 0);
    }
    /// <summary>
    /// 0 means no mission is held at this index, both when never set and after RemoveMissionId.
    /// </summary>
    public int GetMissionId(int missionIndex)
    {
        string key = $"missionIndex{StringTool.toString(missionIndex)}";
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<int>(key);
        }
        return 0;
    }

    public void RemoveMissionId(int missionIndex)
    {
        string key = $"missionIndex{StringTool.toString(missionIndex)}";
        SaveGame.Save(key, 0);
    }

    public void SetMissionId(int missionIndex, int missionID)
    {
        string key = $"missionIndex{StringTool.toString(missionIndex)}";
        SaveGame.Save(key, missionID);
    }

    public void SaveCurTime(string timer)
    {
        SaveGame.Save<string>("CurTime", timer);
    }
    public string GetSaveTime()
    {
        string key = $"CurTime";
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<string>("CurTime");
        }
        return string.Empty;
    }

    public int GetMinTime(int missID)
    {
        string key = $"MinTime{missID.ToString()}";
        if (SaveGame.Exists(key))
        {
            return SaveGame.Load<int>(key);
        }
        return 0;
    }
    /// <summary>
    /// Accumulates rather than overwrites: a stored 30 plus time 15 is saved as 45.
    /// </summary>
    public void SaveMinTime(int missID, int time)
    {
        string key = $"MinTime{missID.ToString()}";
        int curtime = GetMinTime(missID);
        SaveGame.Save<int>(key, curtime + time);
    }
    /// <summary>
    /// Resets the mission's total to 0 by writing, so the key keeps existing.
    /// </summary>
    public void RemoveMinTime(int missID)
    {
        string key = $"MinTime{missID.ToString()}";
        SaveGame.Save<int>(key, 0);
    }
    /// <summary>
    /// Before any slot is bought, the configured initial slot count is returned without being
    /// stored.
    /// </summary>
    public int GetOwnedBagSlot()
    {
        if (SaveGame.Exists("OwnedBagSlot"))
        {
            return SaveGame.Load<int>("OwnedBagSlot");
        }
        else
        {
            return CustomVars.Instance.BAG_CONFIG.InitSlots;
        }
    }

    /// <summary>
    /// Starts from the configured initial count when nothing is stored, so with InitSlots 20 the
    /// first call saves and returns 21.
    /// </summary>
    public int ObtainNewBagSlot()
    {
        int ownedSlot = GetOwnedBagSlot();
        ownedSlot += 1;
        SaveGame.Save("OwnedBagSlot", ownedSlot);
        return ownedSlot;
    }
    /// <summary>
    /// Adds num to the stored total; a total of 6 plus 30 is saved as 36.
    /// </summary>
    public void SaveRmbCount(int num)
    {
        int RMBCount = GetRmbCount();
        RMBCount += num;
        SaveGame.Save($"RmbCount", RMBCount);
    }

    public int GetRmbCount()
    {
        int rmbCount = SaveGame.Load<int>($"RmbCount");
        return rmbCount;
    }
    /// <summary>
    /// A one-time grant: once the MorrowAwardSave is over, 150 of item 70706207 are added and a
    /// marker is written, so later calls do nothing.
    /// </summary>
    public void SendPiece()
    {
        string key = string.Format("SevenSendPiece");
        if (!SaveGame.Exists(key))
        {
            if (MorrowAwardSave.Loads().IsOver)
            {
                GameUtils.ItemMgr.AddItem(70706207, 150);
                SaveGame.Save<int>("SevenSendPiece", 0);
            }
        }
    }

    public void SaveName(string name)
    {
        SaveGame.Save($"NickName", name);
    }
    /// <summary>
    /// Returns null, not an empty string, when no name has been saved.
    /// </summary>
    public string GetName()
    {
        if (SaveGame.Exists("NickName"))
        {
            return SaveGame.Load<string>($"NickName");
        }
        return null;
    }
    /// <summary>
    /// Gives a random name only when none exists, so an existing name is never replaced.
    /// </summary>
    public void SetDefaultName()
    {
        var hasName = SaveGame.Exists("NickName");
        if (!hasName)
        {
            var newName = GameUtils.RandName();
            SaveGame.Save($"NickName", newName);
            debug.log(newName);
        }
    }
    public void SaveAbnormalResults(bool bo)
    {
        SaveGame.Save($"AbnormalResults", bo);
    }
    /// <summary>
    /// Returns false until a result has been saved.
    /// </summary>
    public bool GetAbnormalResults()
    {
        if (SaveGame.Exists("AbnormalResults"))
        {
            return SaveGame.Load<bool>($"AbnormalResults");
        }
        return false;
    }
}

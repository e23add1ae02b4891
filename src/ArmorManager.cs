/*
 * Keeps the player's armor in memory grouped by level, with a list of owned levels kept in
 * descending order. Both are mirrored into SaveManager: each armor under its SoleKey, each level's
 * SoleKey list, and the level list itself. OnModuleInit rebuilds the dictionary from those saves.
 * The generation methods roll an ArmorData from the drop, tower or gamble tables and return null
 * when its SoleKey is already owned. ObtainArmor, LoseArmor and the batch methods then update both
 * the dictionary and the saves. Armor saves requested through AddSaveEquipData are queued and
 * written one at a time from OnModuleUpdate.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class ArmorManager : IGameModule
{
    /// <summary>
    /// Pending armor saves keyed by SoleKey; only the first request for a key is queued until that
    /// entry is written.
    /// </summary>
    private List<UniRx.Tuple<string, ArmorData>> WaitSaveEquipDataList = new List<UniRx.Tuple<string, ArmorData>>();
    public Dictionary<int, List<ArmorData>> OwnedArmors => m_ownedArmors;

    public List<int> OwnedArmorLvs => m_ownedArmorLvs;

    /// <summary>
    /// Clamps to 0..MaxFreeNum; reaching the maximum deletes the saved refill end time because no
    /// countdown is needed then.
    /// </summary>
    public int GambleFree
    {
        get => m_gamFree;
        set
        {
            m_gamFree = value;
            if (m_gamFree < 0)
                m_gamFree = 0;
            else if (m_gamFree > CustomVars.Instance.GAMBLE_CONFIG.MaxFreeNum)
                m_gamFree = CustomVars.Instance.GAMBLE_CONFIG.MaxFreeNum;

            if (m_gamFree == CustomVars.Instance.GAMBLE_CONFIG.MaxFreeNum)
                Singleton<SaveManager>.Instance.DeleteEquipData(SaveManager.EquipSaveKey.GamEndTime);
            Singleton<SaveManager>.Instance.SaveEquipData(SaveManager.EquipSaveKey.GamFree, value);
        }
    }
    /// <summary>
    /// Time left until the next free gamble is restored; only NeedGambleCountDown sets it.
    /// </summary>
    public TimeSpan GambleTime { get; private set; }

    public int GambleMortal
    {
        get => m_gamMortal;
        set
        {
            m_gamMortal = value;
            if (m_gamMortal < 0)
                m_gamMortal = 0;
            Singleton<SaveManager>.Instance.SaveEquipData(SaveManager.EquipSaveKey.GamMortal, value);
        }
    }

    public int GambleCount
    {
        get => m_gamCount;
        set
        {
            m_gamCount = value;
            Singleton<SaveManager>.Instance.SaveEquipData(SaveManager.EquipSaveKey.GamCount, value);
        }
    }

    private Dictionary<int, List<ArmorData>> m_ownedArmors;
    private List<int> m_ownedArmorLvs;
    /// <summary>
    /// isSave is the update counter that throttles WaitSaveEquipData, not a flag.
    /// </summary>
    private int m_gamFree, m_gamMortal, m_gamCount, isSave;

    /// <summary>
    /// A missing level list is treated as empty. For each saved level, the stored SoleKey list is
    /// read and every armor is loaded by key, so the dictionary follows OwnedLvs.
    /// </summary>
    public void OnModuleInit()
    {
        m_ownedArmorLvs = Singleton<SaveManager>.Instance.GetEquipData<List<int>>(SaveManager.EquipSaveKey.OwnedLvs);

        m_ownedArmors = new Dictionary<int, List<ArmorData>>();
        if (m_ownedArmorLvs == null)
            m_ownedArmorLvs = new List<int>();
        if (m_ownedArmorLvs.Count > 0)
        {
            List<string> ownedArmorKeys;
            List<ArmorData> ownedArmors;
            for (int i = 0; i < m_ownedArmorLvs.Count; i++)
            {
                ownedArmorKeys = Singleton<SaveManager>.Instance.GetEquipData<int, List<string>>(SaveManager.EquipSaveKey.LvArmorKeys, m_ownedArmorLvs[i]);
                ownedArmors = new List<ArmorData>();
                for (int j = 0; j < ownedArmorKeys.Count; j++)
                {
                    ownedArmors.Add(Singleton<SaveManager>.Instance
                        .GetEquipData<string, ArmorData>(SaveManager.EquipSaveKey.Armor, ownedArmorKeys[j]));
                }
                m_ownedArmors.Add(m_ownedArmorLvs[i], ownedArmors);
            }
        }

        m_gamMortal = Singleton<SaveManager>.Instance.GetEquipData<int>(SaveManager.EquipSaveKey.GamMortal);
        m_gamCount = Singleton<SaveManager>.Instance.GetEquipData<int>(SaveManager.EquipSaveKey.GamCount);
        m_gamFree = Singleton<SaveManager>.Instance.GetGambleFree();
    }

    public void OnModuleResetData()
    {
    }

    public void OnModulePrepared()
    {
    }

    public void OnModuleInitComplete()
    {
        Singleton<PlayerEquipMgr>.Instance.RefreshBodyArmorAttr();
        Singleton<BagMgr>.Instance.Init();
    }

    public void OnModuleUpdate() { 
        WaitSaveEquipData();    
    }

    public void OnModuleQuit()
    {
    }
    
    /// <summary>
    /// Quality uses one roll checked from ratio5 down to ratio1, taking the first column the roll
    /// does not exceed. With ratio5 at 0.02 and ratio4 at 0.1, a roll of 0.05 gives quality 4. If
    /// no column matches, quality stays 1. Only qualities 4 and 5 get a second roll, against set4
    /// or set5.
    /// </summary>
    public ArmorData CalcRandArmor(int _itemId,bool isDebug = false)
    {
        var type = GameUtils.Range(1, 7);
        var randomValue = UnityEngine.Random.Range(0f, 1f);
        int quality = 1;
        for (int i = 5; i >= 1; i--)
        {
            if (randomValue <= CSV.EquipDrop.Instance().getfloatById(_itemId.toString(), "ratio" + i))
            {
                quality = i;
                break;
            }
        }
        bool isSet = false;
        if (quality >= 4)
        {
            randomValue = UnityEngine.Random.Range(0f, 1f);
            if (randomValue <= (float)CSV.EquipDrop.Instance().getfloatById(_itemId.toString(), "set"+quality))
            {
                isSet = true;
            }
        }
        int level = 1;
        // Level is random for debug rolls, comes from the current chapter's equipLv range in a
        // non-test battle, and is 1 otherwise.
        if (isDebug)
        {
            level = GameUtils.Range(1, 10);
        }
        else
        if(!MonoSingleton<GameManager>.Instance.IsTest&&GameUtils.InBattle)
        {
            var curLevel = GameUtils.GetModule<RoomManager>().CurChapterData.equipLv;
            level = GameUtils.Range(curLevel[0], curLevel[1]);
        }
        bool twoFix = false;
        randomValue = UnityEngine.Random.Range(0f, 1f);
        if (randomValue <= (float)CSV.EquipDrop.getline(_itemId).twoFix)
        {
            twoFix = true;
        }
        var dt = new ArmorData(type, quality, isSet, level, twoFix);
        // IsSameSoleKey returns true when the key is unused, so a collision with an owned armor
        // yields null here.
        if (!IsSameSoleKey(dt.SoleKey))
        {
            return null;
        }

        return dt;
    }
    /// <summary>
    /// 计算随机装备
    /// </summary>
    public ArmorData TowerCalcRandArmor(int _itemId,int Layer)
    {
        var type = GameUtils.Range(1, 7);
        var randomValue = UnityEngine.Random.Range(0f, 1f);
        int quality = 1;
        for (int i = 5; i >= 1; i--)
        {
            if (randomValue <= CSV.EquipDrop.Instance().getfloatById(_itemId.toString(), "ratio" + i))
            {
                quality = i;
                break;
            }
        }
        bool isSet = false;
        if (quality >= 4)
        {
            randomValue = UnityEngine.Random.Range(0f, 1f);
            if (randomValue <= (float)CSV.EquipDrop.Instance().getfloatById(_itemId.toString(), "set" + quality))
            {
                isSet = true;
            }
        }
        int level = 1;
        // Above layer 200 the level is 10 when the roll reaches 10 and 9 otherwise; at or below
        // it, the layer's EquipLevel is used, plus one on that same roll.
        if(Layer > 200)
        {
            level = GameUtils.Range(1, 10);
            if (level >= 10)
            {
                level = 10;
            }
            else
            {
                level = 9;
            }
        }
        else
        {
            level = GameUtils.Range(1, 10);
            if (level >= 10)
            {
                level = (int)CSV.TowerInfo.getline(Layer).EquipLevel + 1;
            }
            else
            {
                level = (int)CSV.TowerInfo.getline(Layer).EquipLevel;
            } 
        }
        bool twoFix = false;
        randomValue = UnityEngine.Random.Range(0f, 1f);
        if (randomValue <= (float)CSV.EquipDrop.getline(_itemId).twoFix)
        {
            twoFix = true;
        }
        var dt = new ArmorData(type, quality, isSet, level, twoFix);
        if (!IsSameSoleKey(dt.SoleKey))
        {
            return null;
        }

        return dt;
    }

    /// <summary>
    /// These direct constructions always get one fixed attribute and no set flag; the id overload
    /// reads type, quality, set and level from the EquipInfo row.
    /// </summary>
    public ArmorData CalcArmor(int type, int quality, int level)
    {
        var dt = new ArmorData(type, quality, false, level,false);
        if (!IsSameSoleKey(dt.SoleKey))
        {
            return null;
        }
        return dt;
    }

    public ArmorData CalcArmor(int id)
    {
        var dt = new ArmorData(id);
        if (!IsSameSoleKey(dt.SoleKey))
        {
            return null;
        }
        return dt;
    }

    /// <summary>
    /// 赌装备
    /// </summary>
    /// <param name="_slot">槽位（1-8）</param>
    /// <param name="_showLv">等级下界（1-10）</param>
    /// <param name="_bonus">保底池</param>
    public ArmorData GambleArmor(int _slot, int _showLv, bool _bonus = false)
    {
        // Slot 8 builds armor type 7, while table lookups still use the slot number as the row id.
        int index = _slot == 8 ? 7 : _slot;
        var id = _slot.toString();
        ObscuredFloat p_gamBonus = CSV.EquipGameble.getline(_slot).actBonus;
        var randomValue = UnityEngine.Random.Range(0f, 1f);
        int quality = 1;
        // Outside the bonus pool, a purple chance of GambleCount × 0.2 is tried before the table:
        // 3 gambles give 0.6, and 5 or more make it certain. A hit saves the GamPurple flag, which
        // turns this chance off.
        if (!_bonus)
        {
            bool isFull = true;
            bool purpleMax = Singleton<SaveManager>.Instance.GetEquipData<bool>(SaveManager.EquipSaveKey.GamPurple);
            if (!purpleMax)
            {
                float ratio = m_gamCount * 0.2f;
                debug.log("赌博总次数: " + m_gamCount + ", 紫装概率: " + ratio);
                if (randomValue <= ratio)
                {
                    quality = 4;
                    isFull = false;
                    Singleton<SaveManager>.Instance.SaveEquipData(SaveManager.EquipSaveKey.GamPurple, true);
                    debug.log("前5次赌博获得了紫装");
                }
            }

            // The table ratios are scaled by the row's actBonus, and the roll already used for the
            // purple chance is reused here.
            if (isFull)
            {
                for (int i = 5; i >= 1; i--)
                {
                    if (randomValue <= CSV.EquipGameble.Instance().getfloatById(id, "ratio" + i) * p_gamBonus)
                    {
                        quality = i;
                        break;
                    }
                }
            }
        }
        else
        {
            // The bonus pool starts at quality 3 and checks only columns 5 and 4, so it never
            // yields less than 3.
            quality = 3;
            for (int i = 5; i >= 4; i--)
            {
                if (randomValue <= CSV.EquipGameble.Instance().getfloatById(id, "ratio" + i) * p_gamBonus)
                {
                    quality = i;
                    break;
                }
            }
        }
        
        bool isSet = false;
        if (quality >= 4)
        {
            randomValue = UnityEngine.Random.Range(0f, 1f);
            if (randomValue <= CSV.EquipGameble.Instance().getfloatById(id, "set" + quality))
            {
                isSet = true;
            }
        }
        // Level is _showLv plus a bonus. Columns level(10 - _showLv) down to level0 each get a
        // fresh roll, and the first hit adds its index. So _showLv 7 can add 0 to 3, and the level
        // never passes 10.
        int level = _showLv;
        int upgrade = 10 - _showLv;
        int getLevel = 0;
        for (int i = upgrade; i >= 0; i--)
        {
            randomValue = UnityEngine.Random.Range(0f, 1f);
            if (randomValue <= CSV.EquipGameble.Instance().getfloatById(id, "level" + i))
            {
                getLevel = i;
                break;
            }
        }
        level += getLevel;
        bool twoFix = false;
        // GamNum counts every gamble, including ones later rejected for a duplicate key; the first
        // five gambles always give level 1.
        var count = Singleton<SaveManager>.Instance.GetEquipData<int>(SaveManager.EquipSaveKey.GamNum);
        count++;
        Singleton<SaveManager>.Instance.SaveEquipData(SaveManager.EquipSaveKey.GamNum, count);
        if (count <= 5)
        {
            level = 1;
        }
        var dt = new ArmorData(index,quality, isSet, level, twoFix);
        if (!IsSameSoleKey(dt.SoleKey))
        {
            return null;
        }

        // Achievement progress is recorded only for armor that passed the SoleKey check.
        Singleton<AchievementSys>.Instance.EquipAchieve(AchievementSys.EquipTyp.GamNum, dt);
        Singleton<AchievementSys>.Instance.EquipAchieve(AchievementSys.EquipTyp.EquipType, dt);
        return dt;
    }

    /// <summary>
    /// Scans every owned armor and returns false as soon as one has the same SoleKey, true when the
    /// key is free.
    /// </summary>
    public bool IsSameSoleKey(string key)
    {
        var enumerator = m_ownedArmors.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var ls = enumerator.Current.Value;
            for (int i = 0; i < ls.Count; i++)
            {
                if (StringTool.StringSame(ls[i].SoleKey, key))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// The SoleKey check happens only when the armor's level is not yet in the dictionary; that
    /// case also creates the level's list and inserts the level into OwnedArmorLvs.
    /// </summary>
    public void ObtainArmor(ArmorData _armor)
    {
        if (!m_ownedArmors.ContainsKey(_armor.Level))
        {
            if (!IsSameSoleKey(_armor.SoleKey))
            {
                return;
            }

            GameUtils.AddOrSet(m_ownedArmors, _armor.Level, new List<ArmorData>());
            //顺序排入
            if (!m_ownedArmorLvs.Contains(_armor.Level))
            {
                if (m_ownedArmorLvs.Count > 0)
                {
                    // Inserts before the first smaller level, keeping the list descending: adding
                    // 7 to [9, 5, 2] gives [9, 7, 5, 2], and a level below all of them goes to the
                    // back.
                    var index = 0;
                    for (int i = 0; i < m_ownedArmorLvs.Count; i++)
                    {
                        if (_armor.Level > m_ownedArmorLvs[i])
                        {
                            index = i;
                            break;
                        }

                        index++;
                    }

                    m_ownedArmorLvs.Insert(index, _armor.Level);
                }
                else
                {
                    m_ownedArmorLvs.Add(_armor.Level);
                }

                Singleton<SaveManager>.Instance.SaveEquipData(SaveManager.EquipSaveKey.OwnedLvs, m_ownedArmorLvs);
            }
        }
        //根据品质顺序排入
        if (m_ownedArmors[_armor.Level].Count > 0)
        {
            // Uses the same insertion by quality within the level: the new armor goes after every
            // armor of equal or higher quality and before the first lower one.
            var index = 0;
            for (int i = 0; i < m_ownedArmors[_armor.Level].Count; i++)
            {
                if (_armor.Quality > m_ownedArmors[_armor.Level][i].Quality)
                {
                    index = i;
                    break;
                }

                index++;
            }

            m_ownedArmors[_armor.Level].Insert(index, _armor);
        }
        else
        {
            m_ownedArmors[_armor.Level].Add(_armor);
        }

        // After this level's SoleKey list is saved, GetArmor is broadcast with the new armor.
        Singleton<SaveManager>.Instance.SaveCurLevelArmorKeys(_armor.Level, m_ownedArmors[_armor.Level]);
        vp_GlobalEvent<ArmorData>.Send("GetArmor",_armor);
    }

    /// <summary>
    /// Matches by SoleKey within the armor's level only and leaves the stored armor record in
    /// place, which is why SingleResolve deletes that record first. An emptied level is dropped
    /// through RemoveFromArmorLvSave.
    /// </summary>
    public void LoseArmor(ArmorData _armor)
    {
        if (m_ownedArmors.TryGetValue(_armor.Level, out List<ArmorData> armor))
        {
            var index = -1;
            for (int i = 0; i < armor.Count; i++)
            {
                if (StringTool.StringSame(armor[i].SoleKey, _armor.SoleKey))
                {
                    index = i;
                    break;
                }
            }
            if (index >= 0)
            {
                armor.RemoveAt(index);
                Singleton<SaveManager>.Instance.SaveCurLevelArmorKeys(_armor.Level, m_ownedArmors[_armor.Level]);
                RemoveFromArmorLvSave(_armor.Level);
            }
        }
    }

    /// <summary>
    /// Each owned armor found by SoleKey adds its table resolve value to the total and has its
    /// record deleted; armors not owned add nothing. Key lists are saved once per affected level
    /// after all removals, so resolve values 5 and 8 on one level return 13 with one save.
    /// </summary>
    public int BatchLoseArmor(List<ArmorData> _armors)
    {
        var total = 0;
        var levels = new List<int>();
        for (int i = 0; i < _armors.Count; i++)
        {
            if (m_ownedArmors != null && m_ownedArmors.TryGetValue(_armors[i].Level, out List<ArmorData> armor))
            {
                var index = -1;
                for (int j = 0; j < armor.Count; j++)
                {
                    if (StringTool.StringSame(armor[j].SoleKey, _armors[i].SoleKey))
                    {
                        index = j;
                        break;
                    }
                }

                if (index >= 0)
                {
                    var soleKey = _armors[i].SoleKey;
                    total += (int)_armors[i].CsvData.resolve;
                    if (!levels.Contains(_armors[i].Level))
                    {
                        levels.Add(_armors[i].Level);
                    }

                    armor.RemoveAt(index);
                    Singleton<SaveManager>.Instance.DeleteEquipData(SaveManager.EquipSaveKey.Armor, soleKey);
                }
            }
        }

        // Levels whose list became empty are removed here, from both the dictionary and the saved
        // level list.
        if (levels.Count > 0)
        {
            for (int i = 0; i < levels.Count; i++)
            {
                if (m_ownedArmors.TryGetValue(levels[i], out List<ArmorData> armors))
                {
                    Singleton<SaveManager>.Instance.SaveCurLevelArmorKeys(levels[i], armors);
                }

                RemoveFromArmorLvSave(levels[i]);
            }
        }
        return total;
    }

    /// <summary>
    /// Null or empty input does nothing. Otherwise the returned total is added to item 10005 and
    /// broadcast with ArmorResolveRefresh, and the bag flag on the battle UI is hidden.
    /// </summary>
    public void BatchResolve(List<ArmorData> _armors)
    {
        if (_armors == null || _armors.Count <= 0)
        {
            return;
        }
        var total= BatchLoseArmor(_armors);
        GameUtils.ItemMgr.AddItemCount(10005, total);
        vp_GlobalEvent<int>.Send("ArmorResolveRefresh",total);
        GameUtils.BattleUi.m_bagflag.visible = false;

    }

    /// <summary>
    /// Adds the resolve value to item 10005 and deletes the stored record before LoseArmor removes
    /// the armor from its level list.
    /// </summary>
    public void SingleResolve(ArmorData _armor)
    {
        var total = _armor.CsvData.resolve;
        GameUtils.ItemMgr.AddItemCount(10005, (int)total);
        Singleton<SaveManager>.Instance.DeleteEquipData(SaveManager.EquipSaveKey.Armor, _armor.SoleKey);
        LoseArmor(_armor);
        vp_GlobalEvent<int>.Send("ArmorResolveRefresh", (int)total);
    }

    /// <summary>
    /// Does nothing unless the level exists with a null or empty list. In that case the level
    /// leaves OwnedArmorLvs, that list is saved, and the dictionary entry is removed.
    /// </summary>
    private void RemoveFromArmorLvSave(int _level)
    {
        if (m_ownedArmors.TryGetValue(_level, out List<ArmorData> armors))
        {
            if (armors == null || armors.Count <= 0)
            {
                var index = -1;
                for (int i = 0; i < m_ownedArmorLvs.Count; i++)
                {
                    if (m_ownedArmorLvs[i] == _level)
                    {
                        index = i;
                        break;
                    }
                }

                if (index >= 0)
                {
                    m_ownedArmorLvs.RemoveAt(index);
                    Singleton<SaveManager>.Instance.SaveEquipData(SaveManager.EquipSaveKey.OwnedLvs, m_ownedArmorLvs);
                }

                m_ownedArmors.Remove(_level);
            }
        }
    }

    /// <summary>
    /// Deletes each armor record and each level's key list before clearing memory, because the
    /// level list is needed to find those keys. GlobalConfig.SoleKey is reset to 0 along with its
    /// saved value, and equipped armor data is cleared.
    /// </summary>
    public void DeleteAllArmors()
    {
        if (m_ownedArmors.Count > 0)
        {
            var enumerator = m_ownedArmors.GetEnumerator();
            while (enumerator.MoveNext())
            {
                List<ArmorData> armors = enumerator.Current.Value;
                for (int i = 0; i < armors.Count; i++)
                {
                    Singleton<SaveManager>.Instance.DeleteEquipData(SaveManager.EquipSaveKey.Armor, armors[i].SoleKey);
                }
            }
        }

        for (int i = 0; i < m_ownedArmorLvs.Count; i++)
        {
            Singleton<SaveManager>.Instance.DeleteEquipData(SaveManager.EquipSaveKey.LvArmorKeys, m_ownedArmorLvs[i]);
        }

        m_ownedArmors.Clear();
        m_ownedArmorLvs.Clear();
        GlobalConfig.SoleKey = 0;
        Singleton<SaveManager>.Instance.DeleteEquipData(SaveManager.EquipSaveKey.OwnedLvs);
        Singleton<SaveManager>.Instance.DeleteEquipData(SaveManager.EquipSaveKey.SoleKey);
        Singleton<PlayerEquipMgr>.Instance.ClearAllArmorData();
    }

    /// <summary>
    /// The setter stops the count at 0; the refill time is refreshed on every call.
    /// </summary>
    public void ConsumeGambleFree()
    {
        GambleFree--;
        Singleton<SaveManager>.Instance.RefreshGambleTime();
    }

    /// <summary>
    /// 计算是否需要启动赌靶场倒计时
    /// </summary>
    public bool NeedGambleCountDown()
    {
        // Below the maximum, a passed end time restores the full count; otherwise each whole day
        // left lowers it. With MaxFreeNum 3 and an end time 1 day 5 hours away, days is 1,
        // GambleFree becomes 1 and GambleTime is 5 hours.
        if (GambleFree >= CustomVars.Instance.GAMBLE_CONFIG.MaxFreeNum)
            return false;
        var targetTime = Singleton<SaveManager>.Instance.GetEquipData<DateTime>(SaveManager.EquipSaveKey.GamEndTime);
        var currentTime = DateTime.Now;
        if (currentTime.Subtract(targetTime).TotalSeconds >= 0)
        {
            GambleFree = CustomVars.Instance.GAMBLE_CONFIG.MaxFreeNum;
            return false;
        }
        else
        {
            var days = (int)targetTime.Subtract(currentTime).TotalDays;
            GambleFree = CustomVars.Instance.GAMBLE_CONFIG.MaxFreeNum - 1 - days;
            // Removing the whole days leaves only the time until the next single refill.
            GambleTime = targetTime.AddDays(-days).Subtract(currentTime);
            return true;
        }
    }
    public void OnApplicationPause(bool isfocus)
    {
    }
    public void OnApplicationFocus(bool isfocus)
    {
    }

    /// <summary>
    /// A key that is already waiting is ignored, so the first ArmorData queued for that key is the
    /// one written.
    /// </summary>
    public void AddSaveEquipData(string key, ArmorData data)
    {
        for(int i = 0; i < WaitSaveEquipDataList.Count; i++)
        {
            if (WaitSaveEquipDataList[i].Item1 == key)
                return;
        }
        WaitSaveEquipDataList.Add(new UniRx.Tuple<string, ArmorData>(key, data));
    }

    /// <summary>
    /// isSave cycles from 0 to 3 only while the queue is non-empty, and an entry is written only at
    /// 0. Saves therefore happen at most once every four updates, oldest first.
    /// </summary>
    private void WaitSaveEquipData()
    {
        if (WaitSaveEquipDataList.Count > 0)
        {
            if (isSave == 0)
            {
                var t = WaitSaveEquipDataList[0];
                WaitSaveEquipDataList.RemoveAt(0);
                Singleton<SaveManager>.Instance.SaveEquipData(SaveManager.EquipSaveKey.Armor, t.Item1, t.Item2);
            }
            isSave++;
            if(isSave == 4)
            {
                isSave = 0;
            }
        }
    }
}

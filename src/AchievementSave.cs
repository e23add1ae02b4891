/*
 * Holds persisted achievement data: a map from achievement id to state and five running damage
 * totals, each stored under its own SaveGamePro key. Instances come from SaveManager through
 * Loads, and Load reads every key, passing the current field value as the fallback. SetState
 * changes a known id and calls Save. Save removes the previously scheduled save timer, schedules a
 * new one, and when it fires writes the six keys one after another, each step handing off to the
 * next through a short timer.
 */
using BayatGames.SaveGamePro;
using System.Collections.Generic;
using UnityEngine;
using Util;



public class AchievementSave : SaveManager.SaveDate
{
    static public SaveManager.SaveKey Key = SaveManager.SaveKey.AchievementSave;

    public enum SaveKey
    {
        AchieveState,        //成就状态
        EnemDamage,           //对敌总伤害
        OneHandSwordDamage,   //单手剑
        DaggerDamage,         //短剑
        BowDamage,            //弓
        PlayerDamage,         //承受的伤害
    }

    /// <summary>
    /// Each key is the AchievementSave key number followed by the field's enum index, as digits:
    /// AchieveState uses index 0 and PlayerDamage index 5.
    /// </summary>
    private static string ac = string.Format("{0}{1}", (int)Key, (int)SaveKey.AchieveState);
    private static string ed = string.Format("{0}{1}", (int)Key, (int)SaveKey.EnemDamage);
    private static string os = string.Format("{0}{1}", (int)Key, (int)SaveKey.OneHandSwordDamage);
    private static string dd = string.Format("{0}{1}", (int)Key, (int)SaveKey.DaggerDamage);
    private static string bd = string.Format("{0}{1}", (int)Key, (int)SaveKey.BowDamage);
    private static string pd = string.Format("{0}{1}", (int)Key, (int)SaveKey.PlayerDamage);

    /// <summary>
    /// Values are SaveType numbers from AchievementSys: 1 Noget, 2 Canget, 3 Yetget.
    /// </summary>
    public Dictionary<int, int> AchieveState = new Dictionary<int, int>(); //成就状态

    public float enemDamage; //对敌总伤害  
    public float oneHandSwordDamage; //单手剑伤害
    public float daggerDamage;  //短剑伤害
    public float bowDamage;  //弓伤害
    public float playerDamage;  //承受的伤害

    /// <summary>
    /// Handle of the pending delayed save, kept so the next Save call can remove it before adding
    /// another.
    /// </summary>
    Timer.TimerProc tp;

    public static AchievementSave Loads()
    {
        return Singleton<SaveManager>.Instance.GetSaveKey<AchievementSave>(Key);
    }

    /// <summary>
    /// Only the state map is cleared; the five damage totals keep their values.
    /// </summary>
    public override void Init()
    {
        AchieveState.Clear();
    }


    public override void Load()
    {

        AchieveState = SaveGame.Load<Dictionary<int, int>>(ac, AchieveState);
        enemDamage = SaveGame.Load<float>(ed, enemDamage);
        oneHandSwordDamage = SaveGame.Load<float>(os, oneHandSwordDamage);
        daggerDamage = SaveGame.Load<float>(dd, daggerDamage);
        bowDamage = SaveGame.Load<float>(bd, bowDamage);
        playerDamage = SaveGame.Load<float>(pd, playerDamage);
    }


    public override void Save()
    {
        // Removing the old timer first means several SaveState calls made close together lead to
        // one scheduled write rather than one per call.
        Timer.Instance.Remove(tp);
        tp = Timer.Instance.Add(5, 1, () => {
            // Each queued step writes one key, then passes its continuation bc to a 0.01 s timer,
            // so the following write starts on a later tick rather than inside the current one.
            PerformQueue Pq = new PerformQueue();
            Pq.Add((bc) =>
            {
                SaveGame.Save<Dictionary<int, int>>(ac, AchieveState);
                Timer.Instance.Add(0.01f, 1, bc);
            });
            Pq.Add((bc) =>
            {
                SaveGame.Save<float>(ed, enemDamage);
                Timer.Instance.Add(0.01f, 1, bc);
            });
            Pq.Add((bc) =>
            {
                SaveGame.Save<float>(os, oneHandSwordDamage);
                Timer.Instance.Add(0.01f, 1, bc);
            });
            Pq.Add((bc) =>
            {
                SaveGame.Save<float>(dd, daggerDamage);
                Timer.Instance.Add(0.01f, 1, bc);
            });
            Pq.Add((bc) =>
            {
                SaveGame.Save<float>(bd, bowDamage);
                Timer.Instance.Add(0.01f, 1, bc);
            });
            Pq.Add((bc) =>
            {
                SaveGame.Save<float>(pd, playerDamage);
                Timer.Instance.Add(0.01f, 1, bc);
            });
            // Starts the first step; the remaining five run in the order they were added.
            Pq.Next();
        });
    }


    /// <summary>
    /// An id absent from the map gives 0, which is no SaveType value, so callers testing for Noget
    /// treat it as not pending.
    /// </summary>
    public int GetState(int id)
    {
        if (AchieveState.ContainsKey(id))
        {
            return AchieveState[id];
        }
        else
            return 0;
    }

    /// <summary>
    /// Ids not already in the map are ignored; AchievementSys.Init adds every table id first, so
    /// only ids outside the table are dropped. Each accepted change schedules a Save of the whole
    /// map.
    /// </summary>
    public void SetState(int id, int State)
    {
        if (AchieveState.ContainsKey(id))
        {
            AchieveState[id] = State;
            Save();
        }

    }





}

/*
 * Saves a charge count and a map from tier index to a state flag, each under a key formed from the
 * save key and the field's index.
 */
using System.Collections.Generic;
using BayatGames.SaveGamePro;

public class TotalChargeSave : SaveManager.SaveDate
{
    public static SaveManager.SaveKey key = SaveManager.SaveKey.TotalChargeSave;

    public enum SaveKey
    {
        ChargeCount,
        ChargeState
    }
    static string cc = (int)key + "" + (int)SaveKey.ChargeCount;
    static string cs = (int)key + "" + (int)SaveKey.ChargeState;

    public int ChargeCount = 0;
    public Dictionary<int, bool> ChargeState = new Dictionary<int, bool>();//第N档充值状态

    public TotalChargeSave()
    {
    }

    public static TotalChargeSave Loads()
    {
        return Singleton<SaveManager>.Instance.GetSaveKey<TotalChargeSave>(key);
    }
    /// <summary>
    /// Init is empty, so fresh data keeps the field defaults: a count of 0 and an empty map.
    /// </summary>
    public override void Init()
    {

    }
    public override void Load()
    {
        ChargeCount = SaveGame.Load<int>(cc, ChargeCount);
        ChargeState = SaveGame.Load<Dictionary<int, bool>>(cs, ChargeState);
    }

    public override void Save()
    {
        SaveGame.Save(cc, ChargeCount);
        SaveGame.Save(cs, ChargeState);
    }

    /// <summary>
    /// Adds or overwrites the entry, then saves both fields, so each call writes to storage.
    /// </summary>
    public void SetState(int index, bool state)
    {
        if (!ChargeState.ContainsKey(index))
        {
            ChargeState.Add(index, state);
        }
        else
        {
            ChargeState[index] = state;
        }
        Save();
    }

    /// <summary>
    /// Indexes that were never set read as false.
    /// </summary>
    public bool GetState(int index)
    {
        if (ChargeState.ContainsKey(index))
        {
            return ChargeState[index];
        }
        return false;
    }
}

/*
 * Stores the currency ledger and the isOld flag in the save system. Each value has its own key,
 * built from the VerifySave save key followed by a VerifyKey index. Load reads each value and
 * falls back to the value already in the field. Save waits 0.2 seconds and cancels any pending
 * write first, so a burst of SetGetData or SetOutData calls ends in a single write.
 */
using System.Collections.Generic;
using BayatGames.SaveGamePro;
using CodeStage.AntiCheat.ObscuredTypes;


public class VerifySave : SaveManager.SaveDate
{
	public Dictionary<int, List<CurrencyContent>> getDic = new Dictionary<int, List<CurrencyContent>>();
    public Dictionary<int, List<ObscuredInt>> outDic = new Dictionary<int, List<ObscuredInt>>();

    public enum VerifyKey
    {
        GetData,
        OutData,
        OldCurrency,
    }
    public static SaveManager.SaveKey key = SaveManager.SaveKey.VerifySave;

    /// <summary>
    /// The key is the two ints joined as text. For example, a save key of 7 gives "70".
    /// </summary>
    public static string dt = key.ToInt().ToString() + VerifyKey.GetData.ToInt().ToString();

    public static string od = key.ToInt().ToString() + VerifyKey.OutData.ToInt().ToString();

    public static string oc = key.ToInt().ToString() + VerifyKey.OldCurrency.ToInt().ToString();

    /// <summary>
    /// Defaults to true, so a save that has no stored flag reads as old.
    /// </summary>
    public bool isOld = true;

    public static VerifySave Loads()
    {
        return Singleton<SaveManager>.Instance.GetSaveKey<VerifySave>(key);
    }

    public override void Init()
    {
        // Makes sure ids 2 and 3 exist in both dictionaries, which CurrencyVerify.VerifyData
        // relies on.
        if (!getDic.ContainsKey(2))
            getDic.Add(2, new List<CurrencyContent>());
        if (!getDic.ContainsKey(3))
            getDic.Add(3, new List<CurrencyContent>());
        if (!outDic.ContainsKey(2))
            outDic.Add(2, new List<ObscuredInt>());
        if (!outDic.ContainsKey(3))
            outDic.Add(3, new List<ObscuredInt>());
    }


    public override void Load()
    {
        getDic = SaveGame.Load<Dictionary<int, List<CurrencyContent>>>(dt, getDic);
        outDic = SaveGame.Load<Dictionary<int, List<ObscuredInt>>>(od, outDic);
        isOld = SaveGame.Load<bool>(oc, isOld);
    }

    private Timer.TimerProc tp;
    public override void Save()
    {
        // Removing the pending timer restarts the 0.2-second delay, and the write captures
        // whatever the fields hold when it fires.
        Timer.Instance.Remove(tp);
        tp = Timer.Instance.Add(0.2f, 1, () =>
        {
            tp = null;
            SaveGame.Save(dt, getDic);
            SaveGame.Save(od, outDic);
            SaveGame.Save(oc, isOld);
        });
        
    }

    public void SetGetData(Dictionary<int, List<CurrencyContent>> _curDic)
    {
        getDic = _curDic;
        Save();
    }

    public void SetOutData(Dictionary<int,List<ObscuredInt>> _curDic)
    {
        outDic = _curDic;
        Save();
    }
}

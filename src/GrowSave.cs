/*
 * Persists three integer counters for the growth gifts with SaveGamePro. Each counter is stored
 * under a key built from the save-manager key number followed by the enum index, as in
 * GradebagSave. Loads returns the shared instance from the SaveManager singleton. Init zeroes the
 * counters, Load reads each one with its current value as the fallback, and Save writes all three
 * together.
 */
using BayatGames.SaveGamePro;

/// <summary>
/// 成长礼包存档
/// </summary>
public class GrowSave : SaveManager.SaveDate
{
    /// <summary>
    /// 成长礼包key
    /// </summary>
    public enum SaveKey
    {
        OneNumber,                         //第一个礼包状态
        ThereeNumber,                      //第二个礼包状态
        SixNumber                          //第三个礼包状态
    }
    public static SaveManager.SaveKey key = SaveManager.SaveKey.GrowSave;
    /// <summary>
    /// Indices 0, 1 and 2 follow the enum order, so reordering SaveKey would read existing saves
    /// under different keys.
    /// </summary>
    private static string ok = string.Format("{0}{1}", (int)key, (int)SaveKey.OneNumber);                  //第一个礼包状态
    private static string tk = string.Format("{0}{1}", (int)key, (int)SaveKey.ThereeNumber);               //第二个礼包状态
    private static string sk = string.Format("{0}{1}", (int)key, (int)SaveKey.SixNumber);                 //第三个礼包状态
    public int oneNum;                                                                                      //第一个礼包状态
    public int threeNum;                                                                                    //第二个礼包状态
    public int sixNum;                                                                                      //第三个礼包状态

    public GrowSave()
    {

    }
    public static GrowSave Loads()
    {
        return Singleton<SaveManager>.Instance.GetSaveKey<GrowSave>(key);
    }
    public override void Init()
    {
        oneNum = 0;
        threeNum = 0;
        sixNum = 0;
    }
    public override void Load()
    {
        oneNum = SaveGame.Load<int>(ok, oneNum);
        threeNum = SaveGame.Load<int>(tk, threeNum);
        sixNum = SaveGame.Load<int>(sk, sixNum);
    }
    public override void Save()
    {
        SaveGame.Save<int>(ok, oneNum);
        SaveGame.Save<int>(tk, threeNum);
        SaveGame.Save<int>(sk, sixNum);
    }
}

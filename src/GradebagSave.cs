/*
 * Persists four level-gift claim flags with SaveGamePro, one bool per key. One-way setters mark a
 * gift claimed and then write all four flags back. Loads returns the instance held by the
 * SaveManager singleton under this class's key, so all callers share its fields.
 */
using BayatGames.SaveGamePro;

public class GradebagSave : SaveManager.SaveDate
{
    /// <summary>
    /// 关卡礼包key
    /// </summary>
    public enum SaveKey
    {
        FiveState,                 //5级礼包状态
        TenState,                  //10级礼包状态
        FifteenState,              //15级礼包状态
        TwentyState                //20级礼包状态
    }
    public static SaveManager.SaveKey key = SaveManager.SaveKey.GradebagSave;
    /// <summary>
    /// Each key joins the save-key number and the enum index, which starts at 0. If key converted
    /// to 3, the four keys would be 30, 31, 32 and 33.
    /// </summary>
    private static string fk = string.Format("{0}{1}", (int)key,(int)SaveKey.FiveState);                //5级礼包状态
    private static string tk = string.Format("{0}{1}", (int)key, (int)SaveKey.TenState);               //10级礼包状态
    private static string mk = string.Format("{0}{1}", (int)key, (int)SaveKey.FifteenState);           //15级礼包状态
    private static string dk = string.Format("{0}{1}", (int)key, (int)SaveKey.TwentyState);            //20级礼包状态
    public bool isFive;                     //5级礼包状态
    public bool isTen;                      //10级礼包状态
    public bool isFifteen;                  //15级礼包状态
    public bool isTwenty;                   //20级礼包状态

    public GradebagSave()
    {

    }

    public static GradebagSave Loads()
    {
        return Singleton<SaveManager>.Instance.GetSaveKey<GradebagSave>(key);
    }

    public override void Init()
    {
        isFive = false;
        isTen = false;
        isFifteen = false; 
        isTwenty = false;
    }
    public override void Load()
    {
        // The current field value is the fallback when nothing is stored under the key, so
        // whatever the field holds before Load, such as Init's false, is kept.
        isFive = SaveGame.Load<bool>(fk, isFive);
        isTen = SaveGame.Load<bool>(tk, isTen);
        isFifteen=  SaveGame.Load<bool>(mk, isFifteen);
        isTwenty = SaveGame.Load<bool>(dk, isTwenty);
    }
    public override void Save()
    {
        SaveGame.Save<bool>(fk, isFive); 
        SaveGame.Save<bool>(tk, isTen); 
        SaveGame.Save<bool>(mk, isFifteen); 
        SaveGame.Save<bool>(dk, isTwenty); 
    }
    /// <summary>
    /// Marks the gift claimed and saves only when the argument is false; passing true changes
    /// nothing. GradebagUI passes a button's enabled flag right after disabling it.
    /// </summary>
    public void Five(bool isfive)
    {
        if(!isfive)
        {
            isFive = true;
            Save();
        }

    }
    public void Ten(bool isten)
    {
        if (!isten)
        {
            isTen = true;
            Save();
        }
    }
    public void Fifteen(bool isfifteen)
    {
        if (!isfifteen)
        {
            isFifteen = true;
            Save();
        }
    }
    public void Twenty(bool istwenty)
    {
        if (!istwenty)
        {
            isTwenty = true;
            Save();
        }
    }
}

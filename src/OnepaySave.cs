/*
 * Keeps two first-charge flags, paid and prize claimed, each saved under a key formed from the
 * save key and the field's index.
 */
using BayatGames.SaveGamePro;

public class OnepaySave : SaveManager.SaveDate
{
    public static SaveManager.SaveKey key = SaveManager.SaveKey.OnepaySave;
    public enum SaveKey
    {
        OnepayState,
        OnepayPrizeState,
    }
    static string ok = (int)key + "" + (int)SaveKey.OnepayState;
    static string pk = (int)key + "" + (int)SaveKey.OnepayPrizeState;

    public OnepaySave()
    {
    }


    public static OnepaySave Loads()
    {
        return Singleton<SaveManager>.Instance.GetSaveKey<OnepaySave>(key);
    }



    public override void Load()
    {
        isOnepay = SaveGame.Load<bool>(ok, isOnepay);
        isOnepayPrize = SaveGame.Load<bool>(pk, isOnepayPrize);

    }

    public override void Save()
    {
        SaveGame.Save<bool>(ok, isOnepay);
        SaveGame.Save<bool>(pk, isOnepayPrize);
    }


    public override void Init()
    {
        isOnepay = false;
        isOnepayPrize = false;
    }


    public bool isOnepay;
    /// <summary>
    /// isOnepayPrize is the value FirstCharageData.Over returns.
    /// </summary>
    public bool isOnepayPrize;
    /// <summary>
    /// Onepay and Prize only ever set their flag to true and save at once; a false argument is
    /// ignored, and only Init clears the flags.
    /// </summary>
    public void Onepay(bool onepay)
    {
        if (onepay)
        {
            this.isOnepay = true;
            Save();
        }
    }
    public void Prize(bool onepayprize)
    {
        if (onepayprize)
        {
            this.isOnepayPrize = true;
            Save();
        }
    }
}

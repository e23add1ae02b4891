/*
 * Saves one counter, dropnum, with SaveGame under a key made from the DragonBoatSave save key and
 * the DropNum slot. Init seeds it from the config's StrawNum and saves.
 */
using BayatGames.SaveGamePro;
using UnityEngine;

public class DragonBoatSave : SaveManager.SaveDate
{
    public enum SaveType
    {
        DropNum = 0,
    }

    public int dropnum;
    static SaveManager.SaveKey key = SaveManager.SaveKey.DragonBoatSave;
    static string dn = string.Format("{0}_{1}", (int)key, (int)SaveType.DropNum);


    public static DragonBoatSave Loads()
    {
        return Singleton<SaveManager>.Instance.GetSaveKey<DragonBoatSave>(key);
    }


    public override void Init()
    {
        dropnum = CustomVars.Instance.ACTIVITY_CONFIG.StrawNum;
        Save();
    }

    public override void Load()
    {
        dropnum = SaveGame.Load<int>(dn, dropnum);
    }

    public override void Save()
    {
        SaveGame.Save<int>(dn, dropnum);
    }

    public void SetNum(int _num){
        // Subtracts and saves at once with no lower bound; 5 followed by SetNum(2) stores 3.
        dropnum -= _num;
        Save();
    }
}

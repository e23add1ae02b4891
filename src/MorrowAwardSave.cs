/*
 * Persists login-reward progress: the last login time, a login count and a finished flag, each
 * under its own SaveGame key. Loads gets the instance from the SaveManager singleton, and Load and
 * Save read and write all three fields together.
 */
using System;
using BayatGames.SaveGamePro;

public class MorrowAwardSave : SaveManager.SaveDate
{
    public static SaveManager.SaveKey key = SaveManager.SaveKey.MorrowAwradSave;

    public enum SaveKey
    {
        LoginTime,
        LoginNum,
        IsOver
    }
    /// <summary>
    /// Keys join the save key's int with the field's index; a key value of 5, for example, gives
    /// "50", "51" and "52".
    /// </summary>
    static string lt = (int)key + "" + (int)SaveKey.LoginTime;
    static string ln = (int)key + "" + (int)SaveKey.LoginNum;
    static string io = (int)key + "" + (int)SaveKey.IsOver;

    public int LoginTime;
    public int LoginNum;
    public bool IsOver;

    public MorrowAwardSave()
    {
    }

    public static MorrowAwardSave Loads()
    {
        return Singleton<SaveManager>.Instance.GetSaveKey<MorrowAwardSave>(key);
    }

    public override void Init()
    {
        LoginTime = 0;
        LoginNum = 0;
        IsOver = false;
    }

    public override void Load()
    {
        LoginTime = SaveGame.Load<int>(lt, LoginTime);
        LoginNum = SaveGame.Load<int>(ln, LoginNum);
        IsOver = SaveGame.Load<bool>(io, IsOver);
    }

    public override void Save()
    {
        SaveGame.Save<int>(lt, LoginTime);
        SaveGame.Save<int>(ln, LoginNum);
        SaveGame.Save<bool>(io, IsOver);
    }

    /// <summary>
    /// Returns LoginNum when isNewDay holds between time and the stored login date, and one less
    /// otherwise.
    /// </summary>
    public int GetLoginNum(DateTime time)
    {
        DateTime oldTime = TimeTool.GetDate(LoginTime);
        if (TimeTool.isNewDay(time, oldTime))
        {
            return LoginNum;
        }
        return LoginNum - 1;
    }

    public void FirstTime()
    {
        if (LoginNum <= 0)
        {
            Init();
            Save();
        }
    }
}

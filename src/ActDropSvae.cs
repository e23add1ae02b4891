/*
 * Keeps activity drop counters per integer key, each entry holding a per-level and a per-day
 * count, plus a stamp of the last daily reset in DropSky. Instances come from the save manager
 * through Loads. Save and Load write and read the dictionary and the stamp under two separate
 * keys, and Init empties the counters and stamps the current time. ClearLevel zeroes every level
 * count. ClearDays zeroes every daily count only when the activity clock has reached a new day
 * since the stamp. Both then save.
 */
using System.Collections.Generic;
using BayatGames.SaveGamePro;

/// <summary>
/// 活动可掉落数据存档
/// </summary>
public class ActDropSvae : SaveManager.SaveDate
{
    public enum SaveKey
    {
        DropMax, //每关该数量
        Time,        //每天清理数据
    }

    public static SaveManager.SaveKey key = SaveManager.SaveKey.ActDropSvae;

    public class ActDropAstrict
    {
        public int LevelCurNum;        //达到最大
        public int DailyCurNum;        //达到最大
    }

    /// <summary>
    /// Each key joins the integer of key with the integer of a value from this class's enum, so the
    /// dictionary and the stamp get distinct strings.
    /// </summary>
    private static string dm = $"{(int)key}{(int)SaveKey.DropMax}";
    private static string tt = $"{(int)key}{(int)SaveKey.Time}";
    public int DropSky;
    public Dictionary<int, ActDropAstrict> m_ActDropAstrictDic = new Dictionary<int, ActDropAstrict>();

    public static ActDropSvae Loads()
    {
        return Singleton<SaveManager>.Instance.GetSaveKey<ActDropSvae>(key);
    }

    public override void Save()
    {
        SaveGame.Save(dm, m_ActDropAstrictDic);
        SaveGame.Save(tt, DropSky);
    }

    public override void Load()
    {
        m_ActDropAstrictDic = SaveGame.Load(dm, m_ActDropAstrictDic);
        DropSky = SaveGame.Load(tt, DropSky);
    }

    public override void Init()
    {
        m_ActDropAstrictDic.Clear();
        DropSky = TimeTool.GetNow();
    }

    /// <summary>
    /// 清空关卡
    /// </summary>
    public void ClearLevel()
    {
        var v = m_ActDropAstrictDic.GetEnumerator();
        while (v.MoveNext())
        {
            v.Current.Value.LevelCurNum = 0;
        }
        Save();
    }
    /// <summary>
    /// 每日自动查看
    /// </summary>
    public void ClearDays()
    {
        // The day is compared with the activity manager's clock, and the reset stamp is taken
        // from the same clock.
        var date = GameUtils.GetModule<ActivityManager>().m_CurTime;
        var keyDate = TimeTool.GetDate(DropSky);
        bool v = TimeTool.isNewDay(date, keyDate);
        if (v)
        {
            var n = m_ActDropAstrictDic.GetEnumerator();
            while (n.MoveNext())
            {
                n.Current.Value.DailyCurNum = 0;
            }
            DropSky = TimeTool.GetNow(date);
        }
        Save();
    }
}

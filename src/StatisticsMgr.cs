/*
 * Gathers session and persistent statistics. Statistic objects update their own saved counts, and
 * AddData copies the counts of changed ones into a dictionary keyed by Id, which GetStatsData
 * reads. TaskData records session events: loot, kills and victory. Each kill is also tallied per
 * monster type in two dictionaries, and each dictionary is flushed to the save manager and emptied
 * by its own call. Reset clears the session lists and counters but leaves those dictionaries and
 * the totals untouched.
 */
using System.Collections.Generic;

/// <summary>
/// 统计管理器
/// </summary>
public class StatisticsMgr : Singleton<StatisticsMgr>
{
	#region Parameter
	
	public Dictionary<string, int> m_totalStatsDic = new Dictionary<string, int>();			//统计字典

	public Dictionary<string, int> TotalStatsDic	//统计字典
	{
		get { return m_totalStatsDic; }
        set { m_totalStatsDic = value; }
    }

    public Dictionary<int, int> m_monsterKillDic = new Dictionary<int, int>();

    public Dictionary<int, int> MonsterKillDic
    {
        get { return m_monsterKillDic; }
        set { m_monsterKillDic = value; }
    }

    /// <summary>
    /// 对局是否胜利
    /// </summary>
    public bool Success { get; private set; }

    #endregion

    #region Task

    public List<Monster> Kills = new List<Monster>();
    public List<ItemInfo> Items = new List<ItemInfo>();
    public Monster KillMeMonster;

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        Kills.Clear();
        Items.Clear();
        KillMeMonster = null;
        Success = false;
        KillCount = 0;
        HurtCount = 0;
        DeadCount = 0;
    }
    
    #endregion

    #region 统计
    /// <summary>
    /// 添加数据
    /// </summary>
    /// <param name="_base"></param>
    public void AddData(params StatisticsBase[] _base)
    {
        for (int i = 0; i < _base.Length; i++)
        {
            // Unchanged stats are skipped, and for the rest the stored value is overwritten with
            // the current saved Num rather than added to.
            if (!_base[i].Changed)
                continue;
            if (!m_totalStatsDic.ContainsKey(_base[i].Id))
            {
                m_totalStatsDic.Add(_base[i].Id, 0);
            }
            m_totalStatsDic[_base[i].Id] = _base[i].Num;
        }
    }

    public int GetStatsData(StatisticsType _type, params object[] _args)
    {
        int _value = 0;
        string _keyName = string.Empty;
        // Only Room builds a key, in the same form StatisticsRoom uses, so room "A1" becomes
        // "Room_A1"; every other type leaves the key empty.
        switch (_type)
        {
            case StatisticsType.Null:
                break;
            case StatisticsType.Chapter:
                break;
            case StatisticsType.Monster:
                break;
            case StatisticsType.Chest:
                break;
            case StatisticsType.Weapon:
                break;
            case StatisticsType.Player:
                break;
            case StatisticsType.Item:
                break;
            case StatisticsType.Task:
                break;
            case StatisticsType.Merchant:
                break;
            case StatisticsType.Sprite:
                break;
            case StatisticsType.Room:
                _keyName = string.Format("{0}_{1}", _type, (string)_args[0]);
                break;
            default:
                break;
        }

        // A key that is not present yields 0.
        if (m_totalStatsDic.TryGetValue(_keyName, out _value))
        {
            return _value;
        }

        return 0;
    }

    public int KillCount;
    public int HurtCount;
    public int DeadCount;

    public void TaskData(TaskType _type, object _data = null)
    {
        switch (_type)
        {
            case TaskType.Loot:
                ItemInfo _item = (ItemInfo)_data;
                Items.Add(_item);
                break;
            case TaskType.Kill:
                Monster kill = (Monster)_data;
                Kills.Add(kill);
                // KillCount mirrors the kill list length instead of counting separately.
                KillCount = Kills.Count;
                int _monsterType = (int)kill.monsterType;
                // Both tallies add an entry the first time a type is seen and are raised together;
                // one is keyed by the type's int value, the other by the enum itself.
                if (!m_monsterKillDic.ContainsKey(_monsterType))
                {
                    m_monsterKillDic.Add(_monsterType, 0);
                }

                if (!m_monsterKillNum.ContainsKey(kill.monsterType))
                {
                    m_monsterKillNum.Add(kill.monsterType, 0);
                }

                m_monsterKillDic[_monsterType]++;
                m_monsterKillNum[kill.monsterType]++;
                break;
            case TaskType.Success:
                Success = true;
                break;
            case TaskType.Meet:
                break;
            default:
                break;
        }
    }

    public void SaveRoomKilledMonsters()
    {
        // Writes each per-type count to the save manager, then clears this dictionary only, so
        // m_monsterKillNum keeps its counts.
        var myEnum = m_monsterKillDic.GetEnumerator();
        while (myEnum.MoveNext())
        {
            Singleton<SaveManager>.Instance.SaveMonterKill(myEnum.Current.Key,myEnum.Current.Value);
        }
        m_monsterKillDic.Clear();
    }

    public Dictionary<MonsterType, int> m_monsterKillNum = new Dictionary<MonsterType, int>();

    public void SaveKilledMonsters()
    {
        // Same flush for the enum-keyed tally, independent of SaveRoomKilledMonsters.
        var myEnum = m_monsterKillNum.GetEnumerator();
        while (myEnum.MoveNext())
        {
            Singleton<SaveManager>.Instance.SaveMonterTypeKill((int)myEnum.Current.Key, myEnum.Current.Value);
        }

        m_monsterKillNum.Clear();
    }

    #endregion
}

/*
 * Decides which event items drop from boxes and enemies and caps how many of each can drop.
 * InitData loads the save that holds a counter record per drop entry. ActivityDropInit then sorts
 * the ids already placed in m_ActivityDropList into the box and enemy lists by dropForm and adds a
 * counter record for any id that lacks one. ActDrop filters the chosen list with IsActDrop, rolls
 * quantities with CountItem (which also raises the counters) and passes any non-empty result to
 * ItemCollect.CalcDropArea.
 */
using System.Collections.Generic;
using CSV;
using UnityEngine;

/// <summary>
/// 活动掉落相关
/// </summary>
public class ActivityDrop
{
    /// <summary>
    /// 掉落存档
    /// </summary>
    public ActDropSvae m_ActDropSvae;
    /// <summary>
    /// 掉落列表
    /// </summary>
    public List<int> m_ActivityDropList = new List<int>();
    /// <summary>
    /// 宝箱掉落
    /// </summary>
    public List<DropActivity.line> m_ActBoxDropList = new List<DropActivity.line>();
    /// <summary>
    /// 怪物掉落
    /// </summary>
    public List<DropActivity.line> m_ActEnemyDropList = new List<DropActivity.line>();

    public ActivityDrop()
    {
    }

    /// <summary>
    /// 词条数据初始化
    /// </summary>
	public void InitData()
    {
        // Replaces any earlier save object, so the counters come from storage.
        m_ActDropSvae = ActDropSvae.Loads();
        m_ActBoxDropList.Clear();
    }

    /// <summary>
    /// 活动掉落初始化
    /// </summary>
    public void ActivityDropInit()
    {
        // Reads only ids that are already in m_ActivityDropList, so that list has to be filled
        // before this runs.
        for (int i = 0; i < m_ActivityDropList.Count; i++)
        {
            DropActivity.line _Info = DropActivity.getline(m_ActivityDropList[i]);
            // Compares the config value with the enum values 1 and 2. An entry with any other
            // dropForm joins neither list but still gets a counter record below.
            if (_Info.dropForm == (int)ActDropType.BoxDrop)
            {
                m_ActBoxDropList.Add(_Info);
            }
            else if (_Info.dropForm == (int)ActDropType.EnemyDrop)
            {
                m_ActEnemyDropList.Add(_Info);
            }

            // The guard keeps counters that were loaded from the save, so calling this again does
            // not reset them.
            if (!m_ActDropSvae.m_ActDropAstrictDic.ContainsKey(_Info.id))
            {
                m_ActDropSvae.m_ActDropAstrictDic.Add(_Info.id, new ActDropSvae.ActDropAstrict()); 
            }
        }
        // Runs after every listed id has a record.
        m_ActDropSvae.ClearDays();
    }


    /// <summary>
    /// 怪物掉落常规词条验证
    /// </summary>
    /// <returns></returns>
    private bool IsActDrop(DropActivity.line info,int type)
    {
        // Returns true only when type is one of the entry's dropFormParameter values, a counter
        // record exists, and neither the level cap nor the daily cap has been reached.
        bool IsDrop = false;
        if (info.dropFormParameter.toList().Contains(type))
        {
            if (m_ActDropSvae.m_ActDropAstrictDic.ContainsKey(info.id))
            {
                ActDropSvae.ActDropAstrict _Info = m_ActDropSvae.m_ActDropAstrictDic[info.id];
                // A negative cap means no limit. The check is <, so a count that has already
                // reached the cap gets no further roll.
                if ((int)info.levelMax < 0 || _Info.LevelCurNum < info.levelMax)
                {
                    // The daily cap follows the same rule. For example, with dailyMax 3, a
                    // DailyCurNum of 2 passes and a DailyCurNum of 3 fails.
                    if ((int)info.dailyMax < 0 || _Info.DailyCurNum < info.dailyMax)
                    {
                        IsDrop = true;
                    }
                }
            }
        }
        return IsDrop;
    }

    /// <summary>
    /// 计算物品掉落
    /// </summary>
    /// <returns>The item.</returns>
    private ItemInfo CountItem(DropActivity.line info)
    {

        // The indexer needs a record for info.id. On the ActDrop path, IsActDrop has already
        // confirmed that one exists.
        ActDropSvae.ActDropAstrict _Info = m_ActDropSvae.m_ActDropAstrictDic[info.id];
        ItemInfo _ItemInfo = new ItemInfo();
        // Draws a quantity from the entry's num list using its prob list.
        int _num = CommodityRandoms.Prob(info.num.toList(), info.prob.toList());
        // A roll of 0 leaves the counters unchanged and returns a default ItemInfo whose count is
        // 0.
        if (_num > 0)
        {
            // Both counters grow by the rolled quantity, not by one. For example, LevelCurNum 1
            // plus a roll of 3 gives 4.
            _Info.LevelCurNum += _num;
            _Info.DailyCurNum += _num;
            _ItemInfo.itemId = (int)info.itemID;
            _ItemInfo.count = _num;
        }

        return _ItemInfo;
    }

    /// <summary>
    /// 调用活动掉落
    /// </summary>
    /// <param name="type">掉落类型</param>
    /// <param name="pos">p掉落点</param>
    /// <param name="_dropCenterPos">掉落中心点</param>
    public void ActDrop(int level, ActDropType type, Vector3 pos, Vector3 _dropCenterPos)
    {
        // Types other than BoxDrop and EnemyDrop return without dropping anything.
        List<DropActivity.line> _OtherDropList;
        if (type == ActDropType.BoxDrop)
        {
            _OtherDropList = m_ActBoxDropList;
        }
        else if (type == ActDropType.EnemyDrop)
        {
            _OtherDropList = m_ActEnemyDropList;
        }
        else
        {
            return;
        }
        List<ItemInfo> _ItemInfos = new List<ItemInfo>();
        for (int i = 0; i < _OtherDropList.Count; i++)
        {
            DropActivity.line _info = _OtherDropList[i];
            // The level is passed as the type that IsActDrop looks for in dropFormParameter.
            if (IsActDrop(_info, level))
            {
                ItemInfo _ItemInifo = CountItem(_info);
                // Skips entries whose roll came out as 0.
                if ( ObscuredTool.toInt(_ItemInifo.count) > 0)
                {
                    debug.log("掉落活动道具", _ItemInifo.itemId, _ItemInifo.count);
                    _ItemInfos.Add(_ItemInifo);
                }
            }
        }
        if (_ItemInfos.Count> 0)
        {
            // Spreads the items over the drop area only when at least one item was rolled.
            ItemCollect.CalcDropArea(_ItemInfos, pos, _dropCenterPos,0);
        }
    }
    /// <summary>
    /// 活动掉落类型
    /// </summary>
    public enum ActDropType
    {
        /// <summary>
        /// 宝箱掉落
        /// </summary>
        BoxDrop =1,
        /// <summary>
        /// 怪物掉落
        /// </summary>
        EnemyDrop =2,
    }
}

/*
 * Keeps four merchant goods slots, restores them from save data when the module initialises, and
 * rerolls them when the UI is opened on a new day or in a different configured time window. A
 * reroll fills each slot with a random goods type that no other slot currently holds. Bargaining
 * by energy or by ad records a statistic. It then applies one slot's own bargain, picked at random
 * among unsold slots whose discount is still above the configured minimum. Time windows come from
 * the merchant config; they are numbered from 1, and 0 means outside every window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MerchantManager : IGameModule {
    /// <summary>
    /// Four slots; after a refresh each item's Slot equals its index here, because SetGoodsData
    /// passes the index in.
    /// </summary>
    MerchantItemData[] m_goods = new MerchantItemData[4];
    public MerchantItemData[] Goods { get { return m_goods; } set => m_goods = value; }
    /// <summary>
    /// Set on every UI opening, even when no reroll happens, so readers always see the window of
    /// the latest opening.
    /// </summary>
    public int CurInterval { get; private set; }

    #region 初始化数据
    public void OnModuleInit() {
        for (int i = 0; i < m_goods.Length; i++) {
            // Each slot is read by its index under the same goods key.
            m_goods[i] = Singleton<SaveManager>.Instance.GetMerchantData<MerchantItemData>(SaveManager.MerchantSaveKey.GoodsItem, i);
        }
    }

    public void OnModuleResetData() { }

    public void OnModuleInitComplete() { }
    #endregion

    public void OnModulePrepared() { }

    public void OnModuleUpdate() { }

    public void OnModuleQuit() { }

    #region 游戏主要逻辑函数
    /// <summary>
    /// 在打开时的刷新
    /// </summary>
    public void OnOpenUI() {
        DateTime lastTime = Singleton<SaveManager>.Instance.GetMerchantData<DateTime>(SaveManager.MerchantSaveKey.LastTime);
        int lastTimeInterval = Singleton<SaveManager>.Instance.GetMerchantData<int>(SaveManager.MerchantSaveKey.LastInterval);
        CurInterval = GetTimeInterval();
        // A reroll happens when the stored date is another day or the stored window differs. For
        // example, a last visit in window 1 and an opening in window 2 on the same day rerolls,
        // while a second opening inside window 2 keeps the goods. Time and window are saved only
        // after a reroll, so they describe the last reroll, not the last opening.
        if (!TimeTool.IsSameDay(lastTime, DateTime.Now) || lastTimeInterval != CurInterval) {
            RefreshGoods();
            Singleton<SaveManager>.Instance.SaveMerchantData(SaveManager.MerchantSaveKey.LastTime, DateTime.Now);
            Singleton<SaveManager>.Instance.SaveMerchantData(SaveManager.MerchantSaveKey.LastInterval, CurInterval);
        }
    }
    /// <summary>
    /// 重置商品数据
    /// </summary>
    public void RefreshGoods() {
        for (int i = 0; i < m_goods.Length; i++) {
            // The slot is cleared before filling so IsTypeAvailable ignores its old type. Types
            // placed in lower slots during this pass are excluded, and so are the old types still
            // sitting in higher slots; slot 0, for instance, avoids the old types of slots 1 to 3.
            m_goods[i] = null;
            SetGoodsData(i, ref m_goods[i]);
        }
    }
    /// <summary>
    /// 获取可以议价的物品
    /// </summary>
    public List<int> GetBargainList() {
        List<int> list = new List<int>();
        for (int i = 0; i < m_goods.Length; i++) {
            // Sold items never count as bargainable.
            if (m_goods[i].Sold) continue;
            // Only a discount strictly above MIN_DISCOUNT qualifies, so an item already at the
            // minimum drops out. The list holds Slot values, which DoBargain uses as indexes into
            // m_goods.
            if (m_goods[i].Discount > CustomVars.Instance.MIN_DISCOUNT) {
                list.Add(m_goods[i].Slot);
            }
        }
        return list;
    }
    /// <summary>
    /// 体力议价
    /// </summary>
    /// <returns>返回成功议价的槽位索引</returns>
    public int EnergyBargain() {
        // The statistic is recorded before the attempt, so it counts even when DoBargain returns
        // -1.
        Singleton<StatisticsMgr>.Instance.AddData(new StatisticsMerchant("Sta_Mer_En"));
        return DoBargain();
    }
    /// <summary>
    /// 广告议价
    /// </summary>
    /// <returns>返回成功议价的槽位索引</returns>
    public int AdBargain() {
        Singleton<StatisticsMgr>.Instance.AddData(new StatisticsMerchant("Sta_Mer_Ad"));
        return DoBargain();
    }
    /// <summary>
    /// 执行议价
    /// </summary>
    /// <returns>返回成功议价的槽位索引</returns>
    private int DoBargain() {
        List<int> bargainable = GetBargainList();
        // -1 tells the caller that nothing is left to bargain.
        if (bargainable.Count == 0) return -1;
        // The integer Range excludes its upper bound, so any of the Count candidates can be chosen
        // with equal chance.
        int index = UnityEngine.Random.Range(0, bargainable.Count);
        m_goods[bargainable[index]].DoBargain();
        return bargainable[index];
    }
    /// <summary>
    /// 设置商品数据
    /// </summary>
    /// <param name="_slot">槽位</param>
    /// <param name="_item">数据</param>
    private void SetGoodsData(int _slot, ref MerchantItemData _item) {
        List<int> see = new List<int>();
        var ie = GenericDataHolder.GoodsDic.GetEnumerator();
        while (ie.MoveNext()) {
            if (IsTypeAvailable(ie.Current.Key)) {
                see.Add(ie.Current.Key);
            }
        }
        // The type is drawn uniformly from the available keys, and the item is built from that
        // type's GoodsDic entry.
        int type = see[UnityEngine.Random.Range(0, see.Count)];
        _item = new MerchantItemData(_slot, type, GenericDataHolder.GoodsDic[type]);
    }
    /// <summary>
    /// 检测该类型是否可用
    /// </summary>
    /// <param name="_type">类型索引</param>
    private bool IsTypeAvailable(int _type) {
        for (int i = 0; i < m_goods.Length; i++) {
            if (m_goods[i] != null && m_goods[i].Type == _type) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 获取当前时间所处的区间【1开始的索引，0表示没有】
    /// </summary>
    public int GetTimeInterval() {
        DateTime curTime = DateTime.Now;
        MerchantConfig.Interval[] intervals = CustomVars.Instance.MERCHANT_CONFIG.Times;
        for (int i = 0; i < intervals.Length; i++) {
            DateTime min = TimeTool.IntToDateTime(intervals[i].min, true);
            DateTime max = TimeTool.IntToDateTime(intervals[i].max, false);
            // Only hours are compared, plus minutes at the end hour. With min 9:xx and max 12:30,
            // the first test matches 9:00 to 11:59 and the second matches 12:00 to 12:30; the
            // minutes of min are ignored. The first matching window in config order wins and
            // returns its position plus one.
            if ((curTime.Hour >= min.Hour && curTime.Hour < max.Hour) || (curTime.Hour == max.Hour && curTime.Minute <= max.Minute))
                return i + 1;
        }
        return 0;
    }
    /// <summary>
    /// 获取下一个时间区间
    /// </summary>
    /// <returns>返回时分表示的区间</returns>
    public UniRx.Tuple<DateTime, DateTime> GetNextTimeInterval() {
        MerchantConfig.Interval[] intervals = CustomVars.Instance.MERCHANT_CONFIG.Times;
        for (int i = 0; i < intervals.Length; i++) {
            DateTime min = TimeTool.IntToDateTime(intervals[i].min, true);
            DateTime max = TimeTool.IntToDateTime(intervals[i].max, false);
            // Returns the first window in config order whose start hour is later than the current
            // hour. A window starting later within the current hour is not treated as next. When
            // no window qualifies, for example after the last one of the day, both values are
            // DateTime.MinValue.
            if (min.Hour > DateTime.Now.Hour) {
                return new UniRx.Tuple<DateTime, DateTime>(min, max);
            }
        }
        return new UniRx.Tuple<DateTime, DateTime>(DateTime.MinValue, DateTime.MinValue);
    }
    #endregion

    #region 事件
    public void OnApplicationPause(bool isfocus) { }

    public void OnApplicationFocus(bool isfocus) { }
    #endregion
}

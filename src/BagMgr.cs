/*
 * Manages armor bag capacity: Init must run first, loading the unlocked slot count from the save
 * and taking the cap from the last configured lock sector. Held armors are counted live from the
 * armor module's per-level lists, so free space is unlocked slots minus that total.
 * GetNextUnlockCost prices the next slot. ShowSlotUnlock charges that price in a confirm box, then
 * takes the new slot count from the save manager and broadcasts "SlotRefreshed".
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// 装备背包的管理
/// </summary>
public class BagMgr : Singleton<BagMgr>
{
    /// <summary>
    /// 玩家已经拥有的可用装备栏数量
    /// </summary>
    public int OwnedSlotNum;
    /// <summary>
    /// 最大装备栏数量
    /// </summary>
    public int MaxSlotNum;

    /// <summary>
    /// Fetched through GameUtils on every access, not cached.
    /// </summary>
    private ArmorManager m_mgr
    {
        get { return GameUtils.GetModule<ArmorManager>(); }
    }
    
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        OwnedSlotNum = Singleton<SaveManager>.Instance.GetOwnedBagSlot();
        // Needs at least one lock sector, because the last sector's Max is used as the overall
        // cap.
        MaxSlotNum = CustomVars.Instance.BAG_CONFIG.LockSectors[CustomVars.Instance.BAG_CONFIG.LockSectors.Length - 1]
            .Max;
        debug.log("拥有的背包格子: " + OwnedSlotNum + ", 最大的背包格子: " + MaxSlotNum);
    }

    /// <summary>
    /// 获取目前背包中的所有装备列表
    /// </summary>
    /// <returns></returns>
    public List<ArmorData> GetBagArmors()
    {
        var datas = new List<ArmorData>();
        // Levels are walked in OwnedArmorLvs order, so the result groups armors by level in that
        // order.
        for (int i = 0; i < m_mgr.OwnedArmorLvs.Count; i++)
        {
            datas.AddRange(m_mgr.OwnedArmors[m_mgr.OwnedArmorLvs[i]]);
        }
        return datas;
    }

    /// <summary>
    /// 目前背包中已有的装备数量
    /// </summary>
    /// <returns></returns>
    public int GetBagArmorCount()
    {
        int _count = 0;
        var myEnum = m_mgr.OwnedArmors.GetEnumerator();
        while (myEnum.MoveNext())
        {
            _count += myEnum.Current.Value.Count;
        }
        return _count;
    }
    
    /// <summary>
    /// 背包是否满了
    /// </summary>
    /// <returns></returns>
    public bool IsBagFull()
    {
        // Full when held armors reach or exceed unlocked slots; for example, 20 armors in 20 slots
        // counts as full.
        return GetBagArmorCount() >= OwnedSlotNum;
    }
    
    /// <summary>
    /// 是否还有Num个空余格子
    /// </summary>
    /// <param name="Num"></param>
    /// <returns></returns>
    public bool IsBagFull(int Num)
    {
        // Returns true when at least Num slots are free: with 20 slots and 17 armors, Num 3 gives
        // true and Num 4 gives false.
        return OwnedSlotNum - GetBagArmorCount() >= Num;
    }

    /// <summary>
    /// 打开装备栏位解锁界面，并根据情况弹出解锁提示框
    /// </summary>
    public void ShowSlotUnlock()
    {
        // Nothing is sold once the cap is reached, which also keeps GetNextUnlockCost within the
        // configured sectors.
        if (OwnedSlotNum >= MaxSlotNum)
        {
            return;
        }
        var cost = GetNextUnlockCost();
        GameUtils.ShowConfirmBox("解锁装备栏", "是否消耗" + GameUtils.uiToColor(StringTool.toString(cost.Item2),"#FFFC01") + IconManager.GetCurrencyRichTextUrl(cost.Item1) +"解锁一个装备栏",
        () =>
        {
            // The balance is read when the player confirms, not when the box opens.
            int Num = GameUtils.GetCurrency(cost.Item1);
            if (Num >= cost.Item2)
            {
                // The negated price is passed to SetCurrency, and the slot count is taken from the
                // save manager's return value instead of being incremented here.
                GameUtils.SetCurrency(cost.Item1, -cost.Item2);
                OwnedSlotNum = Singleton<SaveManager>.Instance.ObtainNewBagSlot();
                vp_GlobalEvent.Send("SlotRefreshed");
                return;
            }
            else
            {
                GameUtils.ShowTips("货币不足！");
                // On a shortfall, a second box offers the shop; accepting opens shop sub panel 5
                // and closes PlayerUI.
                GameUtils.ShowConfirmBox($"货币不足，是否前往获得", (succ) =>
                {
                    if (succ)
                    {
                        GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 5);
                        GameUtils.UiMgr.CloseUI<PlayerUI>();
                    }
                }, "确定", "取消");
            }
        },"确定");
    }

    
    /// <summary>
    /// 获取下一个格子解锁所需要的消耗
    /// </summary>
    /// <returns></returns>
    public UniRx.Tuple<AssetType,int> GetNextUnlockCost()
    {
        // Finds the first sector whose Max covers the next slot and charges by the slot's position
        // inside it, counting from InitSlots for the first sector and from the previous Max for
        // later ones. For example, with InitSlots 10, sector 0 (Max 20, Cost 5) and sector 1 (Max
        // 30, Cost 10), owning 12 slots gives 5*(13-10) = 15, and owning 22 gives 10*(23-20) = 30.
        // If no sector covers the slot, sector 0's currency is returned with cost 0.
        int index = 0;
        int cost = 0;
        int nextSlot = OwnedSlotNum + 1;
        BagConfig.BagLockSector[] sectors = CustomVars.Instance.BAG_CONFIG.LockSectors;
        for (int i = 0; i < sectors.Length; i++)
        {
            if (nextSlot <= sectors[i].Max)
            {
                if (i == 0)
                {
                    cost = sectors[i].Cost * (nextSlot - CustomVars.Instance.BAG_CONFIG.InitSlots);
                }
                else
                {
                    cost = sectors[i].Cost * (nextSlot - sectors[i - 1].Max);
                }

                index = i;
                break;
            }
        }
        debug.log("下一格 " + nextSlot+ " 的消耗: "+ sectors[index].CostType +" , " + cost);
        return new UniRx.Tuple<AssetType, int>(sectors[index].CostType,cost);
    }

    /// <summary>
    /// 查找是否存在符合条件的装备
    /// </summary>
    /// <param name="quality"></param>
    /// <param name="ArmorType"></param>
    /// <param name="level"></param>
    /// <param name="num"></param>
    /// <returns></returns>
    public bool FindArmor(int quality, int ArmorType, int level, int num)
    {
        // With level -1, every level is scanned, and the method returns true as soon as the
        // running match count reaches num, checked after each level's list. Any other level checks
        // only that level's list, and an absent level gives false.
        if (level == -1)
        {
            int sum = 0;
            var myEnum = m_mgr.OwnedArmors.GetEnumerator();
            while (myEnum.MoveNext())
            {
                var datas = myEnum.Current.Value;
                for (int i = 0; i < datas.Count; i++)
                {
                    var data = datas[i];
                    if (MatchingArmor(quality, ArmorType, level, data))
                    {
                        sum += 1;
                    }
                }

                if (sum >= num)
                {
                    return true;
                }
            }
        }
        else
        {
            if (m_mgr.OwnedArmors.ContainsKey(level))
            {
                int sum = 0;
                var datas = m_mgr.OwnedArmors[level];
                for (int i = 0; i < datas.Count; i++)
                {
                    var data = datas[i];
                    if (MatchingArmor(quality, ArmorType, level, data))
                    {
                        sum += 1;
                    }
                }

                if (sum >= num)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 这件装备是否符合预期
    /// </summary>
    /// <param name="quality"></param>
    /// <param name="ArmorType"></param>
    /// <param name="level"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool MatchingArmor(int quality, int ArmorType, int level, ArmorData data)
    {
        // Each of quality, level and ArmorType is a wildcard when -1; otherwise the armor's field
        // must equal it.
        if (quality == -1 || data.Quality == quality)
        {
            if (level == -1 || data.Level == level)
            {
                if (ArmorType == -1 || data.ArmorType == ArmorType)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Orders pairs by descending key, so higher levels sort first.
    /// </summary>
    static int CompereToLv<T>(KeyValuePair<int, List<T>> s1, KeyValuePair<int, List<T>> s2)
    {
        return s2.Key.CompareTo(s1.Key);
    }
    
}

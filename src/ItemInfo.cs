/*
 * Pairs an item id with a count held as an ObscuredInt, for use in drop lists.
 */
using UnityEngine;
using CSV;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 道具结构体
/// </summary>
public struct ItemInfo
{
    public int itemId;
    public ObscuredInt count;
    public ItemInfo(int _id, int _count)
    {
        itemId = _id;
        count = _count;
    }
   public override string ToString()
    {
        // Converts the count to a plain int so it prints readably.
        return string.Format("<id:{0} Num:{1}> ", itemId, ObscuredTool.toInt(count));
    }
}

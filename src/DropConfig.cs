/*
 * Serializable drop settings: grouped maximum counts, per-range X and Y expansions with an offset,
 * and a delay in seconds between dropped items.
 */
using UnityEngine;

[System.Serializable]
public struct DropConfig
{
    [Header("最大数分组")]
    public int[] MaxCounts;
    [Header("掉落范围")]
    public DropRange[] Ranges;
    [Space, FieldName("物品间掉落间隔（以秒为单位）")]
    public float DropInterval;

    [System.Serializable]
    public struct DropRange
    {
        public int ExpandX;
        public int ExpandY;
        public float Offset;
    }
}

/*
 * Serializable bag settings: starting slots plus unlock tiers, each with a Max, a payment asset
 * type and a cost.
 */
using UnityEngine;

[System.Serializable]
public struct BagConfig
{
    [Header("初始拥有格子数")]
    public int InitSlots;

    [Header("解锁区间")]
    public BagLockSector[] LockSectors;

    [System.Serializable]
    public struct BagLockSector
    {
        public int Max;
        public AssetType CostType;
        public int Cost;
    }
}

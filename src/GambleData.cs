/*
 * Describes one gamble slot: its level, its energy cost, whether it is free, and the energy
 * balance at construction. The cost is passed in directly, looked up in EquipGamebleCount by the
 * slot's saved count, or recomputed by AddSlotCount after that count is incremented. GetSlotCost
 * and AddSlotCount cap the cost at GAMBLE_CONFIG.EquipEnergy.
 */
using CSV;
using UniRx;
using UnityEngine;

public struct GambleData
{
    public int Slot;
    public int Level;
    public int Cost;
    public bool IsFree;
    public int Money;
    public ArmorData Data;

    public GambleData(int _slot, int _lv, int _cost)
    {
        this.Slot = _slot;
        this.Level = _lv;
        this.Cost = _cost;
        // A zero or negative cost marks the slot as free.
        this.IsFree = this.Cost <= 0;
        this.Money = GameUtils.GetCurrency(AssetType.ENEGY);
        this.Data = null;
    }

    public GambleData(int _slot, int _lv, bool _isFree)
    {
        this.Slot = _slot;
        this.Level = _lv;
        this.IsFree = _isFree;
        this.Cost = 0;
        this.Money = GameUtils.GetCurrency(AssetType.ENEGY);
        this.Data = null;
        if (!this.IsFree)
        {
            this.Cost = GetSlotCost();
        }
    }

    public int GetSlotCost()
    {
        int equipData = Singleton<SaveManager>.Instance.GetEquipData<int, int>(SaveManager.EquipSaveKey.GamSlot, this.Slot);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt obscuredInt = EquipGamebleCount.getline(equipData).price;
        // A non-positive table price falls back to EquipEnergy, and the next check caps larger
        // prices at that same value.
        if (obscuredInt <= 0)
        {
            obscuredInt = CustomVars.Instance.GAMBLE_CONFIG.EquipEnergy;
        }

        if (obscuredInt >= CustomVars.Instance.GAMBLE_CONFIG.EquipEnergy)
        {
            obscuredInt = CustomVars.Instance.GAMBLE_CONFIG.EquipEnergy;
        }

        return obscuredInt;
    }

    public void AddSlotCount()
    {
        if (this.IsFree)
        {
            return;
        }
        int num = Singleton<SaveManager>.Instance.GetEquipData<int, int>(SaveManager.EquipSaveKey.GamSlot, this.Slot);
        num++;
        Singleton<SaveManager>.Instance.SaveEquipData<int, int>(SaveManager.EquipSaveKey.GamSlot, this.Slot, num);
        // Example with Level 2 and a saved count of 4: clamp(4,1,10) is 4, clamp(3,1,10) is 3, so
        // the cost is 2*3*50*2 = 600 before the cap. Counts of 1 and 2 both give a factor of 1.
        this.Cost = this.Level * MathTool.toClamp(MathTool.toClamp(num, 1, 10) - 1, 1, 10) * 50 * this.Level;
        if (this.Cost >= CustomVars.Instance.GAMBLE_CONFIG.EquipEnergy)
        {
            this.Cost = CustomVars.Instance.GAMBLE_CONFIG.EquipEnergy;
        }
    }
}

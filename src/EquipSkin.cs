/// <summary>
/// Serializable pairing of a WeaponType with an array of SlotData.
/// </summary>
[System.Serializable]
public struct EquipSkin
{
    public WeaponType Type;
    public SlotData[] Slot;
}

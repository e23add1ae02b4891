/// <summary>
/// Holds the armor equipped in one numbered slot and keeps it stored through SaveManager: the
/// constructor reads the slot's saved key, then the ArmorData under that key. Equip and Unequip
/// move armor between this slot and ArmorManager, rewrite or delete the saved slot entry, and
/// refresh the hero's walk effect when shoes are involved.
/// </summary>
public class EquipSlot
{
  public int Slot;
  public ArmorData Data;

  public EquipSlot(int _slot)
  {
    Slot  = _slot;
    string _key  = Singleton<SaveManager>.Instance.GetEquipData<int,string>(SaveManager.EquipSaveKey.Slot, Slot);
    Data  = Singleton<SaveManager>.Instance.GetEquipData<string, ArmorData>(SaveManager.EquipSaveKey.Armor, _key);
  }

  public void Equip(ArmorData _data)
  {
    if (Data != null)
    {
      GameUtils.GetModule<ArmorManager>().ObtainArmor(Data);
      Singleton<SaveManager>.Instance.DeleteEquipData<int>(SaveManager.EquipSaveKey.Slot, Slot);
    }

    Data  = _data;
    Singleton<SaveManager>.Instance.SaveEquipData<int, string>(SaveManager.EquipSaveKey.Slot, Slot, Data.SoleKey);
    GameUtils.GetModule<ArmorManager>().LoseArmor(Data);
    if (Data.ArmorType == (int)ArmorType.Shoe)
    {
      GameUtils.Hero.DoWalkEffect();
    }
  }

  public void Unequip()
  {
    bool _change  = false;
    if (Data != null)
    {
      GameUtils.GetModule<ArmorManager>().ObtainArmor(Data);
      Singleton<SaveManager>.Instance.DeleteEquipData<int>(SaveManager.EquipSaveKey.Slot, Slot);
      // The walk effect is refreshed only when shoes are removed.
      _change = Data.ArmorType == (int)ArmorType.Shoe;
      Data  = null;
    }

    if (_change)
    {
      GameUtils.Hero.DoWalkEffect();
    }
  }
}

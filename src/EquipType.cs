/// <summary>
/// Equipment slots numbered 1 to 4, with All as 4; no zero member.
/// </summary>
public enum EquipType
{
	Weapon = 1,
	Armor = 2,
	Accessories = 3,
	All = 4,
}

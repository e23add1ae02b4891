/// <summary>
/// Lists seven icon categories, numbered 0 to 6 in declaration order.
/// </summary>
public enum AtlasIcon
{
	SkinWeapon,
	Item,
	Equip,
	Skill,
	Devil,
	Talent,
	Boss,
}

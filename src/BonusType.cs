/// <summary>
/// Nine bonus kinds, where Null takes value 0 and the rest follow in order.
/// </summary>
public enum BonusType
{
	Null,
	Statue,
	Npc,
	Bucket,
	LockPick,
	Crossbow,
	Defend,
	Trap,
	Chest,
}

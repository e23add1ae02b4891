/// <summary>
/// Three devil effect kinds numbered 1 to 3; no member has value 0.
/// </summary>
public enum DevilAffectType
{
	AddBuff = 1,
	SpeicelSign = 2,
	MonsterDamageAdd = 3,
}

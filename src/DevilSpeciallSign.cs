/// <summary>
/// None is 0, followed by four special signs numbered 1 to 4.
/// </summary>
public enum DevilSpeciallSign
{
	None = 0,
	CoinAddtion = 1,
	EnegyAddtion = 2,
	ShopDiscount = 3,
	LearnCost = 4,
}

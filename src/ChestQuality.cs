/// <summary>
/// Chest quality levels: Null 0, Qua_1 to Qua_3, and Qua_Max 4.
/// </summary>
public enum ChestQuality
{
	Null = 0,
    Qua_1 = 1,
    Qua_2 = 2,
    Qua_3 = 3,
    Qua_Max	= 4,
}

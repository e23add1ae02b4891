/// <summary>
/// Starts at 1, so the default value 0 has no name.
/// </summary>
public enum ChestType
{
    Normal = 1,         // 普通宝箱
    Bonus = 2,          // 特殊宝箱
}

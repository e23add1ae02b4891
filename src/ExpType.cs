/// <summary>
/// 对应经验类型
/// </summary>
public enum ExpType
{
    /// <summary>
    /// 角色
    /// </summary>
    Player = 0,

    /// <summary>
    /// 单手剑
    /// </summary>
    OneHandSword = 1,

    /// <summary>
    /// 双手剑
    /// </summary>
    TwoHandSword = 2,

    /// <summary>
    /// 单手匕首
    /// </summary>
    Dagger = 3,

    /// <summary>
    /// 双手锤子
    /// </summary>
    Hammer = 4,

    /// <summary>
    /// 弓
    /// </summary>
    Bow = 5,

    /// <summary>
    /// 法杖
    /// </summary>
    Staff = 6,

    /// <summary>
    /// 长枪
    /// </summary>
    Spear = 7,

    /// <summary>
    /// 基于当前武器
    /// </summary>
    CurWeapon = 8,
}

using System;

/// <summary>
/// buff标记类型
/// </summary>
[Flags]
public enum BuffSignType
{               
    /// <summary>
    /// Flags start at bit 1, so Burn is 2. Combine them with |, and test them with &amp;.
    /// </summary>
    Burn                = 1 << 1,       // 灼烧
    Poison              = 1 << 2,       // 中毒
    Curse               = 1 << 3,       // 诅咒
    Despeed             = 1 << 4,       // 减速
    Dizzy               = 1 << 5,       // 眩晕
    Palsy               = 1 << 6,       // 麻痹
    Frozen              = 1 << 7,       // 冰冻
    Fixed               = 1 << 8,       // 禁锢
    LossIQ              = 1 << 9,       // 失智
    YourDaddy           = 1 << 10,      // 需要使用道具
    RefuseUseItem       = 1 << 11,      // 使用道具会受到详细
    MonitorProperties   = 1 << 12,      // 监听属性变化
}

using System;

/// <summary>
/// buff类型
/// </summary>
[Flags]
public enum BuffType
{
    /// <summary>
    /// The values are explicit, so reordering the members keeps them unchanged.
    /// </summary>
    Sustained           = 1,   //持续性buff
    Interval            = 2,   //间隔性buff（可以触发打断技能等机制）
    NotHurt             = 3,   //无伤buff（1代表无伤，持续性buff会忽略无伤buff,间隔性buff无影响）
    MonitorProp         = 4,   //属性监控
}

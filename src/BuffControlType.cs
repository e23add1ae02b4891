using System;
using UnityEngine;

/// <summary>
/// Buff控制类型
/// </summary>
[Flags]
public enum BuffControlType
{
    /// <summary>
    /// Bits start at 1 &lt;&lt; 1, so the value 1 is not a member.
    /// </summary>
    Animation           = 1 << 1, //动画
    Attack              = 1 << 2, //攻击
    Move                = 1 << 3, //移动
    TurnTo              = 1 << 4, //转向
    Skills              = 1 << 5, //技能
    Jump                = 1 << 6,//跳跃
}

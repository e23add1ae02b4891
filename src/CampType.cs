using System;
using UnityEngine;

/// <summary>
/// 阵营类型
/// </summary>
[Flags]
public enum CampType
{
    /// <summary>
    /// Uses bits 0, 2 and 4; NONE is the empty combination.
    /// </summary>
    NONE                    = 0,        //无
    PLAYER                  = 1 << 0,   //玩家
    MONSTER                 = 1 << 2,   //怪物
    FRIENDLYARMY            = 1 << 4,   //友军

}

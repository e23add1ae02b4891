using UnityEngine;

/// <summary>
/// 受击类别
/// </summary>
public enum BeatenType
{
    /// <summary>
    /// Implicit values run from Buff 0 to BuffExtraDamage 3.
    /// </summary>
    Buff,                   //buff
    Skill,                  //技能
    NormalAttack,           //普通攻击
    BuffExtraDamage,        //buff额外伤害
}

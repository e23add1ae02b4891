using UnityEngine;
/// <summary>
/// 怪物技能配置
/// </summary>
[CreateAssetMenu(menuName = "Config/MonsterAttackSkill")]
public class MonsterAttackSkill : AttackSkill
{
    /// <summary>
    /// Buffs this monster skill applies in addition to the base skill settings.
    /// </summary>
    public AddBuffInfo[] buffs;//施加buff参数
}

/// <summary>
/// Values start at 1, so 0 is not a trigger.
/// </summary>
public enum AffectTriggerType
{ 
    ON_CAST_SKILL = 1, //技能释放
    ON_ATTACK_ENEMY = 2, //攻击
}

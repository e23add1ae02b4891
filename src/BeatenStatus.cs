/// <summary>
/// Implicit values run from BeatenFly 0 to None 7.
/// </summary>
public enum BeatenStatus
{
    BeatenFly,  //被击飞
    KnockDown, //倒地
    BeatenMove,
    Beaten,
    Block,  //被格挡，攻击对格挡无效果
    NoBeaten ,//被免疫
    Miss,   //被miss
    None,
}

/// <summary>
/// 装备类型
/// </summary>
public enum ArmorType
{
    /// <summary>
    /// None is 0, the default for an unset slot.
    /// </summary>
    None,
    //项链
    Necklace,
    //肩甲
    Shoulder,
    //铠甲
    Body,
    //手环
    Wrist,
    //裤子
    Pants,
    //鞋子
    Shoe,
    //戒指
    Ring,
}

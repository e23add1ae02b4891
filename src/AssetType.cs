/// <summary>
/// 资产类型
/// </summary>
public enum AssetType
{
    /// <summary>
    /// Starts at 1, so DIAMOND is 2 and VITALITY is 6.
    /// </summary>
    COIN = 1,       //金币
    DIAMOND,        //钻石
    ENEGY,          //体力
    AD,             //广告
    RMB,
    VITALITY,       //活力
    ICON_GOLD = COIN, ICON_GEM = DIAMOND, ICON_MEETSTONE = ENEGY, ICON_ASD = AD, ICON_RMB = RMB,
}

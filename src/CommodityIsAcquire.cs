/// <summary>
/// 商品是否可购买
/// </summary>
public enum CommodityIsAcquire
{
    /// <summary>
    /// Null and May both allow buying; Null shows no prompt.
    /// </summary>
    Null = 0,       //无提示（可购买，无需提示）
    May = 1,        //可购买
    BagFull = 2,    //背包已满
    CostItem = 3,   //花费道具不足
}

/// <summary>
/// 打开商城时预选的标签 (值为 Shop 表 label 列, 见 ShopLabel)
/// </summary>
public enum ShopPreSelected
{
    Gift = (int)ShopLabel.Recommend,        //礼包 (推荐)
    ArmorEnergy = (int)ShopLabel.Energy,    //魂
    Energy = (int)ShopLabel.Diamond,        //钻石
}

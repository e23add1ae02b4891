/// <summary>
/// 装备界面显示模式
/// </summary>
public enum ArmorShowType
{
    //文本模式
    Empty,
    //装备模式(英雄自身装备)
    Equip,
    //临时装备模式(英雄卸外装备)
    Unequip,
    //获取模式(免费获得)
    Free,
    //购买模式
    Buy,
    //确认模式
    Confirm,
    //戒指模式
    Ring,
}

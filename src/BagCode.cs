/// <summary>
/// 属性表代码: 属性键的第一个字符 (如 "D5" 是玩家基础属性表的第 5 项)。
/// The values rise in calculation order (weapon, player, city, battle), each base table before the
/// table computed from it: PlayerAttrFactory.LevelCount reruns every stage whose code is not below
/// the changed table's.
/// </summary>
public enum BagCode
{
    WpnBase = 'A',      //武器基础属性 (配表)
    WpnAdd = 'B',       //武器天赋加成 (id > 30 为武器额外属性)
    Weapon = 'C',       //武器当前属性
    PlayerBase = 'D',   //玩家基础属性
    Player = 'E',       //玩家当前属性
    CityBase = 'F',     //关卡加成基础属性
    City = 'G',         //关卡加成当前属性
    Battle = 'H',       //战斗属性
    Backup = 'I',       //上一次的属性 (备份)
}

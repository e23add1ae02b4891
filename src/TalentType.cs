/// <summary>
/// 天赋类型 (TalentItemData.ActiveType: 1主动技能 0被动技能)
/// </summary>
public enum TalentType
{
    Active = 1,     //主动
    Passive = 0,    //被动
}

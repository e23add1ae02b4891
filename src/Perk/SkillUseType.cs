namespace Perk
{
	/// <summary>
	/// 技能使用方式 (Skills 表 useType 列)
	/// </summary>
	public enum SkillUseType
	{
		direct = 1,     //直接使用
		activate = 2,   //激活使用 (装备后使用)
		passivity = 3,  //被动
	}
}

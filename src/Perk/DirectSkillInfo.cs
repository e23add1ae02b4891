/*
 * A one-shot skill: after the base use, it turns its talent and self buffs on.
 */
using UnityEngine;
using CSV;
namespace Perk
{	
	//直接使用
	public class DirectSkillInfo:SkillInfo
	{
			 
		public DirectSkillInfo()
		{
		}


		public override void UseSkill()
		{
			base.UseSkill();
			SetTalent(true);
			SetBuff(true);
		} 
	}

}

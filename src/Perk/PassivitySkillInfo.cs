/*
 * A passive skill. Its self buffs go on whenever Resets runs, waiting for PlayerInit if there is
 * no player yet. They come off when the skill is lost or disused.
 */
using UnityEngine;
using CSV;

namespace Perk
{
	//被动技能主角复活的时候 继续释放
	public class PassivitySkillInfo:SkillInfo
	{
		public PassivitySkillInfo()
		{
		}

		/** 激活时立刻设置BUFF**/
		public override void ActivateSkillBuff()
		{ 
			if(perkM.m_player == null )
			{
				vp_GlobalEvent.Register("PlayerInit",OnActivateSkillBuff);
			}else{
				SetBuff(true);
			}
		} 
			
		public void OnActivateSkillBuff()
		{
			vp_GlobalEvent.Unregister("PlayerInit",OnActivateSkillBuff);
			SetBuff(true);
		}  

		public override void Lose()
		{
			base.Lose();
			SetBuff(false);
		}

		/** 废弃技能 **/
		public override void Disuse()
		{
			SetBuff(false);
		}
	}
}

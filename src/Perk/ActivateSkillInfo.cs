/*
 * A toggled skill. The first use switches its talent, buffs, attributes and release objects on and
 * charges the MP cost for the current level. A second use switches them off at no cost and starts
 * the cooldown. While the skill is on, Updata switches it off once MP falls below 2.
 */
using UnityEngine;
using CSV;

namespace Perk
{
	// Buff 激活类技能 一直线技能  按下开始 使用后消耗一定量 若是没有蓝量了就失去类
	public class ActivateSkillInfo:SkillInfo
	{

		public ActivateSkillInfo()
		{
		}

		public override void Updata()
		{
			base.Updata();
			//判断是否还有能量
			if(isInUse && m_AttrStrategy.GetCurAttr().Mp <2f )
			{
				debug.log(perkM.isdebug,"能量不足关不天赋 , 关闭激活技能",Id,"天赋ID",m_data.talentId);
				CloseActivation();
				m_AttrStrategy.GetCurAttr().Mp = 1f; //避免负值
			}
		}
			
		public override void Disuse()
		{
			CloseActivation();
		}
		//=====================
		public void Activation()
		{
			if(!isInUse)
			{
				debug.log(perkM.isdebug,"关闭激活技能",Id);
				isInUse = true; 
				SetTalent(true);
				SetBuff(true);
				SetAttr(true);
				ReleaseObj(true);
			}
		}
			
		public void CloseActivation()
		{
			if(isInUse)
			{
				debug.log(perkM.isdebug,"关闭激活技能",Id);
				isInUse = false;
				SetTalent(false);
				SetBuff(false);
				SetAttr(false);
				ReleaseObj(false);
			}
		}
		
		//技能的蓝量判断
		public override bool IsSkillMp ()
		{
			// An active skill always passes the MP check, so the player can always switch it off.
			if(isInUse)
			{
				return true;
			}
			return base.IsSkillMp ();
		}
		//=============================
		/** 激活时立刻设置BUFF	**/
		public override void ActivateSkillBuff()
		{
			if(isInUse)
			{ 
				// If the player does not exist yet, the buff waits for the PlayerInit event.
				if(perkM.m_player == null )
				{
					vp_GlobalEvent.Register("PlayerInit",OnActivateSkillBuff);
				}else{
					SetBuff(true);
				}
			}
		}
		public void OnActivateSkillBuff()
		{
			vp_GlobalEvent.Unregister("PlayerInit",OnActivateSkillBuff);
			SetBuff(true);
		}
		public override void Unload()
		{
			base.Unload();
			CloseActivation();
		}
		 
		public override void UseSkill()
		{
			float v = m_data.expendMp[Level-1];
			if(!isInUse) 
			{  
				Activation();
			}else{
				v = 0f; 
				CloseActivation();
				UseSkillCd();
			}
			 m_AttrStrategy.MpChange(v);
			perkM.WpnTriggerMgr.DirectTrigger( new TrigArg( WpnTrigCon.UseSkill ,Id ));  // 使用技能管理
		}
	}
}

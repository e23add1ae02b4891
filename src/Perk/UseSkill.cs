/*
 * Reads the attack and skill buttons, maps the pressed slot to its installed skill, and casts it
 * if the skill allows. A direct skill is handed to the player's skill FSM. Any other skill runs
 * UseSkill at once.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using HutongGames.PlayMaker;

namespace Perk
{
	public class UseSkill
	{
		PerkManager perkMag;
		bool isAttack;
		bool isSkill;

		string[] keyNames = new string[]{"Attack","Skill1","Skill2","Skill3","Skill4"}; //技能按键设置

		public UseSkill(PerkManager pm)
		{
			perkMag = pm;
		}

		public bool IsAttack{get{return isAttack;} set{isAttack = value;}}
		public bool IsSkill{get{return isSkill;} set{isSkill = value;}}

		public string GetkeyNames(int id){ return keyNames[id];}
		public string[] KeyNames{get{return keyNames;} set{keyNames = value;}}

		//攻击按键 和使用技能技能按键 和技能点要设置
		public int GetSkillPos()
		{
			int pos = -1;
			if(IsAttack)
			{
				if(CrossPlatformInputManager.GetButtonDown( GetkeyNames(0)) )
				{
					pos = 0;
				}
			}
			if(IsSkill)
			{
				for(int i=1;i<KeyNames.Length;i++)
				{
					if(CrossPlatformInputManager.GetButtonDown( GetkeyNames(i)) )
					{
						pos = i; break;
					}
				}
			}
			return pos;
		}
		
		public bool useSkill()
		{ 
			bool  isCanUse = false;
			int  pos = GetSkillPos(); 
			if(pos != -1)
			{
				debug.log(perkMag.isdebug,"使用技能:");
				int  SkillId  = perkMag.GetInstallSkillId(pos); //武器装备了技能 是直接使用还是激活使用 
				SkillInfo skillInfo = perkMag.GetSkillInfo(SkillId);
				isCanUse = skillInfo.CastSkill();
				if(isCanUse)
				{
					debug.log(perkMag.isdebug,"技能系统允许施法 id",SkillId);
					SkillInfo info = perkMag.GetSkillInfo(SkillId);
					// For a direct skill, sets the skill FSM's SkillId, then sends SkillIn to the
					// main FSM and useSkill to the skill FSM.
					if( info.useType == SkillUseType.direct)
					{
						Fsm             skillFsm = perkMag.m_player.m_skillFsm.Fsm;
						Fsm             fsm = perkMag.m_player.m_mainfsm.Fsm;
						debug.log(perkMag.isdebug,"技能系统 直接施法 施法对象");
						GameUtils.SetFsmVariable<int>(skillFsm,"SkillId",SkillId);
						fsm.Event("SkillIn");
						skillFsm.Event("useSkill");
	
					}else{
						debug.log(perkMag.isdebug,"技能系统 激活技能",info.Id);
						skillInfo.UseSkill();   //直接使用技能
					}	
				}
				pos = -1;
			}
			return isCanUse;
		}		
	}
}

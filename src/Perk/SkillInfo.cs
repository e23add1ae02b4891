/*
 * Holds one skill's runtime state, loaded from a CSV.Skills row, and decides whether it can be
 * cast. Init reads the row into deploy data, buff lists, per-level attribute bags and per-level
 * release objects, then Resets restores charges, level and cooldown. Each frame Updata ticks the
 * cooldown. CastSkill checks install, cooldown and MP, and UseSkill spends MP, fires the weapon
 * trigger and starts the cooldown. Buffs, attributes and spawned objects act on perkM.m_player, so
 * that player must exist when they run.
 */
using UnityEngine;
using System.Collections.Generic;
using CSV;
using CodeStage.AntiCheat.ObscuredTypes;
using HutongGames.PlayMaker;

namespace Perk
{
	/**  技能 **/
	public class SkillInfo
	{
		/// <summary>
		/// Shared by every skill. CurMaxCd divides by 1 + CoolingSpeed, so the default of 1 halves
		/// each configured cooldown.
		/// </summary>
		public static float     CoolingSpeed = 1f; //所有技能冷却速度
		
		public float            showCd               ;// 显示用
		public int              id             = -1  ;// 技能ID
		public int              type                 ;// 技能类型
		public SkillUseType     useType              ;// 使用方式
		/// <summary>
		/// SetLevel compares against level, and Resets and Lose set it back to 1. Level is the
		/// field that indexes per-level data such as expendMp, AllAttrBag and objbags.
		/// </summary>
		public int              level          = 1   ;//等级
		public bool             onGoing              ;// 技能是否在进行中 
		public CSV.Skills.line  m_data               ;// 技能 从CvS 加载进来的 基础数据
		public int              priority             ;
		public bool             isActivate           ;// 是否激活
		public bool             isInstall            ;// 是否释放安装到技能栏
		public bool             isInUse              ;// 是否投入使用   激活类技能用的
		public bool             isBuff               ;// 是否使用Buff  激活类技能用的
		public AttackSkill      m_deployData         ;// 技能部署 数据  
		protected PerkManager   perkM                ;// 技能管理器
		public SkillInfo        m_ElseSkill          ;
		public int              InstallWpn     =-1   ;// 安装到的武器
		public int              InstallPos     =-1   ;// 安装到的技能栏
		public int              Level          =1    ;//等级
		public int              useCounter           ;// 使用次数
		public int              MaxuseCounter  =1    ;// 最大使用次数 
		public float            dataCd               ;// 配置技能冷却
		public float            talentCd             ;// 天赋技能冷却
		public float            cacheCd              ;// 缓冲冷却  减少计时用的 一般技能设置为没有  激活技能使用
		public float            CurCd                ;// 当前冷却
		public float            curMaxCd             ;// 当前使用冷却
		public float            KeyCd                ;// 用按键设置cd  防止同时按下等2或3 
		public float            KeyMaxCd       = 0.5f; // 用按键设置cd  防止同时按下等2或3 
		public List<AddBuffInfo>MyBuffs              = new List<AddBuffInfo>(); //作用于自身的buff
		public List<AddBuffInfo>EnemBuffs            = new List<AddBuffInfo>(); //作用于敌人的buff
		public List<AddBuffInfo>EnemAllBuffs         = new List<AddBuffInfo>(); //作用于全体敌人的buff
		/// <summary>
		/// Indexed by Level-1, with one list of attribute entries per level, as built by InitAttr.
		/// </summary>
		private List<List<BaseBuffData.AttrBag>>  AllAttrBag   = new List<List<BaseBuffData.AttrBag>>();  //所有可用的属性
		private List<List<SkillFsmObjbag>>        objbags      = new List<List<SkillFsmObjbag>>();   // 状态机挂接物体
		
		public SkillInfo()
		{
		
		}

		public int  Id{get{return id;} set{ id=value;}}
		/// <summary>
		/// Goes through perkM, so it throws until Init has run with a non-negative id.
		/// </summary>
		public AttrStrategy m_AttrStrategy{ get{ return perkM.PlsyerStrategy;}} //影响 属性公式

		public float ShowCd            //UI显示用 CD
		{
			get{
				if(showCd != CurMaxCd)
				{
					showCd = CurMaxCd;
				}
				return showCd;
			}
		}

		//影响UI显示  后期做动画用
		public float  CurMaxCd
		{
			get
			{
				// Example: dataCd 10, TalentCd 2 and CoolingSpeed 1 give (10+2)/2 = 6 seconds.
				curMaxCd = ( dataCd+TalentCd )/(1+CoolingSpeed);
				return curMaxCd;
			}
		}

		public float  MpChange               // 蓝量消耗 
		{
			get 
			{	
                // Falls back to 0 when m_data is null or Level is past the cost list. With two
                // costs and Level 2, it reads expendMp[1].
                float mpChange =  m_data != null && (Level <=m_data.expendMp.Count) ? m_data.expendMp[Level-1]: 0;
				return mpChange; 
			}
		} 


		/// <summary>
		/// Only raises the level: SetLevel(2) after level 3 does nothing. A higher value is written
		/// to both level fields.
		/// </summary>
		public void SetLevel(int lv)
		{
			if(lv >level)
			{
				level = lv; 
				Level = lv;
			}
		}

		// 从配置文件加载技能
		public void Init(int skillid,PerkManager perk)
		{
			if(skillid<0)
				return ;

			perkM = perk;
			id          = skillid;
			debug.log(perkM.isdebug,"获得技能",skillid);
			m_data = CSV.Skills.getline(id);
			type = (int)m_data.type;
			useType = m_data.useType.toEnum<SkillUseType>();
			MaxuseCounter = (int)m_data.MaxUseCounter;

			InitDeployData();   // 部署id
			InitBuff();         // buffid
			InitAttr();         // 属性
			InitReleaseObj();   // 释放物体
			Resets();
		}
       
		/** 重置技能  **/
		public void Resets()
		{
			if(id<0)
				return ; 
			useCounter    = MaxuseCounter;
			level         = 1;     //每次单局都从一级开始
			isActivate    = true;  //OnGet时激活
			isInstall     = false; // 用的时候在设置
			isInUse       = perkM.SaveData.GetUseActivateSkill(id);  // 默认是没用激活类
			InitCds(); 
			ActivateSkillBuff();
		}

		//技能部署
		void InitDeployData()
		{ 
            // When the loaded asset names a different skill through ElseSkillId, that skill
            // becomes m_ElseSkill and this skill takes the asset's priority. The same test drives
            // the TalentCd redirect.
            m_deployData   = (AttackSkill)Resources.Load(m_data.path);
			if(m_deployData != null && m_deployData.ElseSkillId>0 && m_deployData.ElseSkillId != Id) 
			{
				m_ElseSkill    = perkM.GetSkillInfo(m_deployData.ElseSkillId);
				this.priority  = m_deployData.priority;       //输入优先级别CD优先使用

			}
		}


		public virtual void Updata()
		{
			UpCd();
		}

		/** 失去技能 **/
		public virtual void Lose()
		{
			if(id<0)
				return ; 

			isActivate    = false;
			MaxuseCounter = (int)m_data.MaxUseCounter;
			level         = 1;
			ResetCds();
			Unload();
		}

		public void Equip(int wpntype,int pos)
		{
			isInstall = true;
			InstallWpn = wpntype;
			InstallPos = pos;
		}
		 
		/** 卸载技能 **/
		public virtual void Unload()
		{
			isInstall=false;
			InstallWpn =-1;
			InstallPos =-1;
		}
		/** 废弃技能 **/
		public virtual void Disuse()
		{

		}

		/** 是否满足蓝量 **/
		public virtual bool IsSkillMp()
		{
			return m_AttrStrategy.IsMpChange( MpChange );
		}

		/** 是否可以使用技能 **/
		public virtual bool CastSkill()
		{
			if(id<0)
				return false;

			bool b = IsUseSkillCd();
			bool c = false;
			if(isInstall&&b)
			{
				c = IsSkillMp();
			}
			bool d=isInstall && b && c;

			debug.log(perkM.isdebug,id,"是否可以使用技能 CD",b,"是否魔法充足",c,"使用次数",useCounter,"是否能使用",d);
			return d;
		}  

		/** 使用技能  **/
		public virtual void UseSkill()
		{
			m_AttrStrategy.MpChange( MpChange);
	        perkM.WpnTriggerMgr.DirectTrigger( new TrigArg( WpnTrigCon.UseSkill ,Id ));  // 使用技能管理
			UseSkillCd();
		}


		//-------------------------------------------
		public float TalentCd{
			get
			{
				if(m_deployData != null && m_deployData.ElseSkillId>0 && m_deployData.ElseSkillId != Id) 
				{
					return  m_ElseSkill.talentCd;
				}
				return talentCd;
			}
			set
			{
				if(m_deployData != null && m_deployData.ElseSkillId>0 && m_deployData.ElseSkillId != Id) 
				{
					 m_ElseSkill.talentCd = value;
				}else{
				   talentCd = value;
				}
			}
		}
		//-------------------------------------------

		/** 初始化技能冷却 **/
		public void InitCds()
		{
			dataCd   =  (float)m_data.cd;
			ResetUpdataCd();
			debug.log(perkM.isdebug,"获得技能",Id,"当前",CurCd,"当前最大",CurMaxCd,"初始",dataCd,"天赋",TalentCd);
		}

		/**　重置技能冷却**/
		public void ResetCds()
		{
			ResetUpdataCd();
			debug.log(perkM.isdebug,"失去技能",Id,"当前",CurCd,"当前最大",CurMaxCd,"初始",dataCd,"天赋",TalentCd);
		}

		/**　设置天赋CD**/
		public void SetTalentCd(float _cd)
		{
			TalentCd = _cd;
			ResetUpdataCd();
			debug.log(perkM.isdebug,"设置天赋CD",Id,"当前",CurCd,"当前最大",CurMaxCd,"初始",dataCd,"天赋",TalentCd);
		}

		/**　重置天赋CD**/
		public void ResetTalentCd()
		{
			if(isActivate==true)
			{
				TalentCd = 0;
				ResetUpdataCd();
			}
		}

		public void  ResetUpdataCd()
		{
			cacheCd = CurMaxCd;
		}

		/** 跟新当前技能冷却 **/
		public void UpCd()
		{
			 if(dataCd <= 0)
			 {
			 	KeyCd = 0;
				return ;
			 }
	
			if(CurCd >= 0)
			{
				CurCd -= Time.deltaTime;
			} 
			// 按下按键才开始冷却
			else if( CurCd <0 )
			{
				if(cacheCd <= 0 && useCounter < MaxuseCounter)
				{
					useCounter++;
					cacheCd = CurMaxCd;
				}else if(cacheCd > 0 && useCounter < MaxuseCounter){
					cacheCd -= Time.deltaTime;
				}
			}
			
			if(KeyCd >0)
			{
				KeyCd -= Time.deltaTime;
			}
		}
		

		/** 使用技能设置CD **/
		public void UseSkillCd()
		{
			if( useCounter > 0  )
			{
				//技能冷却完成使用次数为0 和没有CD重新冷却显示
				useCounter--;
				if(useCounter == 0)
				{
					//自动 冷却
					cacheCd = CurMaxCd;
				}
			}else{
				//使用一次后设置为冷却时间
				CurCd       = CurMaxCd;  
				cacheCd     = CurCd;
			}
			KeyCd       = KeyMaxCd; //防止 同时按下

			debug.log(perkM.isdebug,"使用技能",Id,"当前",CurCd,"当前最大",CurMaxCd,"初始",dataCd,"使用次数",useCounter);
		}

		/** 是否使用技能CD  **/
		public bool IsUseSkillCd()
		{  
			
			if(KeyCd>0)
				return false;

			if(useCounter > 0)
				return true;

			if(CurCd<=0)
				return true;
		
			else
				return false;
		}
	  
		/** 加载技能BUFF **/
		public void InitBuff()
		{
			// Parsing is skipped when buffs.Length is 2 or less. Each row is read as trigger,
			// delay, buff id and target, so a row needs four ints. A row with any other target is
			// dropped.
			if(m_data.buffs.Length > 2)
			{
				List<List<int>> buffs =   m_data.buffs.toIntMatrixList();
				for(int i=0;i<buffs.Count;i++)
				{
					List<int> buff = buffs[i];
					AddBuffInfo ab = new AddBuffInfo(	buff[0].toEnum<AffectTriggerType>(),//触发条件
					                                 	buff[1],                            //延迟
					                                 	buff[2],                            //BUFFID
					                                 	buff[3].toEnum<TargetType>());      //目标

					switch(ab.target)
					{
					case TargetType.SELF:
						MyBuffs.Add(ab);
						break;
					case TargetType.ENEMY:
						EnemBuffs.Add(ab);
						break;
					case TargetType.ENEMYS:
						EnemAllBuffs.Add(ab);
						break;
					}
				}
			}
		}

		/** 设置激活技能buff **/
		public virtual void ActivateSkillBuff()
		{
			 
		}

		/**　设置Buf　**/
		public void SetBuff(bool isAddOrRemove)
		{
			if(MyBuffs.Count<=0)
			{
				return;
			}
			if(isBuff != isAddOrRemove)
			{
				isBuff = isAddOrRemove;
				for(int i=0;i<MyBuffs.Count;i++)
				{
					AddBuffInfo  ab = MyBuffs[i];
					if(ab.triggerType == AffectTriggerType.ON_CAST_SKILL)
					{ 
						if(isAddOrRemove)
						{
							debug.log(perkM.isdebug,"增加一个BUFF",ab.id);
							perkM.m_player.m_Buff.AddBuff(ab.id); 
						}else{
							debug.log(perkM.isdebug,"减少一个BUFF",ab.id);
							perkM.m_player.m_Buff.RemoveBuff(ab.id); 
						}
					}
				}
			}
		}

		/** 设置天赋 **/
		public void SetTalent(bool isAddOrRemove)
		{  
             // A negative talentId is skipped. Otherwise the id is passed as a string to the
             // weapon manager, which switches the talent on or off.
             if( m_data.talentId < 0 )
                 return;

			if(isAddOrRemove)
			{
				debug.log(perkM.isdebug,Id,"增加 天赋ID",m_data.talentId);
				perkM.weaponMag.ActivateTalent(m_data.talentId.toString(),true);
			}else{
				debug.log(perkM.isdebug,Id,"关闭 天赋ID",m_data.talentId);
				perkM.weaponMag.ActivateTalent(m_data.talentId.toString(),false);
			}
		}

		/** 初始化技能影响的属性 **/
		public void InitAttr()
		{
			// Each entry is read as attribute id, value and isRatio, and an entry with fewer than
			// three numbers is dropped. A row is added for every level, even an empty one, so rows
			// stay aligned with Level.
			List<List<List<float>>> attrs = m_data.attr.toFloatSpaceList();
			for(int i=0;i<attrs.Count;i++)
			{
				List<BaseBuffData.AttrBag> sattrs = new List<BaseBuffData.AttrBag>();
				List<List<float>> attr = attrs[i];
				for(int j=0;j<attr.Count;j++)
				{
					List<float> a = attr[j];
					if(a.Count>=3)
					{
						BaseBuffData.AttrBag ab = new 	BaseBuffData.AttrBag(a[0].toInt(),a[1],a[2].toInt());
						sattrs.Add(ab);
					}
				}
				AllAttrBag.Add(sattrs);
			}
		}

		private List<BaseBuffData.AttrBag> CurBag{
			get{
				// Returns a new empty list when Level has no row, so SetAttr then does nothing.
				return AllAttrBag.Count>=Level?AllAttrBag[Level-1]:new List<BaseBuffData.AttrBag>();
			}
		}

		/** 设置属性生效 **/
		public virtual void SetAttr(bool isAddOrRemove)
		{
			if(perkM.m_player.m_AttrStrategy.IsDie())
				return;
			for(int i=0;i<CurBag.Count;i++)
			{
				BaseBuffData.AttrBag ab = CurBag[i];
				int id = ab.id;
				float val = ab.v;
				if(isAddOrRemove==false)
					val = -val;
				int isRatio = ab.isRatio;
				debug.log(perkM.isdebug,perkM.m_player.name,isAddOrRemove,"生效属性 id",id,val,isRatio);
				perkM.m_player.m_AttrStrategy.AddAttr(id,val,isRatio==1);
			}
		}


		/** 技能 状态机挂接的物体 **/
		public class SkillFsmObjbag
		{
			public string                AbBagName;
			public string                FsmName      = string.Empty;
			public string                objName;    // 物体名称
			public int                   paren;      // 是否挂接
			public int                   posType;    // 位置类型  
			public Vector3               pos;        // 出生点（位置类型为角色是有效）
			public GameObject            Object;
			public List<FsmValueBag>     Valuebags    = new List<FsmValueBag>();
			public SkillInfo             mag;
			public SkillFsmObjbag(SkillInfo _mag)
			{
				this.mag = _mag;
			}

			/// <summary>
			/// With posType 1, pos is an offset from the role; any other value uses pos as a world
			/// position. With paren 1, the object is parented to the role and moved to its origin.
			/// Object holds the latest instance, and Destroys removes it.
			/// </summary>
			public void Creation(Role role)
			{
				Vector3 pos0 = pos;
				if(posType ==1)
				{
					pos0 = role.transform.position + pos;
				}

				GameUtils.DoRelease(role,objName,pos0, delegate(GameObject go) 
				                    { 
										Object = go;
										if(paren==1)
										{
											go.transform.parent = role.transform;
											go.transform.localPosition = Vector3.zero;
										}
				                        GameUtils.SetFsmValuation(go,FsmName,Valuebags);  // 如果释放物需要赋值 直接写在clone里面
					                },AbBagName);
			}

			public void Destroys()
			{
				if(Object)
				 UnityEngine.Object.Destroy(Object);
			}


		}


		/** 所有技能 状态机挂接的物体配置**/
		public virtual  void InitReleaseObj()
		{
			for(int i=1;i<6;i++)
			{
				List<SkillFsmObjbag>   objbag = new List<SkillFsmObjbag>();
				string s = CSV.Skills.Instance().getById(id.toString(),"releaseObj"+i);
				if(s=="-1")
				{
					continue;
				}
				List<List<List<string>>> objs = s.toStringSpaceList();
				for(int j=0;j<objs.Count;j++)
				{
					List<List<string>>          obj      = objs[j];
					SkillFsmObjbag            objBag   = new SkillFsmObjbag(this);
					objBag.AbBagName = obj[0][0];
					objBag.objName  = obj[1][0];
					objBag.paren    = obj[2][0].toInt();
					objBag.posType  = obj[3][0].toInt();
					objBag.pos      = new Vector3(obj[4][0].toFloat(),obj[4][1].toFloat(),obj[4][2].toFloat());
					if(obj.Count>5)
					{
						objBag.FsmName = obj[5][0];
						for(int k=6;k<obj.Count;k++)
						{
							List<string> fsmValue = obj[k];
							FsmValueBag fvb = new FsmValueBag();
							fvb.name = fsmValue[0];
							fvb.type = fsmValue[1].toInt();
							fvb.v    = fsmValue[2];
							objBag.Valuebags.Add(fvb);
						}
					}
					objbag.Add(objBag);
				}
				objbags.Add(objbag);
			}
		}

		/** 设置物体参数 **/
		public virtual void SetReleaseObjFsmValue( string setbag)
		{
			if(objbags.Count<Level)
			{
				debug.log("等级超过配置释放物等级...不能设置");
				return ; 
			}
			List<FsmValueBag> fsmvalue = new List<FsmValueBag>();
			List<List<string>> s = setbag.toStringMatrixList();
			string fsmName = s[0][0];
			for(int i=1;i<s.Count;i++)
			{
				List<string> Values = s[i];
				FsmValueBag fvb = new FsmValueBag();
				fvb.name = Values[0];
				fvb.type = Values[1].toInt();
				fvb.v = Values[2];
				fsmvalue.Add(fvb);
			}

			List<SkillFsmObjbag> objs = objbags[Level-1];
			for(int v=0;v<fsmvalue.Count;v++)
			{
				FsmValueBag fv = fsmvalue[v]; 
				for(int i=0;i<objs.Count;i++)//找到对应物体 
				{ 
					bool isadd = true;
					List<FsmValueBag> obs = objs[i].Valuebags;
					for(int j=0;j<obs.Count;j++)
					{
						FsmValueBag ov = obs[j];
						if(ov.name.StringSame(fv.name))
						{
							ov.v = fv.v;
							isadd = false;
						}
					}
					if(isadd)
					{
						if(objs[i].FsmName==string.Empty)
						{
							objs[i].FsmName = fsmName;
						}
						obs.Add(fv);
					}
				}
			}
		}
		/** 释放物体  **/
		public virtual void ReleaseObj(bool isAddOrRemove)
		{
			// Does nothing when Level is past the number of object lists.
			if(objbags.Count<Level)
			{
				debug.log(perkM.isdebug,"等级超过配置释放物等级 或者没有配置施放物 ...等级:",Level,"配置的施放物数量:",objbags.Count);
				return ;
			}
			List<SkillFsmObjbag> objs = objbags[Level-1];
			if(isAddOrRemove)
			{ 
				for(int i=0;i<objs.Count;i++)
				{
					objs[i].Creation(perkM.m_player);
				}
			}else{
				for(int i=0;i<objs.Count;i++)
				{
					objs[i].Destroys();
				}
			}
		}

	}
}

/*
 * Condition that checks one state at start and finishes immediately in every case. Depending on
 * the first '|' field, the state is: owned weapon 1 at level 2 or higher (1), talent 1 at level 4
 * or higher (2), or forging being possible (3). It sets m_steps.IsSkip only when the selected
 * check passes.
 */
using System.Collections.Generic;

namespace GuideSpace
{
    class DetectionSkipCondition:Condition
    {
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, ":检测某调试是否达到,如果没有达到跳到指定引导步", m_parameter);
           
            List<string> ls = StringTool.toStringList(m_parameter, '|');
            int t = StringTool.toInt(ls[0]);
           
            if (t==1 && Singleton<PlayerEquipMgr>.Instance.OwnedWpns[1].Level >= 2)
            {
                m_steps.IsSkip = true;
                Over();               
                return;
            }

            if(t==2 && GameUtils.GetModule<WeaponManager>().TalentProData[1].CurLevel >= 4)
            {
                m_steps.IsSkip = true;
                Over();
                return;
            }
            if(t == 3 && Singleton<PlayerEquipMgr>.Instance.CanForge())
            {
                m_steps.IsSkip = true;
                Over();
                return;
            }
            
            // Any other t, or a check that fails, finishes without setting IsSkip, so the step
            // never waits.
            Over();
            
        
        }

        public override void Dispose()
        {
           
        }
    }
}

/*
 * Completes a guide condition once BagMgr reports a matching armor. m_parameter holds
 * "|"-separated ints: the first picks the mode and the next four go to BagMgr.Instance.FindArmor.
 * While the condition is unmet, each GetArmor global event runs the check again, and Dispose drops
 * that listener.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GuideSpace
{
    class ArmorCondition : Condition
    {
        private List<int> mbag;
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "检查装备获得或者拥有", m_parameter);
            mbag = StringTool.toIntList(m_parameter, '|');
            // A first value of 1 skips the check of armor already owned and only waits for
            // GetArmor events.
            if (mbag[0] == 1)
            {
                vp_GlobalEvent<ArmorData>.Register("GetArmor", AddArmor);
                return;
            }
            else
            {
                bool isoenr = BagMgr.Instance.FindArmor(mbag[1], mbag[2], mbag[3],mbag[4]);
              if (isoenr)
                {
                    Over();
                    return;
                }
                vp_GlobalEvent<ArmorData>.Register("GetArmor", AddArmor);
            }

        }
        void AddArmor(ArmorData data)
        {
            debug.log(isdebug, "获得装备", data.toString());
            if (BagMgr.Instance.FindArmor(mbag[1], mbag[2], mbag[3], mbag[4]))
            {
                vp_GlobalEvent<ArmorData>.Unregister("GetArmor", AddArmor);
                Over();
            }
        }

        public override void Dispose()
        {
            vp_GlobalEvent<ArmorData>.Unregister("GetArmor", AddArmor);
        }
    }
}

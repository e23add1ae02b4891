/*
 * Condition that checks a system state, from a "kind|unlock|expected" parameter. Only kind Lock is
 * handled. Expected is true only when the third field is 1. If GuideSave's unlock state already
 * equals expected, the step finishes. Otherwise it listens for "GuidUnlock" and re-reads the state
 * on each event until it matches. Any other kind returns without finishing or listening.
 */
using System.Collections.Generic;

namespace GuideSpace
{
    /// <summary>
    /// 监听系统达成什么条件
    /// </summary>
    class SysReachCondition:Condition
    {
        public enum SysReach
        {
            Lock=1      
        }

        GuideSave.Unlock unlock;
        bool expected;
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "某个系统是否达成某个条件", m_parameter);
            List<string> ls = StringTool.toStringList(m_parameter, '|');
            SysReach type = StringTool.toEnum<SysReach>(ls[0]);
            switch (type)
            {
                case SysReach.Lock:
                    unlock = StringTool.toEnum<GuideSave.Unlock>(ls[1]);
                    // For example, a third field of 0 makes the step wait until the unlock reads
                    // false.
                    expected = StringTool.toInt(ls[2])==1;
                    if (GuideSave.Loads().GetUnlock(unlock) == expected)
                    {
                        Over();
                    }
                    else
                    {
                        vp_GlobalEvent<GuideSave.Unlock>.Register("GuidUnlock", OnUnUnlock);
                    }
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// The unlock type in the event is ignored; the stored unlock is re-read on each event, so
        /// events for other unlocks are harmless re-checks.
        /// </summary>
        void OnUnUnlock(GuideSave.Unlock type)
        {
            if (GuideSave.Loads().GetUnlock(unlock)== expected)
            {
                vp_GlobalEvent<GuideSave.Unlock>.Unregister("GuidUnlock", OnUnUnlock);
                Over();
            }
                
        }

        public override void Dispose()
        {
            vp_GlobalEvent<GuideSave.Unlock>.Unregister("GuidUnlock", OnUnUnlock);
        }
    }
}

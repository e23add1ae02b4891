/*
 * Condition whose integer parameter picks an event: 1 waits for "OnPlayerDie" and 2 waits for
 * "OnPlayerRelive". Each handler unregisters itself and then finishes. Dispose parses the
 * parameter again to know which handler to remove. Any other value registers nothing.
 */
namespace GuideSpace
{
    class PlayerCondition : Condition
    {
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "主角复活死亡", m_parameter);
            int data = StringTool.toInt(m_parameter);
            if (data ==1)
            {
                vp_GlobalEvent.Register("OnPlayerDie", Die);
            }
            else if(data== 2)
            {               
                vp_GlobalEvent.Register("OnPlayerRelive", Relive);
            }
        }

        public override void Dispose()
        {
            int data = StringTool.toInt(m_parameter);
            if (data == 1)
            {
                vp_GlobalEvent.Unregister("OnPlayerDie", Die);
            }
            else if (data == 2)
            {
                vp_GlobalEvent.Unregister("OnPlayerRelive", Relive);
            }
        }

        private void Die()
        {
            vp_GlobalEvent.Unregister("OnPlayerDie", Die);
            Over();
        }
        void Relive()
        {
            vp_GlobalEvent.Unregister("OnPlayerRelive", Relive);
            Over();
        }
    }
}

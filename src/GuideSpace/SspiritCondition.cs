/*
 * Condition that only logs its parameter and finishes immediately in Start.
 */
namespace GuideSpace
{
    class SspiritCondition:Condition
    {
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "监听获取装备精灵", m_parameter);
            Over();
        }
    }
}

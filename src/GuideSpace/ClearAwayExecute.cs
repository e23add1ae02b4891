/*
 * Guide action that deletes every armor through the ArmorManager module and then finishes
 * immediately. Its parameter is only logged.
 */
namespace GuideSpace
{
    /// <summary>
    /// 清除当前的装备执行
    /// </summary>
    public class ClearAwayExecute : Execute
    {
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, ":清除当前全部装备 执行", m_parameter);

            ArmorManager ArmMgr=GameUtils.GetModule< ArmorManager>();
            ArmMgr.DeleteAllArmors();           
            this.Over();
        }
    }
}

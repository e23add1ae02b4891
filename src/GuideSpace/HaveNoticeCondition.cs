/*
 * Condition that waits for a global event whose name is the first '|' field. The number of fields
 * decides which signature is listened for. With one field, any firing of the argument-less event
 * finishes the step. With three fields, a two-string event must carry the second and third fields.
 * Each handler unregisters itself before Over, and Dispose removes all five in case none fired.
 */
namespace GuideSpace
{
    /// <summary>
    /// 监听GlobalEvent消息
    /// </summary>
    public class HaveNoticeCondition : Condition
    {
        /// <summary>
        /// Kept so the handlers and Dispose know the event name and the expected values.
        /// </summary>
        private string[] vs;
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "监听全局消息", m_parameter);
            vs = StringTool.toSplit(m_parameter, '|');
            if (vs.Length == 1)
            {
                vp_GlobalEvent.Register(vs[0], ReachCondition);
            }
            else if (vs.Length == 2)
            {
                // The second field "1" listens for a bool event and finishes when it carries
                // false, "0" finishes on true, and any other text waits for a string event equal
                // to that text. For example, "Name|1" finishes when Name fires with false.
                if(vs[1]=="1")
                vp_GlobalEvent<bool>.Register(vs[0], ReachCondition4);
                else if (vs[1] == "0")
                    vp_GlobalEvent<bool>.Register(vs[0], ReachCondition5);
                else
                    vp_GlobalEvent<string>.Register(vs[0], ReachCondition2);
            }
            else if (vs.Length == 3)
            {
                vp_GlobalEvent<string, string>.Register(vs[0], ReachCondition3);
            }

        }

        private void ReachCondition()
        {
            vp_GlobalEvent.Unregister(vs[0], ReachCondition);
            this.Over();
        }
        private void ReachCondition2(string s)
        {
            if (vs[1] == s)
            {
                vp_GlobalEvent<string>.Unregister(vs[0], ReachCondition2);
                this.Over();
            }
        }
        private void ReachCondition3(string s,string s2)
        {
            if (vs[1] == s && vs[2]== s2)
            {
                vp_GlobalEvent<string, string>.Unregister(vs[0], ReachCondition3);
                this.Over();
            }
        }
        /// <summary>
        /// 带参数
        /// </summary>
        /// <param name="s"></param>
        private void ReachCondition4(bool s)
        {           
            if (!s)
            {
                vp_GlobalEvent<bool>.Unregister(vs[0], ReachCondition4);
                this.Over();
            }
        }
        private void ReachCondition5(bool s)
        {
            if (s)
            {
                vp_GlobalEvent<bool>.Unregister(vs[0], ReachCondition5);
                this.Over();
            }
        }

        /// <summary>
        /// Each handler unregisters itself on success; Dispose removes any still registered.
        /// </summary>
        public override void Dispose()
        {
            // vs is null when Start has not run, so there is no event name to unregister.
            if (vs == null) return;
            vp_GlobalEvent.Unregister(vs[0], ReachCondition);
            vp_GlobalEvent<bool>.Unregister(vs[0], ReachCondition4);
            vp_GlobalEvent<bool>.Unregister(vs[0], ReachCondition5);
            vp_GlobalEvent<string>.Unregister(vs[0], ReachCondition2);
            vp_GlobalEvent<string, string>.Unregister(vs[0], ReachCondition3);
        }
    }
}

/*
 * Guide action that reads its parameter as seconds and calls Over from a Timer callback added with
 * a count of 1.
 */
namespace GuideSpace
{
    /// <summary>
    /// 延迟几秒 再执行（）
    /// </summary>
    class DelayExecute : Execute
    {
        public override void Start()
        {
            debug.log(isdebug,m_steps.m_id, "执行 延迟几秒", m_parameter);           
            float sec = StringTool.toFloat(m_parameter);
            Timer.Instance.Add(sec, 1, () => { Over();});
        }        
    }
}

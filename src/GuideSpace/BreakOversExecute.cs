/*
 * Guide action that parses its parameter, split on '/' and '|', into a list of int lists. It cuts
 * off the guide steps in the first list, forces each step in the second list, and then finishes
 * straight away.
 */
using System.Collections.Generic;
using System.Linq;


namespace GuideSpace
{
    /// <summary>
    /// 截断引导步和强制一个引导步 执行
    /// </summary>
    public class BreakOversExecute : Execute
    {
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, ":截断引导步和强制一个引导步 执行", m_parameter);
            List<List<int>> ls = StringTool.toIntMatrixList(m_parameter, '/', '|');
            // The first list is used only when its first value is positive, so a leading 0 leaves
            // every step uncut.
            if (ls[0].Count > 0 && ls[0][0] > 0)
            {
                m_mgr.BreakOvers(ls[0].ToArray());
            }
            if (ls.Count >= 2 && ls[1].Count > 0)
            {
                // Ids go to Next in the order they are written, so with (3,5) step 3 is forced
                // before step 5.
                for (int i = 0; i < ls[1].Count; i++)
                {
                    m_mgr.Next(ls[1][i]);
                }
            }
            this.Over();
        }
    }
}

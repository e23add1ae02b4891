/*
 * Condition that waits for a click on a FairyGUI object located by the '|'-separated path in its
 * parameter. When that path finds nothing, it falls back to the guide UI's extract entries and
 * takes the first key whose name equals the last path segment. When nothing is found at all, it
 * finishes at once so the guide does not stall. Otherwise OnClick is attached, removes itself on
 * the first click, and finishes the step.
 */
using FairyGUI;
using System.Collections.Generic;
using UnityEngine;
namespace GuideSpace
{
    /// <summary>
    /// 监听按钮点击
    /// </summary>
    public class ClickCondition : Condition
    {
        GObject btn;
        public ClickCondition(  ) : base(  )
        {
        }
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "监听界面点击按钮", m_parameter);
            List<string> ls = StringTool.toStringList(m_parameter, '|');
            btn = GameUtils.UIFinObj(ls);
            if (btn == null)
            {
                debug.log(isdebug, m_steps.m_id, "配置没有找到按钮,尝试从提取层查找!!!!");
                // The fallback runs only when the path has at least one segment and the extract
                // collection is not empty.
                if (ls.Count >= 1 && m_mgr.m_ui.extract.Count >= 1)
                {
                    string bName = ls[ls.Count - 1];
                    foreach (var item in m_mgr.m_ui.extract)
                    {
                        if (item.Key.name==bName)
                        {
                            btn = item.Key;
                            break;
                        }
                    }
                }
            }
            if (btn == null)
            {
                debug.lin();
                debug.log(isdebug, m_steps.m_id, "无法找到按钮按钮", m_parameter);
                debug.lin();
                this.Over();
            }
            else
            {
                debug.log(isdebug, m_steps.m_id, "按钮名字:", btn.name);
                btn.onClick.Add(OnClick);
                // Forces the object to accept touches, so the click the condition waits for can
                // happen.
                btn.touchable = true;
            }
        }

        public override void Dispose()
        {
            btn.onClick.Remove(OnClick);
        }

        private void OnClick()
        {
            debug.log(isdebug, m_steps.m_id, "按钮点击", m_parameter);
            // Removed before Over so that a second click cannot finish the step again.
            btn.onClick.Remove(OnClick);
            this.Over();
        }
    }
}

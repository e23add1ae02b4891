/*
 * Waits for a named UI to reach an open or closed state, then finishes the guide step with Over.
 * Start splits the parameter, reads the UI from UIManager and completes at once if the state
 * already matches; otherwise it registers one listener on UiUp, UiBigUp or UiClose, depending on
 * the parameter form and type. The handlers complete and unregister only when the event's name
 * matches UiName, and for UiUp also SubPanel. UiName and SubPanel are written in Start and read
 * later by the handlers.
 */
namespace GuideSpace
{
    /// <summary>
    /// 监听界面是否到达指定的界面 [界面名字|子面板] & 打开状态 或关闭界面
    /// </summary>
    public class OpenUiCondition : Condition
    {
        string UiName;
        /// <summary>
        /// Set only by the three-part form; UiUp compares it with the sub panel carried by the
        /// event.
        /// </summary>
        int SubPanel;
        int OnType = -1;

        /// <summary>
        /// Parameter "name|subPanel|type" or "name|type"; type 1 waits for open, 2 for closed, and
        /// the current state is checked first.
        /// </summary>
        public override void Start()
        {
            OnType = -1;
            debug.log(isdebug, m_steps.m_id, "界面 打开or关闭 监听", m_parameter);
            string[] ls = StringTool.toSplit(m_parameter, '|');

            // The part count picks the form, and any count other than 2 or 3 registers nothing, so
            // the step never finishes.
            if (ls.Length == 3)
            {
                UiName = ls[0];
                SubPanel = StringTool.toInt(ls[1]);
                int type = StringTool.toInt(ls[2]);
                // A type other than 1 or 2 neither completes nor registers a listener.
                if (type == 1)
                {
                    UIBase ui = GameUtils.GetModule<UIManager>().GetUI(UiName);

                    // The three-part form also requires the open sub panel to match, and then
                    // listens to UiUp, which carries a sub panel.
                    if (ui != null && ui.mainComp.visible && SubPanel == ui.uiSubPanel)
                    {
                        Over();
                    }
                    else
                    {
                        vp_GlobalEvent<UIBase, string, int>.Register("UiUp", UiUp);
                    }


                }
                else if (type == 2)
                {
                    UIBase ui = GameUtils.GetModule<UIManager>().GetUI(UiName);
                    // A UI that is absent or hidden already counts as closed.
                    if (ui == null || !ui.mainComp.visible)
                    {
                        Over();
                    }
                    else
                    {
                        vp_GlobalEvent<UIBase, string>.Register("UiClose", UiClose);
                    }
                }
            }
            else if (ls.Length == 2)
            {
                UiName = ls[0];
                int type = StringTool.toInt(ls[1]);
                if (type == 1)
                {
                    //是否打开
                    UIBase ui = GameUtils.GetModule<UIManager>().GetUI(UiName);
                    // The two-part form ignores sub panels: any visible instance of the UI counts,
                    // and it listens to UiBigUp, whose event carries no sub panel.
                    if (ui != null && ui.mainComp.visible)
                    {
                        Over();
                    }
                    else
                        vp_GlobalEvent<UIBase, string>.Register("UiBigUp", UiBigUp);
                }
                else if (type == 2)
                {
                    UIBase ui = GameUtils.GetModule<UIManager>().GetUI(UiName);
                    if (ui == null || !ui.mainComp.visible)
                    {
                        Over();
                    }
                    else
                    {
                        vp_GlobalEvent<UIBase, string>.Register("UiClose", UiClose);
                    }
                }
            }
        }
        /// <summary>
        /// Over runs before unregistering; both happen only on a name match.
        /// </summary>
        private void UiClose(UIBase ui, string name)
        {
            debug.log(isdebug, m_steps.m_id, "关闭界面", name, UiName);
            // Events for other UIs leave the listener in place, so the step keeps waiting.
            if (name.Equals(UiName))
            {
                Over();
                vp_GlobalEvent<UIBase, string>.Unregister("UiClose", UiClose);
            }
        }

        public void UiUp(UIBase ui, string name, int subpanel)
        {
            debug.log(isdebug, m_steps.m_id, "打开界面", name, UiName);
            // For example, parameter "Bag|2|1" completes on a UiUp with name "Bag" and sub panel
            // 2, but not on one with sub panel 1.
            if (name.Equals(UiName) && subpanel.Equals(SubPanel))
            {
                Over();
                vp_GlobalEvent<UIBase, string, int>.Unregister("UiUp", UiUp);
            }
        }

        public void UiBigUp(UIBase ui, string name)
        {
            debug.log(isdebug, m_steps.m_id, "打开界面", name, UiName);
            if (name.Equals(UiName))
            {
                Over();
                vp_GlobalEvent<UIBase, string>.Unregister("UiBigUp", UiBigUp);
            }
        }

        public override void Dispose()
        {
            // All three listeners are unregistered whichever one Start registered, so Dispose
            // needs no record of the form or type.
            vp_GlobalEvent<UIBase, string, int>.Unregister("UiUp", UiUp);
            vp_GlobalEvent<UIBase, string>.Unregister("UiClose", UiClose);
            vp_GlobalEvent<UIBase, string>.Unregister("UiBigUp", UiBigUp);
        }
    }
}

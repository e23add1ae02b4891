/*
 * Condition that watches player input. The first '|' field picks what to watch, and only "1" is
 * handled: the battle joystick. For that case, a GameUtils.LateUpdate callback tests whether the
 * squared length of the joystick axes exceeds the second field, and finishes on the first pass.
 * Any other id registers nothing.
 */
using FairyGUI;
using UniRx;
using UnityEngine;

namespace GuideSpace
{
    /// <summary>
    /// 监听操作
    /// </summary>
    public class OperateCondition : Condition
    {
        CompositeDisposable m_disposable;
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "监听操作数据", m_parameter);
            string[] ls = StringTool.toSplit(m_parameter, '|');
            m_disposable = new CompositeDisposable();
            string id = ls[0];
            switch (id)
            {
                case "1":
                    //摇杆
                    float val = StringTool.toFloat(ls[1]);
                    // The handle returned here replaces the one made above, so both the callback
                    // and Dispose stop the LateUpdate subscription.
                    m_disposable = GameUtils.LateUpdate(1, () =>
                    {
                        Vector2 vec = GameUtils.BattleUi.joystick.m_Axes;
                        // The squared length is compared directly, so a threshold of 0.25 needs an
                        // axis length above 0.5.
                        if (vec.sqrMagnitude > val)
                        {
                            m_disposable.Dispose();
                            Over();
                        }
                    });
                    break;
            }
        }

        public override void Dispose()
        {
            if (m_disposable != null)
                m_disposable.Dispose();

        }
    }
}

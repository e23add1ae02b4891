/*
 * Condition that waits until a scene object reaches a 2D position, from a "node/x|y" parameter.
 * The node is found under the scene. Then, on every Update of that node, its position is compared
 * with the target using a tolerance of 0.1. The subscription lives only in a local
 * CompositeDisposable, so it stops once the position is reached, and there is no Dispose override
 * for it.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
namespace GuideSpace
{
    /// <summary>
    /// 监听改变位置
    /// </summary>
    public class MovesCondition : Condition
    {
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "监听场景的对象移动到某个位置", m_parameter);
            CompositeDisposable disposable = new CompositeDisposable();
            string[] str = StringTool.toSplit(m_parameter, '/');
            Vector2 pos = StringTool.toVector2(str[1], '|');
            Transform go = UnGfx.FindNode(GameUtils.Scene.gameObject, str[0]);
            go.UpdateAsObservable().Subscribe(_ =>
            {
                if (MathTool.toPosLTDic(MathTool.toVector2(go.position), pos, 0.1f))
                {
                    debug.log(isdebug, m_steps.m_id, "对象移动到位置了.", m_parameter);
                    // Disposed before Over so that later frames cannot call Over again.
                    disposable.Dispose();
                    Over();
                }
            }).AddTo(disposable);
        }
    }
}

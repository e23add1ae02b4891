/*
 * Condition that finishes when the hero comes within a radius of a scene node. The node is looked
 * up only when a scene exists, and a gizmo circle is drawn at its position. A GameUtils.LateUpdate
 * callback then tests the hero's distance on each tick. On a hit it finishes, stops polling and
 * removes the circle. If the node is missing or destroyed, polling stops without finishing.
 */
using UniRx;
using UnityEngine;
namespace GuideSpace
{
    /// <summary>
    /// 监听区域触发
    /// </summary>
    public class TriggerCondition : Condition
    {
        GameObject trigger;
        CompositeDisposable idis;
        Transform tag;
        /// <summary>
        /// 触发器 节点名|半径
        /// </summary>
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "监听主角进入区域", m_parameter);
            string[] arr = StringTool.toSplit(m_parameter, '|');
            if (GameUtils.Scene != null)
                tag = UnGfx.FindNode(GameUtils.Scene.gameObject, arr[0]);
            if(tag!=null)
            HeGizmosCircle.Circle(tag.position,StringTool.toFloat(arr[1]));
            idis = GameUtils.LateUpdate(20, () => {
                // Unity's bool test on a Transform is false both for null and for a destroyed
                // object.
                if (tag)
                {                    
                    // The radius is parsed again on every tick, from the second field.
                    if (MathTool.toPosLTDic(tag.position, GameUtils.Hero.transform.position, StringTool.toFloat(arr[1])))
                    {
                        Over();
                        idis.Dispose();
                        HeGizmosCircle.Stop();
                    }
                }
                else
                {
                    idis.Dispose();
                }
            });

            
        }
        
        public override void Dispose()
        {
            if(idis!=null)
            idis.Dispose();
        }
    }
}

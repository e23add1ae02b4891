/*
 * Compares the owner Role's hit points with Num, sends BigEvent when they are at least Num and
 * LittleEvent otherwise, then finishes. m_CompareType picks the value compared: Percent reads
 * CurHp and Num reads Hp from the current attribute set.
 */
using UniRx;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction")]
    public class HpNumCompare : ComponentAction<Role>
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;

        public enum CompareType
        {
            Percent,
            /// <summary>
            /// 数值
            /// </summary>
            Num,
        }
        public CompareType m_CompareType;
        public FsmFloat Num;
        public FsmEvent BigEvent;
        public FsmEvent LittleEvent;
        GameObject go;


        public override void OnEnter()
        {
            // A target without a Role fails UpdateCache and finishes with no event.
            GameObject go = this.Fsm.GetOwnerDefaultTarget(gameObject);
            if (!UpdateCache(go))
            {
                Finish();
                return;
            }
            float hp = 0;
            if (m_CompareType == CompareType.Percent)
            {
                hp = role.m_AttrStrategy.GetCurAttr().CurHp;
            }
            else
            {
                hp = role.m_AttrStrategy.GetCurAttr().Hp;
            }
            // A tie goes to BigEvent. An unset event is skipped, and the action still finishes.
            if (hp >= Num.Value)
            {
                if (BigEvent != null)
                {
                    this.Fsm.Event(BigEvent);
                }
            }
            else
            {
                if (LittleEvent != null)
                {
                    this.Fsm.Event(LittleEvent);
                }
            }
            Finish();
        }
        
    }
}

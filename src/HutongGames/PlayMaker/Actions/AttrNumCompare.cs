/*
 * Reads one attribute of the owner's Role from its current attribute set, indexed by m_AttrType.
 * It sends BigEvent when the value is at least Num and LittleEvent otherwise. Either event may be
 * left empty, and the action finishes in all cases.
 */
using UniRx;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction")]
    public class AttrNumCompare : ComponentAction<Role>
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;

        public AttrType m_AttrType;

        public FsmFloat Num;
        public FsmEvent BigEvent;
        public FsmEvent LittleEvent;
        GameObject go;


        public override void OnEnter()
        {
            GameObject go = this.Fsm.GetOwnerDefaultTarget(gameObject);
            if (!UpdateCache(go))
            {
                Finish();
                return;
            }
            float value = 0;
            value = (float)role.m_AttrStrategy.GetCurAttr()[m_AttrType];
            // A tie goes to BigEvent; for example, value 50 with Num 50.
            if (value >= Num.Value)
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

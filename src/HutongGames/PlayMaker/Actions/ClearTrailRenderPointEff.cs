using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 删除残影拖尾
    /// </summary>
    [ActionCategory("MyAction/Eff")]
    public class ClearTrailRenderPointEff : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;

        public override void OnEnter()
        {
            base.OnEnter();
            // The object is resolved from the owner-default field, and the action finishes
            // in the same frame.
            GameUtils.ClearTrailRenderPoint(Fsm.GetOwnerDefaultTarget(gameObject));
            Finish();
        }
    }
}

/*
 * After DelayTime seconds on Timer.Instance, Create loads objName from assetBundleName under the
 * owner target at offset Off, names it objName and clears its trail points, while Close finds the
 * owner's node named objName with UnGfx.FindNode and destroys it. Finish is called only inside the
 * callback, so the action stays running through the delay.
 */
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// 创建特效
    /// </summary>
    [ActionCategory("MyAction/Eff/")]
    public class CreateEffects : FsmStateAction
    {
        public enum EffType
        {
            /// <summary>
            /// 创建特效
            /// </summary>
            Create,
            /// <summary>
            /// 释放特效
            /// </summary>
            Close
        }
        public EffType m_Type;
        public FsmOwnerDefault OwnerDefault;
        /// <summary>
        /// 特效名称
        /// </summary>
        public FsmString objName;
        public FsmVector3 Off;
        /// <summary>
        /// String and float literals convert implicitly to FsmString and FsmFloat, giving these
        /// defaults to a new action.
        /// </summary>
        public FsmString assetBundleName = "releaseobjs";
        public FsmFloat DelayTime = 0;

        public override void OnEnter()
        {
            base.OnEnter();

            var per = Fsm.GetOwnerDefaultTarget(OwnerDefault);
            if (m_Type == EffType.Create)
            {
                Timer.Instance.Add(DelayTime.Value, 0, () =>
                {
                    var go = ObjLoadManager.LoadObj(objName.Value, Off.Value, per.transform, assetBundleName.Value, PoolType.Null);
                    if (go)
                    {
                        // Renaming to objName lets a later Close find the effect by that same
                        // name.
                        go.name = objName.Value;
                        GameUtils.ClearTrailRenderPoint(go);
                    }
                    Finish();
                });
            }
            else if (m_Type == EffType.Close)
            {
                Timer.Instance.Add(DelayTime.Value, 0, () =>
                {
                    var eff = UnGfx.FindNode(per.gameObject, objName.Value);

                    GameObject.Destroy(eff.gameObject);

                    Finish();
                });
            }
        }
    }
}

/*
 * Returns the owner's object to ObjLoadManager.DestroyObj with PoolType.Null after zeroing its
 * local position and clearing track 0 of any child SkeletonAnimation, then finishes. With no Owner
 * it only finishes.
 */
using UnityEngine;
using Spine.Unity;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 状态机回收自身
    /// </summary>
    [ActionCategory("Custom")]
    [Tooltip("")]
    public class RecycleSelf : FsmStateAction
    {
        public override void OnEnter()
        {
            if (Owner != null)
            {
                Owner.transform.localPosition = Vector3.zero;
				var tt = Owner.GetComponentInChildren<SkeletonAnimation>();
				if(tt!=null && tt.state!=null)
				{
					tt.state.ClearTrack(0);
				}
                ObjLoadManager.DestroyObj(Owner.gameObject, PoolType.Null);
            }
            Finish();
        }

        public override void OnExit()
        {


        }

        public override void OnUpdate()
        {
        }
    }
}

/*
 * Releases a named skill object from a role through GameUtils.DoRelease, passing the offset, the
 * "releaseobjs" group and a fixed RIGHT facing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction/Avatar")]
    public class RoleReleaseObj : ComponentAction<Role>
    {
        [RequiredField]
        [CheckForComponent(typeof(Role))]
        [Tooltip("Game Object to play the SkeletonAnimation on.")]
        public FsmOwnerDefault self;

        [RequiredField]
        public FsmString releaseObjName;

        //释放技能物件的偏移值
        public FsmVector3 offectPos;

        public override void OnEnter()
        {
            base.OnEnter();

            var go = Fsm.GetOwnerDefaultTarget(self);
            // Without a Role on the target, it finishes and logs an error instead of releasing.
            if (!UpdateCache(go))
            {
                Finish();
                Debug.LogError("RoleReleaseObj 参数错误");
                return;
            }

            // No Finish follows a release, so the action stays active until its state is left.
            GameUtils.DoRelease(role, this.releaseObjName.Value, this.offectPos.Value, "releaseobjs", FaceDirection.RIGHT);
        }
    }
}

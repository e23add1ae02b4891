/*
 * Reparents the target object under the hang point that the role of parent's BattleObject returns,
 * or to the scene root when parent is empty. worldPositionStays is passed straight to
 * Transform.SetParent, so true keeps the world placement and false keeps the local values. After
 * that, local position and rotation are optionally zeroed.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameObject)]
    [Tooltip("Sets the Parent of a Game Object.")]
    public class SetParentToBattleObject : FsmStateAction
    {

        [RequiredField]
        [Tooltip("The Game Object to parent.")]
        public FsmOwnerDefault gameObject;
        [ObjectType(typeof(BattleObject))]
        public FsmObject parent;
        public FsmBool worldPositionStays;

        [Tooltip("Set the local position to 0,0,0 after parenting.")]
        public FsmBool resetLocalPosition;

        [Tooltip("Set the local rotation to 0,0,0 after parenting.")]
        public FsmBool resetLocalRotation;

        public override void Reset()
        {
            gameObject = null;
            parent = null;
            resetLocalPosition = null;
            resetLocalRotation = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            // The hang point is looked up only when parent holds a value, and the parent transform
            // stays null otherwise.
            Transform parentTrans = parent.Value == null ? null : ((parent.Value as BattleObject).role.GetHangPos());

            // Without a target object, nothing is moved and the action just finishes.
            if (go != null)
            {
                go.transform.SetParent(parent.Value == null ? null : parentTrans, worldPositionStays.Value);

                // The resets run after parenting, so zero means the exact position and orientation
                // of the new parent.
                if (resetLocalPosition.Value)
                {
                    go.transform.localPosition = Vector3.zero;
                }

                if (resetLocalRotation.Value)
                {
                    go.transform.localRotation = Quaternion.identity;
                }
            }
            Finish();
        }
    }
}

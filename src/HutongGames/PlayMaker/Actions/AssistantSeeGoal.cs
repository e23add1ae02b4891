/*
 * Turns an assistant's Spine skeleton to face the Goal object once on entry. If the owner is
 * missing or Goal is empty, the action finishes. Otherwise FlipX is set true when Goal is to the
 * right, but only if the owner has no Role or its Role allows turning.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Spine.Unity;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Custom")]
    public class AssistantSeeGoal : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        [RequiredField]
        public FsmGameObject Goal;

        private GameObject go;
        private Role role;
        private SpriteAssistant spra;

        public override void Reset()
        {
            base.Reset();
            Goal = null;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            go = this.Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null || Goal == null || !Goal.Value)
            {
                this.Finish();
                return;
            }
            role = go.GetComponent<Role>();
            spra = go.GetComponent<SpriteAssistant>();
            SeeGoal();
        }

        void SeeGoal()
        {
            if (role == null)
            {
                spra.skel.skeleton.FlipX = Goal.Value.transform.position.x > spra.transform.position.x;
            }
            else if (role != null && role.IsTurn)
            {
                spra.skel.skeleton.FlipX = Goal.Value.transform.position.x > spra.transform.position.x;
            }
        }
    }
}

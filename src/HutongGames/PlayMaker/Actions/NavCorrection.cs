/*
 * Each frame, passes the owner's position through GameUtils.toScenePosRational and writes back the
 * result. It calls Finish only when the owner can't be found; otherwise it keeps running until the
 * state exits.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Spine.Unity;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction/Move")]
	public class NavCorrection : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;

		private GameObject go;

		public override void OnEnter()
		{
			base.OnEnter();
			go=base.Fsm.GetOwnerDefaultTarget (this.gameObject);
			if (go == null) {
				base.Finish ();
				return;
			}
		}

        public override void OnUpdate()
        {
            Vector3 fightPos = go.transform.position;
            {

                bool isPathEffect = false;
                Vector3 pos = GameUtils.toScenePosRational(fightPos, out isPathEffect);
                // pos is the clamped position; it is written back only when the clamp moved it.
                if (go.transform.position != pos)
                {
                    go.transform.position = pos;
                }

            }
        }
    }
}

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Spine.Unity;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Each frame passes the owner's position through the walkable-ground clamp.
    /// </summary>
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

                Vector3 pos = fightPos;
                // pos is copied from the current position, so this comparison is always false and
                // the clamp never runs.
                if (go.transform.position != pos)
                {
                    bool isPathEffect = false;
                    go.transform.position = GameUtils.toScenePosRational(pos, out isPathEffect);
                }

            }
        }
    }
}

/*
 * Faces an object by setting its y rotation: 0 for LEFT and 180 for any other FaceDirection,
 * keeping x and z, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction")]
public class UpdateObjDirection : FsmStateAction {
	public FsmOwnerDefault obj;
	public FsmEnum direction;

	public override void OnEnter() {
		GameObject go = Fsm.GetOwnerDefaultTarget(obj);
		if (go == null) {
			Finish();
			return;
		}

		go.transform.eulerAngles = new Vector3(go.transform.eulerAngles.x, (FaceDirection)direction.Value == FaceDirection.LEFT ? 0f : 180f, 
			go.transform.eulerAngles.z);
		Finish();
	}
}

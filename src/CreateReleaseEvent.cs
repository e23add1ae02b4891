/*
 * Instantiates a prefab as a child of the owner and places it at leftPos or rightPos according to
 * the facing direction. It then stores the copy in saveObj so later states can reach it.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction/Avatar")]
public class CreateReleaseEvent : FsmStateAction {

	private Avatar avatar;
	[RequiredField]
	public GameObject gameObject;
	#region save
	public FsmGameObject saveObj;
	#endregion

	public Vector3 leftPos;
	public Vector3 rightPos;

	[ObjectType(typeof(FaceDirection))]
	public FsmEnum direction;

	public override void OnEnter() {
		GameObject obj = GameObject.Instantiate<GameObject>(gameObject);
		// Passing false keeps the prefab's local transform, so the local position set below is
		// relative to the owner.
		obj.transform.SetParent(Owner.transform, false);
		if ((FaceDirection)direction.Value == FaceDirection.LEFT)
		{
			obj.transform.localPosition = leftPos;
		}
		else
		{
			// A world rotation of 180 degrees about both x and z equals a 180-degree turn about y,
			// which mirrors the copy left to right.
			obj.transform.eulerAngles = new Vector3(180, 0, 180);
			obj.transform.localPosition = rightPos;
		}
		saveObj.Value = obj;
	}
}

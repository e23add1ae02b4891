/*
 * Waits for the avatar's "release" animation event and, on the first such event of each state
 * visit, spawns two rocket copies as children of the owner, placed on opposite sides according to
 * facing. It shows each copy's "item" child and draws its inner renderer on the Foreground layer
 * at order 1000. It then puts the copies into "r" and "l" and the release type into "type" on the
 * target's "skill" FSM, and sends "UseSkill". These are the variable names that
 * GoblinExcavatorRelease reads.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction/Avatar")]
public class GoblinExcavatorReleaseEvent : ComponentAction<Avatar> {
	[RequiredField]
	[CheckForComponent(typeof(Avatar))]
	public FsmOwnerDefault gameObject;
	private GameObject go;
	[RequiredField]
	public FsmGameObject rocket;
	public ExcavatorReleaseType type;

	private bool isRelease;

	public override void OnEnter() {
		go = Fsm.GetOwnerDefaultTarget(gameObject);
		// On failure the action logs and finishes without subscribing, so no release happens.
		if (!UpdateCache(go))
		{
			Finish();
			Debug.LogError("GoblinExcavatorReleaseEvent 参数错误");
			return;
		}
		// Cleared on every entry so that each visit to the state can release once.
		isRelease = false;
		avatar.onEvent += OnEvent;
	}

	public override void OnExit()
	{
		base.OnExit();
		avatar.onEvent -= OnEvent;
	}

	private void OnEvent(Avatar.Event evt) {
		// The event name is compared exactly against "release".
		if (evt.name == "release") {
			if (isRelease)
			{
				return;//只释放一次
			}
			isRelease = true;

			var release0 = GameObject.Instantiate(rocket.Value);
			var release1 = GameObject.Instantiate(rocket.Value);

			release0.transform.SetParent(Owner.transform, false);
			release1.transform.SetParent(Owner.transform, false);

			// Facing left puts release0 at x -0.14 and release1 at x 1.1, and facing right negates
			// both x values. The height is 6.25 either way.
			if (avatar.faceDirection == FaceDirection.LEFT)
			{
				release0.transform.localPosition = new Vector3(-0.14f,6.25f, 0);
				release1.transform.localPosition = new Vector3(1.1f, 6.25f, 0);
			}
			else
			{
				release0.transform.localPosition = new Vector3(0.14f, 6.25f, 0);
				release1.transform.localPosition = new Vector3(-1.1f, 6.25f, 0);
			}
			release0.transform.Find("item").gameObject.SetActive(true);
			release1.transform.Find("item").gameObject.SetActive(true);

			release0.transform.Find("item/item").GetComponent<Renderer>().sortingLayerName = "Foreground";
			release1.transform.Find("item/item").GetComponent<Renderer>().sortingLayerName = "Foreground";
			release1.transform.Find("item/item").GetComponent<Renderer>().sortingOrder = 1000;
			release0.transform.Find("item/item").GetComponent<Renderer>().sortingOrder = 1000;
			// The FSM is looked up on the avatar's object, not on the rockets.
			PlayMakerFSM fsm = PlayMakerFSM.FindFsmOnGameObject(go, "skill");
			if (fsm != null)
			{
				fsm.Fsm.GetFsmGameObject("r").Value = release0;
				fsm.Fsm.GetFsmGameObject("l").Value = release1;
				fsm.Fsm.GetFsmEnum("type").Value = type;
				fsm.SendEvent("UseSkill");
			}
		}
	}
}

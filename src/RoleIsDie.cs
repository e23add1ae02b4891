/*
 * Sends DieEvent if the target role is dead and AliveEvent otherwise, skipping whichever event is
 * unset, then finishes. Without a Role component it finishes silently.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

public class RoleIsDie : ComponentAction<Role> {
	[RequiredField]
	public FsmOwnerDefault gameObject;

	public FsmEvent DieEvent;
	public FsmEvent AliveEvent;

	public override void OnEnter() {		
		var go = Fsm.GetOwnerDefaultTarget(gameObject);
		if (!UpdateCache(go))
		{
			Finish();
			return;
		}
		if (role.m_AttrStrategy.IsDie())
		{
			if (DieEvent != null)
			{
				Fsm.Event(DieEvent);
			}
		}
		else
		{
			if (AliveEvent != null)
			{
				Fsm.Event(AliveEvent);
			}
		}
		Finish();
	}
}

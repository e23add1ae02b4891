/*
 * Moves the avatar's hit boxes to the hit layer when status is true, or to the not-detected layer
 * when it is false, passing the object's tag along. Turning detection off also clears every buff
 * on the role's battle object.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction/Avatar")]
public class SwitchHitBoxLayer : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    public FsmOwnerDefault gameObject;
	public FsmBool status;

	public override void OnEnter()
    {
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
		if (!UpdateCache(go))
		{
			Finish();
			Debug.LogError("avatar 参数错误");
			return;
		}
		if (!status.Value)
		{
			// Buffs are cleared only on this path, and switching back to the hit layer does not
			// restore them.
			avatar.SetHitBoxLayer(LayersMgr.NotDetected, go.tag);
			avatar.role.battleObj.ClearAllBuffs();
		}
		else
		{
			avatar.SetHitBoxLayer(LayersMgr.HitLayer, go.tag);
		}
		Finish();
	}
}

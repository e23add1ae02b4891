/*
 * While the state runs, the handler stays attached to the owner's Avatar from OnEnter to OnExit.
 * Each matching event calls AddBuff with the same id, so repeated events add it repeatedly.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;
using HutongGames.PlayMaker;
using DG.Tweening;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

/// <summary>
/// Adds buff id to the owner's BattleObject on every "buff" animation event. The owner needs both
/// an Avatar and a BattleObject.
/// </summary>
[ActionCategory("MyAction/Avatar")]
public class AvatarBuffEvent : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;

    public int id;

    BattleObject battleObject;
    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        // The BattleObject is fetched before UpdateCache so that a missing Avatar and a missing
        // BattleObject share one failure branch, which finishes the action and logs.
        this.battleObject = go.GetComponent<BattleObject>();
        if (!UpdateCache(go) || this.battleObject == null)
        {
            Finish();
            Debug.LogError ("AvatarEndureEvent 参数错误");
            return;
        }
        // The subscription is paired with the removal in OnExit. Without that removal, events
        // after the state ends would keep adding buffs.
        this.avatar.onEvent += OnEvent;
    }
    public override void OnExit()
    {
        base.OnExit();
        this.avatar.onEvent -= OnEvent;
    }

    private void OnEvent(Avatar.Event evt)
    {
        if (evt.name == "buff")
        { 
            this.battleObject.AddBuff(this.id);
        }
    }
}

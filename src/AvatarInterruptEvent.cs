/*
 * While the state is active, an "interrupt" event from the owner's Avatar sends skillEvent to this
 * FSM if skillId holds a non-zero value. The handler is attached in OnEnter and removed in OnExit.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;
using HutongGames.PlayMaker;
using DG.Tweening;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

/// <summary>
/// Fires skillEvent on an "interrupt" animation event, but only while skillId is non-zero.
/// </summary>
[ActionCategory("MyAction/Avatar")]
public class AvatarInterruptEvent : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;

    public FsmInt skillId;

    public FsmEvent skillEvent;

    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go) )
        {
            Finish();
            Debug.LogError("AvatarBreakEvent 参数错误");
            return;
        }
        this.avatar.onEvent += OnEvent;
    }

    public override void OnExit()
    {
        base.OnExit();
        this.avatar.onEvent -= OnEvent;
    }

    private void OnEvent(Avatar.Event evt)
    {
        if (evt.name == "interrupt")
        {
            // skillId is read when the event arrives, not at entry, so a value set after the state
            // starts still counts. With 0, the event is dropped.
            if (skillId.Value != 0)
            {
                Fsm.Event(skillEvent);
            }
        }
    }
}

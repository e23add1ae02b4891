/*
 * On each "face_detect" event from the role's avatar, turns the skeleton to follow the horizontal
 * input axis: flipped for a positive axis, unflipped for a negative one. It leaves the facing
 * alone when the axis is zero or the role's IsTurn is false. The subscription lasts from OnEnter
 * to OnExit.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;
using HutongGames.PlayMaker;
using DG.Tweening;
using UnityStandardAssets.CrossPlatformInput;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Avatar")]
public class AvatarFaceDetectEvent : ComponentAction<Role>
{
    [RequiredField]
    [CheckForComponent(typeof(Role))]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;

    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go))
        {
            Finish();
            Debug.LogError("AvatarFaceDetectEvent 参数错误");
            return;
        }
        this.role.avatar.onEvent += OnEvent;
    }

    public override void OnExit()
    {
        base.OnExit();
        this.role.avatar.onEvent -= OnEvent;
    }


    private void OnEvent(Avatar.Event evt)
    {
        if (evt.name == "face_detect")
        {
            float h = CrossPlatformInputManager.GetAxis("Horizontal");
            // A zero axis means no horizontal input, so the current facing is kept.
            if (h != 0)
            {
                if (this.role == null || (this.role != null && this.role.IsTurn))
                {
                    this.role.avatar.skel.skeleton.FlipX = (h >= 0 );
                }
                   
            }
        }
    }

}

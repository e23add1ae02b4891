/*
 * Initializes the owner's Avatar and sets its starting face direction. It copies the avatar's
 * attack and body boxes into the FSM's "attackBox" and "hitBox" variables when both sides exist,
 * then finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction/Avatar")]
public class AvatarInit : FsmStateAction
{
    public FaceDirection face;
    public override void OnEnter()
    {
        base.OnEnter();

        Avatar avatar = this.Owner.GetComponent<Avatar>();
        avatar.Initialize();
        avatar.faceDirection = face;

        if (avatar.attackBox != null &&  !Fsm.GetFsmGameObject("attackBox").IsNone)
        {
            Fsm.GetFsmGameObject("attackBox").Value = avatar.attackBox.gameObject;
        }
        if (avatar.bodyBox != null && !Fsm.GetFsmGameObject("hitBox").IsNone)
        {
            Fsm.GetFsmGameObject("hitBox").Value = avatar.bodyBox.gameObject;
        }
        Finish();
    }

}

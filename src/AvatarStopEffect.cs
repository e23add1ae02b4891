/*
 * Stops every effect on the target avatar and finishes at once. If no Avatar component is found,
 * it only logs an error and finishes.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Spine;
using Spine.Unity;
using UnityEngine;

[ActionCategory("MyAction/Avatar")]
public class AvatarStopEffect : ComponentAction<Avatar>
{
    [RequiredField]
    public FsmOwnerDefault gameObject;

    public override void OnEnter()
    {
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go))
        {
            Finish();
            Debug.LogError("AvatarSetSkin 参数错误");
            return;
        }
        avatar.StopAllEffect();
        Finish();
    }
}

/*
 * Assigns the skin string to the target's Avatar and finishes in the same frame. A target without
 * an Avatar logs an error and finishes instead.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;
using HutongGames.PlayMaker;

[ActionCategory("MyAction/Avatar")]
public class AvatarSetSkin : ComponentAction<Avatar>
{
    [RequiredField]
    public FsmOwnerDefault gameObject;

    public FsmString skin;

    public override void OnEnter()
    {
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go))
        {
            Finish();
            Debug.LogError("AvatarSetSkin 参数错误");
            return;
        }
        avatar.skin = skin.Value;
        Finish();
    }
}

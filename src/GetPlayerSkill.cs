/*
 * Sets the perk manager's useSkill attack and skill flags from isAttack and isSkill while this
 * state is active, and clears both on exit. OnEnter requires the owner to pass UpdateCache for a
 * Player before PerkManager is looked up. Checking then copies the flags on entry and again each
 * frame when isUpdate is true.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityStandardAssets.CrossPlatformInput;

[ActionCategory("MyAction/Input")]
public class GetPlayerSkill : ComponentAction<Player>
{
    [RequiredField]
    [CheckForComponent(typeof(Player))]
    public FsmOwnerDefault gameObject;
    /// <summary>
    /// 攻击
    /// </summary>
    public bool isAttack = true;
    /// <summary>
    /// 技能
    /// </summary>
    public bool isSkill = true;
    /// <summary>
    /// 是否开启优化
    /// </summary>
    public FsmBool isUpdate;

    private PerkManager permag;

    public override void OnEnter()
    {
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go))
        {
            Finish(); Debug.LogError("GetPlayerSkill 参数错误"); return;
        }
        permag = GameUtils.GetModule<PerkManager>();

        Checking();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (isUpdate.Value)
        {
            Checking();
        }
    }
    public override void OnExit()
    {
        base.OnExit();
        // Both flags are cleared whatever the inspector values are, so the permission lasts only
        // as long as the state.
        permag.useSkill.IsAttack = false;
        permag.useSkill.IsSkill = false;
    }

    private void Checking()
    {
       
        permag.useSkill.IsAttack = isAttack;
        permag.useSkill.IsSkill = isSkill;
    }
}

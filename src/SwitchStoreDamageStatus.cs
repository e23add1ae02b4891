/*
 * Sets the target BattleObject's storingDamage flag to status and finishes. Without a BattleObject
 * it logs an error and finishes, leaving the flag unchanged.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("MyAction/BattleObject")]
public class SwitchStoreDamageStatus : ComponentAction<BattleObject>
{
    [RequiredField]
    public FsmOwnerDefault gameObject;
    public bool status;

    public override void OnEnter()
    {
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go))
        {
            Finish();
            Debug.LogError("SwitchBlockStatus 参数错误");
            return;
        }
        battleObject.storingDamage = status;
        Finish();
    }
}

/*
 * Reads one attribute, chosen by propertyTypes, from the target's role and stores it converted by
 * MathTool.toInt in saveValue and unconverted in saveFloatValue, then finishes at once. Awake
 * resolves the role through the BattleObject component. OnEnter falls back to a Role component on
 * the target if that failed, and writes -1 when the role has no battle object.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System;

[ActionCategory("MyAction")]
public class UpdateBattleObject : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault gameObject;
    public FsmInt saveValue;
    public FsmFloat saveFloatValue;

    private BattleObject battleObject;
    private Role role;

    public AttrType propertyTypes = AttrType.Hp;

    private static string[] naems = System.Enum.GetNames(typeof(AttrType));

    public override void Awake()
    {
        // saveValue starts at -1, the same value written when the role has no battle object.
        saveValue.Value = -1;
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (go != null)
        {
            battleObject = go.GetComponent<BattleObject>();
            
        }
        if (go == null || battleObject == null || battleObject.role == null)
        {
            Finish();
            return;
        }
        role = battleObject.role;
    }
    public override void OnEnter()
    {
        if (role == null)
        {
            // Looks for Role directly when Awake found no role through a BattleObject.
            role = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Role>();
        }
        if (role.battleObj == null)
        {
            saveValue.Value = -1;
            Finish();
            return;
        }
        saveValue.Value = MathTool.toInt(role.CurAttr(propertyTypes));
        saveFloatValue.Value = role.CurAttr(propertyTypes);
        Finish();
    }
}

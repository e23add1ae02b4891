/*
 * Calls the owner's Avatar.SetHitBoxLayer with LayersMgr.NotDetected and TagMgr.Monsters, clears
 * all buffs on its BattleObject, and finishes in the same frame.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Spine.Unity;
using UnityEngine;

[ActionCategory("MyAction")]
public class DisableHitBoxLayer : FsmStateAction
{
    public override void OnEnter()
    {
        if (Owner != null)
        {
            Owner.GetComponent<Avatar>().SetHitBoxLayer(LayersMgr.NotDetected, TagMgr.Monsters);
            Owner.GetComponent<BattleObject>().ClearAllBuffs();
        }

        Finish();
    }
}

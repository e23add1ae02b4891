/*
 * Gives a dropped object a random chance, set by the effects manager's auto-in-bag value, to get
 * an ItemSuck component initialised with the hero's suck point, speed, delay and a callback that
 * destroys the object into the prefab pool. The action finishes in the same frame either way.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using DG.Tweening;
/// <summary>
/// 掉落物 自动吸走
/// </summary>
public class AutoSuck : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault gameObject;
    public FsmFloat speed;
    public FsmFloat delay;

    public override void OnEnter()
    {
        if(GameUtils.InRand(EffectsMgr.ins.ItemAutoInBagEff))
        {
            var go = this.Fsm.GetOwnerDefaultTarget(gameObject);

            var suck = UnGfx.GetSafeComponent<ItemSuck>(go);
            suck.Init(GameUtils.Hero.suckPoint, () => 
            {
                ObjLoadManager.DestroyObj(go, PoolType.Prefab);
            }, speed.Value, delay.Value);
        }
        Finish();
    }
}

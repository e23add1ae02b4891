/*
 * Manages a shield on a BattleObject's attribute strategy in one of three modes. Add and Over call
 * AddShield or ShieldOver once and finish. Broken keeps running and checks the current Shield
 * value on every update, sending BrokenEvent and finishing once it is zero or below.
 */
using UnityEngine;
using UniRx;
using System;
using System.Runtime.CompilerServices;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction/BattleObject")]
    public class Shield : FsmStateAction
    {
        public enum Type
        {
            Add,Broken,Over,
        }
        [ObjectType(typeof(BattleObject))]
        public FsmObject battleObj;

        public Type type;
        public FsmFloat baseShield;
        public FsmInt AttrId;
        public FsmFloat N;

        public FsmEvent BrokenEvent;

        AttrStrategy strategy;

        public override void OnEnter()
        {
            // The strategy is fetched on every entry, so battleObj must hold a BattleObject in all
            // three modes.
            strategy = (battleObj.Value as BattleObject).m_AttrStrategy;
            switch (type)
            {
                case Type.Add:
                    strategy.AddShield(baseShield.Value, AttrId.Value, N.Value);
                    Finish();
                    break;
                case Type.Broken:
                    // Broken does no work on entry; OnUpdate does the waiting.
                    break;
                case Type.Over:
                    strategy.ShieldOver(AttrId.Value, N.Value);
                    Finish();
                    break;
                default:
                    break;
            }
        }
        public override void OnUpdate()
        {
            base.OnUpdate();
            if(type == Type.Broken)
            {
                if (strategy.GetCurAttr().Shield <= 0)
                {
                    if (BrokenEvent != null)
                        this.Fsm.Event(BrokenEvent);
                    Finish();
                }
            }
        }
    }
}

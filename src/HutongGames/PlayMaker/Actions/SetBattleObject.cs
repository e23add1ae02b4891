/*
 * Looks up the BattleObject component on the target and stores it in data so other actions can use
 * it, then finishes immediately. If no component is found, it logs an error and finishes without
 * writing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction/BattleObject")]
    public class SetBattleObject : ComponentAction<BattleObject>
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        [RequiredField]
        [ObjectType(typeof(BattleObject))]
        public FsmObject data;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (!UpdateCache(go))
            {
                Finish();
                Debug.LogError("battleObject 参数错误");
                return;
            }
            // Reset sets data to null, and in that case the write is skipped.
            if (data != null)
            {
                data.Value = battleObject;
            }
            Finish();
        }

        public override void Reset()
        {
            data = null;
        }
    }
}

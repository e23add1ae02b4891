/*
 * Copies the GameObject of the BattleObject held in Get into Set and finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class GetBattleObject : FsmStateAction
    {
        [RequiredField]
        [ObjectType(typeof(BattleObject))]
        public FsmObject Get;
        public FsmGameObject Set;

        /// <summary>
        /// Clears both fields when the action is reset in the editor.
        /// </summary>
        public override void Reset()
        {
            Get = null;
            Set = null;
        }

        public override void OnEnter()
        {
            Set.Value = (Get.Value as BattleObject).gameObject;
            Finish();
        }
    }
}

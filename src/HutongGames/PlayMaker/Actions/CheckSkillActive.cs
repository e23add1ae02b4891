/*
 * Sets active to true on every enter, so it always sends isTrue; skillID appears only in the log
 * line. Any exception is caught and logged, in which case no event is sent, and Finish is never
 * called, so the action stays active until an event leaves the state.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Logic)]
    public class CheckSkillActive : FsmStateAction
    {
        private bool active;
        [RequiredField]
        public FsmInt skillID;
        [Tooltip("Event to send if the Skill is actived.")]
        public FsmEvent isTrue;
        [Tooltip("Event to send if the Skill is not actived.")]
        public FsmEvent isFalse;

        public override void Reset()
        {
            skillID = null;
            isTrue = null;
            isFalse = null;
        }

        public override void OnEnter()
        {
            try
            {
                active = true;
                debug.log("Skill" + skillID.Value + "isActive=" + active);
                this.Fsm.Event((!this.active) ? isFalse : isTrue);
            }
            catch (Exception)
            {
                debug.log("SkillInfo Error Not Find Skill");
            }
        }
    }
}

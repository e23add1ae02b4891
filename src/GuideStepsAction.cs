/*
 * Links a guide step from the guide manager to this FSM, or ends one. Ccreation fetches the Steps
 * for GuideId and hooks its condition and execution completion callbacks to ConditionOver and
 * ExecuteOver, which send the matching FSM events. Close calls BreakOvers for GuideId. The action
 * never calls Finish.
 */
using GuideSpace;
using HutongGames.PlayMaker;
using UniRx;
using UnityEngine;

[ActionCategory("MyAction/Guide/")]
public class GuideStepsAction : FsmStateAction
{

    public GuideStepsType m_StepsType;

    public FsmInt GuideId;

    public FsmEvent ConditionOverEven;
    public FsmEvent ExecuteOverEven;

    

    public enum GuideStepsType { Ccreation, Close }

    public override void OnEnter()
    {
        base.OnEnter();

        GuideManager manag = GameUtils.GetModule<GuideManager>();

        if (m_StepsType == GuideStepsType.Ccreation)
        {
            Steps steps = manag.FSMSteps(GuideId.Value);
            // Assigning replaces any callback set earlier on the same Steps object.
            steps.ConditionOverEven = ConditionOver;
            steps.ExecuteOverEven = ExecuteOver;
        }
        else if (m_StepsType == GuideStepsType.Close)
        {
            manag.BreakOvers(GuideId.Value);
        }

    }

    public void ConditionOver()
    {
        if (ConditionOverEven != null)
        {
            Fsm.Event(ConditionOverEven);
        }
    }

    public void ExecuteOver()
    {
        if (ExecuteOverEven != null)
        {

            Fsm.Event(ExecuteOverEven);
        }
    }




}

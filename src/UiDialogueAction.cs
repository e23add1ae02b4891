/*
 * Shows or ends a guide dialogue. Dialogue mode looks up the scenario line for ScenarioID and
 * passes it to the guide UI with Skip and Over callbacks. Close ends the dialogue and completes
 * immediately. Over defers m_overEnum by one frame through UniRx NextFrame. The action never calls
 * Finish.
 */
using System;
using GuideSpace;
using HutongGames.PlayMaker;
using UniRx;
using UnityEngine;

[ActionCategory("MyAction/Guide/")]
public class UiDialogueAction : FsmStateAction
{
    public enum DialogueType { Dialogue, Close }
    public DialogueType m_DialogueType;

    public FsmInt ScenarioID;

    public FsmEvent m_overEnum;

    private GuideUI uI;
    private Timer.TimerProc proc;
    public override void OnEnter()
    {
        base.OnEnter();

        uI = GameUtils.GetModule<GuideManager>().m_ui;

        if(m_DialogueType== DialogueType.Dialogue)
        {
            var line = CSV.scenario.getline(ScenarioID.Value);
            uI.Dialogue(line, Skip, Over);
        }
        else if (m_DialogueType == DialogueType.Close)
        {
            uI.OversDialogue();

            Over();
        }
    }


    /// <summary>
    /// Skip ends the dialogue itself before completing, while the UI's finish callback goes
    /// straight to Over.
    /// </summary>
    private void Skip()
    {
        uI.OversDialogue();
   
        Over();

    }

    private void Over()
    {
          
        Observable.NextFrame().Subscribe(_ =>
        {
            if (m_overEnum != null)
            {
                Fsm.Event(m_overEnum);
            }
        });
         
    }
        
}

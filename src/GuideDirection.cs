/*
 * Shows or closes the guide UI's direction pointer. GuideDirection mode asks the UI to point at
 * ObjName with offset Off and distance Dis, and sends m_overEnum once the UI calls back. Close
 * hides the pointer and completes immediately.
 */
using System;
using GuideSpace;
using HutongGames.PlayMaker;
using UniRx;
using UnityEngine;

[ActionCategory("MyAction/Guide/")]
public class GuideDirection : FsmStateAction
{
    public enum GuideDirectionType { GuideDirection, Close }
    public GuideDirectionType m_DialogueType;

    public FsmString ObjName;
    public FsmVector3 Off;

    public FsmFloat Dis=1.4f;

    public FsmEvent m_overEnum;

    private GuideUI uI;

    public override void OnEnter()
    {
        base.OnEnter();

        uI = GameUtils.GetModule<GuideManager>().m_ui;

        if (m_DialogueType == GuideDirectionType.GuideDirection)
        {

            uI.Direction(ObjName.Value, Off.Value, Dis.Value, Over);
        }
        else if (m_DialogueType == GuideDirectionType.Close)
        {
            uI.CloseDirection();

            Over();
        }

        Finish();
    }


    /// <summary>
    /// Defers the event by one frame through UniRx NextFrame, so it is sent after the current
    /// frame's work rather than from inside OnEnter or the UI callback.
    /// </summary>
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

/*
 * While active, listens to the global "UiUp" and "UiClose" events and maps a UI name to FSM
 * events. Each MonitorUI entry names a UI and gives one event to send when it opens and another
 * when it closes. Both handlers are registered in OnEnter and removed in OnExit.
 */
using System;
using GuideSpace;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction/Guide/")]
public class MonitorUIUpAction : FsmStateAction
{

    public class MonitorUIInfoAction : FsmStateAction
    {
        public FsmString UiName;

        public FsmEvent UpEvent;

        public FsmEvent CloseEvent;

        public override void Reset()
        {
            base.Reset();
            UiName = null;
            UpEvent = null;
            CloseEvent = null;
        }
    }


    public MonitorUIInfoAction[] MonitorUI;

    public override void Reset()
    {

        base.Reset();

        MonitorUI = null;
    }

    public override void OnExit()
    {
        base.OnExit();

        vp_GlobalEvent<UIBase, string, int>.Unregister("UiUp", UiUp);

        vp_GlobalEvent<UIBase, string>.Unregister("UiClose", UiClose);

    }


    public override void OnEnter()
    {
        base.OnEnter();

        vp_GlobalEvent<UIBase, string, int>.Register("UiUp", UiUp);

        vp_GlobalEvent<UIBase, string>.Register("UiClose", UiClose);
    }


    public void UiUp(UIBase ui, string name, int subPanel)
    {

        // Entries are scanned in order, and the loop stops at the first entry whose name matches
        // and has an UpEvent. With entries [A without event, A with event], the second one fires.
        for (int i = 0; i < MonitorUI.Length; i++)
        {
            if (MonitorUI[i].UiName != null)
            {
                // Only the name decides the match, using a case-sensitive Equals; ui and subPanel
                // are not read.
                if (name.Equals(MonitorUI[i].UiName.Value))
                {
                    if (MonitorUI[i].UpEvent != null)
                    {
                        Fsm.Event(MonitorUI[i].UpEvent);
                        break;
                    }
                }
            }
        }


    }

    public void UiClose(UIBase ui, string name)
    {


        // Same first-match rule as UiUp, but checking CloseEvent.
        for (int i = 0; i < MonitorUI.Length; i++)
        {
            if (MonitorUI[i].UiName != null)
            {
                if (name.Equals(MonitorUI[i].UiName.Value))
                {
                    if (MonitorUI[i].CloseEvent != null)
                    {
                        Fsm.Event(MonitorUI[i].CloseEvent);
                        break;
                    }
                }
            }
        }


    }



}

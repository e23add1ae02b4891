/*
 * While active, listens to the global "MonitorSellerBuy" event, which carries a bool. It sends
 * YesEvent for true or NoEvent for false, skipping a null event. Registration is tied to OnEnter
 * and OnExit, so events outside the state are not received.
 */
using GuideSpace;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction/Guide/")]
public class MonitorSellerBuy : FsmStateAction
{

    public FsmEvent YesEvent;
    public FsmEvent NoEvent;

    public override void Reset()
    {

        base.Reset();
        YesEvent = null;
        NoEvent = null;
    }

    public override void OnExit()
    {
        base.OnExit();

        vp_GlobalEvent<bool>.Unregister("MonitorSellerBuy", Interaction);

    }


    public override void OnEnter()
    {
        base.OnEnter();

        vp_GlobalEvent<bool>.Register("MonitorSellerBuy", Interaction);

    }



    public void Interaction(bool type)
    {
        if (type)
        {
            if (YesEvent != null)
            {

                Fsm.Event(YesEvent);
            }
        }
        else
        {
            if (NoEvent != null)
            {

                Fsm.Event(NoEvent);
            }
        }
    }


}

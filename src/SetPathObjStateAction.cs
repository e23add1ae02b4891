/*
 * Sends finishedEvent after tiem seconds, or at once when tiem is zero. TagObjArr entries pair a
 * path with a show flag. enterToken is incremented on each timed entry and on every exit, so a
 * pending timer can tell whether its state visit is still current.
 */
using GuideSpace;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction/Guide/")]
public class SetPathObjStateAction : FsmStateAction
{

    public class PathObjItem : FsmStateAction
    {
        public FsmString path;

        public FsmBool isShow = false;
    }

    public PathObjItem[] TagObjArr;

    public FsmFloat tiem;
    public FsmEvent finishedEvent;

    /// <summary>
    /// Counter compared by the timer callback against the value captured at entry.
    /// </summary>
    private int enterToken;

    public override void Reset()
    {

        base.Reset();

        finishedEvent = null;
        TagObjArr = null;
    }

    public override void OnExit()
    {
        enterToken++;
    }

    public override void OnEnter()
    {

        if (tiem.Value == 0)
        {
            if (finishedEvent != null)
                Fsm.Event(finishedEvent);
        }
        else
        {
            // The repeat count of 1 makes the timer fire once; after the state exits it still
            // fires but sends nothing.
            int token = ++enterToken;
            Timer.Instance.Add(tiem.Value, 1, () =>
            {
                // For example, entering sets token to 1, and exiting bumps enterToken to 2, so the
                // later callback sees 1 != 2 and returns.
                if (token != enterToken)
                    return;
                if (finishedEvent != null)
                    Fsm.Event(finishedEvent);
            });

        }  
    }

}

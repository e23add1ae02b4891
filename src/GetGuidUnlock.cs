/*
 * On entry, loads the guide save, reads the unlock flag for UnlockType and sends isTrue or
 * isFalse. It finishes at once unless everyFrame is set, but the check itself runs only in
 * OnEnter.
 */
using GuideSpace;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction/Guide/")]
public class GetGuidUnlock : FsmStateAction
{
    public GuideSave.Unlock UnlockType;

    public FsmEvent isTrue;
    public FsmEvent isFalse;

    public bool everyFrame = false;

    public override void Reset()
    {
        isTrue = null;
        isFalse = null;
        everyFrame = false;
    }

    public override void OnEnter()
    {
        var bl = GuideSave.Loads().GetUnlock(UnlockType);

        Fsm.Event(bl ? isTrue : isFalse);

        if (!everyFrame)
        {
            Finish();
        }

    }

}

/*
 * Counts destructions of the objects in ObjArr and sends finishedEvent once the count reaches
 * DestroyNum. On entry, each object's transform gets an OnDestroyAsObservable subscription held in
 * its own CompositeDisposable. OnExit disposes and empties that list, so no callbacks arrive after
 * the state ends.
 */
using System;
using System.Collections.Generic;
using GuideSpace;
using HutongGames.PlayMaker;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

[ActionCategory("MyAction/Guide/")]
public class ObjBeDestroyAction : FsmStateAction
{
    public FsmGameObject[] ObjArr;

    public FsmEvent finishedEvent;

    public FsmInt DestroyNum=0;
    private int curDestroyNum=0;


    private List<CompositeDisposable> listCom = new List<CompositeDisposable>();

    public override void Reset()
    {

        base.Reset();

        finishedEvent = null;
        ObjArr = null;
    }

    public override void OnExit()
    {
        base.OnExit();

        while (listCom.Count > 0)
        {
            listCom[0].Dispose();
            listCom.RemoveAt(0);
        }



    }

 

    public override void OnEnter()
    {

        for (int i = 0; i < ObjArr.Length; i++)
        {
            CompositeDisposable com = new CompositeDisposable();
            listCom.Add(com);

            // Each entry must hold a live object, because its transform is read directly.
            ObjArr[i].Value.transform
                .OnDestroyAsObservable()
                .Subscribe(_ =>
                {

                    curDestroyNum++;

                    // The comparison is >=, so every destruction at or past the threshold sends
                    // the event. With DestroyNum 2 and three objects, the second and third
                    // destructions both send it.
                    if (curDestroyNum >=DestroyNum.Value)
                    {
                        if (finishedEvent != null)
                        {
                            //触发完成动作  
                            Fsm.Event(finishedEvent);
                        }
                    }
                    
                })
                .AddTo(com);
        }
    }

}

/*
 * While the state is active, listens to the global "DoDrop" event, which carries a dropped object
 * and its item id. When the id matches any entry in ItemId, the object is stored in ItemObj and
 * finishedEvent is sent. The handler is registered in OnEnter and removed in OnExit.
 */
using GuideSpace;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction/Guide/")]
public class MonitorDoDropItemAction : FsmStateAction
{
    public FsmInt[] ItemId;

    public FsmGameObject ItemObj;

    public FsmEvent finishedEvent;

    public override void Reset()
    {

        base.Reset();

        finishedEvent = null;
    }

    public override void OnExit()
    {
        base.OnExit();

        vp_GlobalEvent<GameObject, int>.Unregister("DoDrop", this.DoDropItem);

    }


    public override void OnEnter()
    {
        base.OnEnter();

        vp_GlobalEvent<GameObject, int>.Register("DoDrop", this.DoDropItem);

    }


    public void DoDropItem(GameObject go, int itemid)
    {

        // Only the first matching entry is handled, so duplicate ids in ItemId change nothing.
        for (int i = 0; i < ItemId.Length; i++)
        {
            if (ItemId[i].Value == itemid)
            {
                ItemObj.Value = go;

                //触发完成动作  
                if (finishedEvent != null)
                {
                    Fsm.Event(finishedEvent);

                }
                break;
            }
        }
    }





}

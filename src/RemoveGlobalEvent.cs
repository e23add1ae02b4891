/*
 * Removes named global transitions from the FSM and can also clear the owner's battle buffs before
 * finishing.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction")]
public class RemoveGlobalEvent : FsmStateAction
{
    public FsmString[] GlobalName;
    
    public bool isRemoveBuff;
    
    public override void OnEnter()
    {
        // Works on a list copy and writes the array back. Each name removes only the first
        // matching transition, so names "A","A" remove two "A" transitions, and a name with no
        // match changes nothing.
        List<FsmTransition> temp = Fsm.GlobalTransitions.ToList();
     
		for (int i = 0; i < GlobalName.Length;i++ )
		{
			for (int j = 0; j < temp.Count; j++)
			{
				if (temp[j].EventName == GlobalName[i].Value)
				{
					temp.RemoveAt(j);
					break;
				}
			}
		}
        Fsm.GlobalTransitions = temp.ToArray();
		//添加删除buff的配置
		if( isRemoveBuff )
		{
			BattleBuff battlebuf = Owner.gameObject.GetComponent<BattleBuff>();
			if( battlebuf != null )
			{
				battlebuf.ClearAllBuffs();
			}
		}
		Finish();
    }
}

/*
 * On entry, stores the enemy manager's friend count or monster count into storeValue, chosen by
 * isFriend, then finishes. If storeValue is null, nothing is written.
 */
using HutongGames.PlayMaker;
using UnityEngine;


public class GetMonsterNum : FsmStateAction
{

    public FsmInt storeValue;
    public FsmBool isFriend = false ;

    public override void OnEnter()
    {

        if ( storeValue!=null)
        {
            if (isFriend.Value)
            {
                storeValue.Value = Singleton<EnemyMgr>.Instance.GetFriendNum();
            }
            else
            {
                storeValue.Value = Singleton<EnemyMgr>.Instance.GetMonsterNum();
            }
        }

        Finish();
    }
  

    public override void Reset()
    {
        base.Reset();
        storeValue = null;
    }
}

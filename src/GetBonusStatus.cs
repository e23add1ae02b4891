/*
 * Reads the bonus room status from SaveManager under the BonusRoom key into the status enum
 * variable, logs it, and finishes at once.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

public class GetBonusStatus : FsmStateAction
{
    [ObjectType(typeof(BonusStatus))]
    public FsmEnum status;

    public override void OnEnter()
    {
        status.Value = Singleton<SaveManager>.Instance.GetBonusRoomStatus<BonusStatus>(SaveManager.MapSaveKey.BonusRoom);
        debug.log("奖励房间当前状态: " + status.Value);
        Finish();
    }
}

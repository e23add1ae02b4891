/*
 * Saves the chosen BonusStatus under the BonusRoom key through the SaveManager singleton, then
 * finishes.
 */
using HutongGames.PlayMaker;

public class SaveBonusStatus : FsmStateAction
{
    [ObjectType(typeof(BonusStatus))]
    public FsmEnum status;


    public override void OnEnter()
    {
        Singleton<SaveManager>.Instance.SaveBonusRoomStatus(SaveManager.MapSaveKey.BonusRoom,(BonusStatus)status.Value);
        Finish();
    }
}

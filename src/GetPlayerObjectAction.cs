/*
 * Stores the hero's GameObject from GameUtils.Hero into SavePlayer and finishes at once.
 */
using HutongGames.PlayMaker;

[ActionCategory("MyAction/Role")]
public class GetPlayerObjectAction : FsmStateAction
{
    public FsmGameObject SavePlayer;

    public override void OnEnter()
    {
       SavePlayer.Value = GameUtils.Hero.gameObject;

        Finish();
    }
}

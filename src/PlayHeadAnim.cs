/*
 * Passes the selected HeadAnim to GameUtils.BattleUi.PlayHeadAnim and finishes at once, without
 * waiting for the animation.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 播放播放Fever条预设动画
/// </summary>
[HutongGames.PlayMaker.ActionCategory("MyAction")]
public class PlayHeadAnim : HutongGames.PlayMaker.FsmStateAction
{
    [HutongGames.PlayMaker.RequiredField]
	public HeadAnim anim;

	public PlayHeadAnim()
	{
	}

    public override void OnEnter()
    {
		GameUtils.BattleUi.PlayHeadAnim(anim);
		Finish();
	}

}

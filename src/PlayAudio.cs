/*
 * When the state is entered, plays audioName through GameUtils.PlayMusic with false if isBGM is
 * set, and otherwise through GameUtils.PlayAudio. The action never calls Finish.
 */
using UnityEngine;

/// <summary>
/// 播放音频
/// </summary>
[HutongGames.PlayMaker.ActionCategory("MyAction")]
public class PlayAudio : HutongGames.PlayMaker.FsmStateAction {
	[HutongGames.PlayMaker.RequiredField]
	public HutongGames.PlayMaker.FsmString  audioName;
	public bool  isBGM;
	public float  volume = 1;
	public PlayAudio() {
	}

	public override void OnEnter()
	{
		base.OnEnter();
		if(isBGM)
		{
			GameUtils.PlayMusic(audioName.Value,false);
		}
		else
		{
			GameUtils.PlayAudio(audioName.Value);
		}
	}
}

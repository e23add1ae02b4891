/*
 * Plays an item-use animation on the player when the global OnUseItem event arrives while this
 * state is active, then restores the earlier animation and reports through the caller's callback.
 * OnEnter registers the handler and OnExit unregisters it; OnComplete reports success, while
 * leaving the state before the animation ends restores the avatar and reports failure.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Input")]
public class GetUseItem : ComponentAction<Player>
{
	[RequiredField]
	[CheckForComponent(typeof(Player))]
	public FsmOwnerDefault gameObject;

	/// <summary>
	/// The index of the animation layer to Get.
	/// </summary>
	public FsmInt layer = 0;

	/// <summary>
	/// The name of the animation to play.
	/// </summary>
    public  FsmString animName;

	/// <summary>
	/// The speed to play the animation at. 1 is normal speed, 2 is double speed, 0.5 is half speed, etc.
	/// </summary>
	[Tooltip("播放速度缩放")]
	public FsmFloat timeScale = 1;

	[Tooltip("若当前以及播放该动画,是否忽略.")]
	public FsmBool ignoreSame = false;

	bool isUsing = false;
	System.Action<bool> usingCb;
    Spine.TrackEntry _entry;
    int _useIndex = 0;
	/// <summary>
	/// Set to 1 once the callback has been told of success, so OnExit does not also report failure.
	/// </summary>
	int isCb = 0;

	public override void OnEnter()
	{
		GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
		if (!UpdateCache(go))
		{
			Finish();
			Debug.LogError("GetPlayerSkill 参数错误");
			return;
		}
        vp_GlobalEvent<int, System.Action<bool>>.Register("OnUseItem",OnUseItem);

    }

	public override void OnExit()
    {
        if (isUsing)
        {
            player.avatar.Play(0, _entry.Animation.Name, _entry.Loop, true, 0f);
            player.avatar.skel.state.TimeScale = 1;
        }
        isUsing = false;
		if (isCb == 0 && usingCb != null)
		{
			usingCb(false);
			usingCb = null;
		}
		player.avatar.onComplete -= OnComplete;
        vp_GlobalEvent<int,System.Action<bool>>.Unregister("OnUseItem", OnUseItem);
    }

	void OnUseItem(int index, System.Action<bool> cb)
    {
		// A second request during playback makes the player speak a line and is dropped; its
		// callback is never invoked.
		if (isUsing)
		{
			player.Talk("正在喝着呢! 慢一点!!", 1, Vector2.zero);
			return;
		}
		isUsing = true;
        _useIndex = index;
        // The current track 0 entry is saved so its animation and loop flag can be replayed
        // afterwards at time scale 1.
        _entry = player.avatar.skel.AnimationState.GetCurrent(0);
        usingCb = cb;
		isCb = 0;
        player.avatar.Play(this.layer.Value, this.animName.Value, false, true, 0);
        player.avatar.skel.state.TimeScale = this.timeScale.Value;
        player.avatar.onComplete += OnComplete;
    }

    void OnComplete()
    {
        // 使用成功
        isUsing = false;
        player.avatar.onComplete -= OnComplete;
        player.avatar.Play(0, _entry.Animation.Name, _entry.Loop, true, 0f);
        player.avatar.skel.state.TimeScale = 1;
		if (usingCb != null)
		{
			isCb = 1;
			usingCb(true);
			usingCb = null;
		}
    }
}

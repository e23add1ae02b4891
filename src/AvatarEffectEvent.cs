/*
 * Drives sound for an attack skill from the Avatar's animation events. OnEnter validates the
 * skill, resets the clip index and subscribes. OnEvent advances through skill.audios, and OnExit
 * unsubscribes. The index lives in the action, so every entry into the state restarts at the first
 * clip.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;
using HutongGames.PlayMaker;
using DG.Tweening;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

/// <summary>
/// Plays the skill's audio clips in order, one per "audio" event.
/// </summary>
[ActionCategory("MyAction/Avatar")]
public class AvatarEffectEvent : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault gameObject;

    [RequiredField]
    public AttackSkill skill;

    int audioIdx;
    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go) || this.skill == null)
        {
            Finish();
            Debug.LogError("AvatarAttackEvent 参数错误");
            return;
        }
        // Starting at -1 lets the first "audio" event's increment land on clip 0.
        this.audioIdx = -1;
        this.avatar.onEvent += OnEvent;
        // The clip count is handed to CheckSkill together with the event name "audio", one
        // expected event per clip.
        GameUtils.CheckSkill(this.avatar, this.skill, "audio", this.skill.audios.Length);
    }

    public override void OnExit()
    {
        base.OnExit();
        this.avatar.onEvent -= OnEvent;
    }

    private void OnEvent(Avatar.Event evt)
    {
        if (evt.name == "audio")
        {
            //保证不会过界。
            this.audioIdx++;
            // Wraps to the first clip. With 2 clips, the third event plays clip 0 again.
            if (this.audioIdx >= this.skill.audios.Length)
            {
                this.audioIdx = 0;
            }
            GameUtils.PlayAudio(this.skill.audios[this.audioIdx].audioName);
        }

        if (evt.name == "flash")
        {
            return;
        }

        if (evt.name == "blur")
        {
            return;
        }
    }
}

/*
 * Plays a multi-stage combo for a Role's skill, with the role's stage record for that skill
 * choosing the animInfo entry. When a stage's animation completes, the combo advances if the FSM's
 * "isContinuousAttack" or "isHoldAttack" flag is set. Otherwise it plays that stage's break
 * animation from the skill and then sends breakEvent. OnEnter seeds the stage and stage count,
 * Play starts a stage and reopens the input window, and the two Complete handlers chain the
 * stages. OnExit stops the avatar, advances the stage and hands the stage's WaitingTime to the
 * role.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("MyAction/Avatar")]
public class PlaySkeletonMultistageAnimations : ComponentAction<Role>
{
    [RequiredField]
    public FsmOwnerDefault gameObject;
    public MultistageAnimationsInfo[] animInfo;
    [Tooltip("技能数据")]
    [RequiredField]
    public AttackSkill skill;
    [Tooltip("当前动画阶段ID")]
    int StarId = 0;
    public FsmEvent breakEvent;
    public ContinuousInput continuousInput;
    bool isdebuglog;
    public class MultistageAnimationsInfo : FsmStateAction
    {
        [RequiredField]
        public FsmString animName;
        public bool loop;
        [RequiredField]
        public FsmFloat timeScale;
        [RequiredField]
        public FsmFloat WaitingTime;
        [RequiredField]
        public FsmFloat ButtonInTime;
        [RequiredField]
        public FsmBool ignoreSame = false;
        [RequiredField]
        public FsmInt layer = 0;
        [RequiredField]
        public FsmBool atkSpeedUse = false;

        /// <summary>
        /// Builds the name, the ignore-same flag, a one-second WaitingTime and a timeScale of 1.
        /// layer and atkSpeedUse keep their field initializers.
        /// </summary>
        public MultistageAnimationsInfo()
        {
            animName = new FsmString();
            ignoreSame = new FsmBool();
            WaitingTime = new FsmFloat(1);
            timeScale = new FsmFloat(1);
        }
    }
    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go))
        {
            Finish();
            return;
        }
        // With animation disabled, this returns without Finish, leaving the state active with
        // nothing playing.
        if (role.IsAnimation == false)
            return;
        StarId = role.GetSkillStage(skill).Stage;

        // The stage count is stored on the stage record before the first Play, ahead of any
        // AddStage call.
        role.GetSkillStage(skill).m_stageMax = animInfo.Length;
        Play();
    }

    //绑定监听
    void OnplayComplete(Spine.TrackEntry trackEntry)
    {
        role.avatar.skel.state.Complete -= OnplayComplete;

        // Both flags are cleared on either branch, so one input is consumed by one stage and not
        // carried into the next.
        if (Fsm.GetFsmBool("isContinuousAttack").Value || Fsm.GetFsmBool("isHoldAttack").Value)
        {
            Fsm.GetFsmBool("isContinuousAttack").Value = false;
            Fsm.GetFsmBool("isHoldAttack").Value = false;
            // The stage is advanced first and then read back, so StarId follows whatever AddStage
            // does with the count set in OnEnter.
            role.GetSkillStage(skill).AddStage();
            StarId = role.GetSkillStage(skill).Stage;
            debug.log(isdebuglog, "进入连招", StarId);

            Play();
        }
        else
        {
            debug.log(isdebuglog, "等待连招");

            Fsm.GetFsmBool("isContinuousAttack").Value = false;
            Fsm.GetFsmBool("isHoldAttack").Value = false;

            // Only stages with an entry in skill.breaks get a break animation. Example: with two
            // breaks, StarId 2 skips straight to MultistageOver.
            if (StarId < skill.breaks.Length)
            {
                debug.log(isdebuglog, "进入收招动作");
                role.avatar.Play(skill.breaks[StarId].animationName, false, true);
                // Resets playback speed so the break animation does not inherit the stage's scaled
                // speed.
                role.avatar.skel.state.TimeScale = 1;

                role.avatar.skel.state.Complete += MultistageOver;
            }
            else
            {
                MultistageOver(null);
            }

        }
    }

    void MultistageOver(Spine.TrackEntry trackEntry)
    {
        debug.log(isdebuglog, "进入等待");
        // Runs either from Complete or directly with null; removing a handler that is not attached
        // does nothing.
        role.avatar.skel.state.Complete -= MultistageOver;
        //等待连招的阶段
        Fsm.Event(breakEvent);
    }

    public override void OnExit()
    {
        base.OnExit();

        debug.log(isdebuglog, "离开节点的时候段位增加");

        // Leaving the state also advances the stage. The WaitingTime passed below still comes from
        // StarId, which is the stage last played.
        role.avatar.Stop();
        role.GetSkillStage(skill).AddStage();
        //开启技能可中断CD
        role.SkillAinOver(skill.id, animInfo[StarId].WaitingTime.Value);

        // Both handlers are removed because the state can exit during a stage or during its break
        // animation.
        role.avatar.skel.state.Complete -= OnplayComplete;
        role.avatar.skel.state.Complete -= MultistageOver;

        isButtonIn = false;
    }


    void Play()
    {
        MultistageAnimationsInfo aniInfo = animInfo[StarId];
        var animName = aniInfo.animName.Value;
        debug.log(isdebuglog, "播放动画", StarId, animName);
        string anim = Singleton<PlayerEquipMgr>.Instance.GetWpnTypeAnim(role, animName);

        if (role.avatar.skel.AnimationName == anim
            && aniInfo.loop == true)//动画正在播放中的方式判断
        {
        }
        else
        {
            role.avatar.Play(aniInfo.layer.Value, anim,
                aniInfo.loop, aniInfo.ignoreSame.Value, 0);

            //播放速度缩放
            role.avatar.skel.state.TimeScale = aniInfo.timeScale.Value * (aniInfo.atkSpeedUse.Value ? role.CurAttr(AttrType.AtkSpd) : 1);
            // The input window closes at each new stage and reopens after ButtonInTime times the
            // stage timeScale. Example: 0.3 with timeScale 2 gives 0.6 seconds.
            isButtonIn = false;
            Timer.Instance.Add(aniInfo.ButtonInTime.Value * aniInfo.timeScale.Value, 1, () => { isButtonIn = true; });
        }
        // The handler is attached even when a looping animation was not restarted, so that
        // playback's next completion still drives the combo.
        role.avatar.skel.state.Complete += OnplayComplete;
    }
    bool isButtonIn = false;
    public override void OnUpdate()
    {
        base.OnUpdate();

        if (isButtonIn)
        {
            // Input is polled every frame, but only while the window is open.
            continuousInput.Checking();
        }
    }
}

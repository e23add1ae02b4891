/*
 * Role is the base MonoBehaviour for battle characters. Init wires up the shadow glow, bone
 * attachments, avatar, BattleObject and BattleBuff components, and PlayMaker FSMs, resets jump
 * state, and then starts death monitoring. Death monitoring watches HP through m_AttrStrategy,
 * arms a two-second timer and then calls the virtual Dead once. StartJump drives a per-frame
 * subscription that moves the skeleton's local y under velocity and gravity until it lands at its
 * takeoff height. The pause and resume methods save and restore animation speed, FSM state and
 * move speed. SkillStage keeps a combo stage counter for each skill id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;

public class Role : MonoBehaviour
{

    /// <summary>
    /// This backing field is the skeleton's height above the takeoff y. Jumping keeps it at 0 or
    /// above, and OnTheGround reads it.
    /// </summary>
    private float jumpHeight = 0;
    /// <summary>
    /// 当前跳跃高度
    /// </summary>
    public float CurJumpHeight
    {
        get { return jumpHeight; }
        set { jumpHeight = value; }
    }

    /// <summary>
    /// 跳跃参数
    /// </summary>
    public RoleJumpAttr JumpAttr;

    /// <summary>
    /// StartJump, Jumping and StartJumpAttack all read and write this shared mutable jump state.
    /// Init assigns a fresh instance, so JumpAttr is null before Init runs.
    /// </summary>
    public class RoleJumpAttr
    {
        /// <summary>
        /// 每帧高度变化量
        /// </summary>
        public float heightDelta;
        /// <summary>
        /// 初始位置
        /// </summary>
        public float initY;
        /// <summary>
        /// 实际位置
        /// </summary>
        public float realY;
        /// <summary>
        /// 速度
        /// </summary>
        public float velocity;  //速度
        /// <summary>
        /// 重力差值
        /// </summary>
        public float gavityDelta;    //重力差值
        /// <summary>
        /// 是否正在跳
        /// </summary>
        public bool isJumping;
        /// <summary>
        /// 下一跳是否可用
        /// </summary>
        public bool nextJump;
        /// <summary>
        /// 是否正在上升
        /// </summary>
        public bool enterUpState;
        /// <summary>
        /// 是否正在下降
        /// </summary>
        public bool enterDownState;
        /// <summary>
        /// 攻击前的重力加速度
        /// </summary>
        public float gavityDeltaBeforeAttack;

        /// <summary>
        /// Setting nextJump to true here lets the first StartJump after Init go ahead.
        /// </summary>
        public RoleJumpAttr()
        {
            nextJump = true;
            isJumping = false;
        }


    }




    [Serializable]
    public struct BoneAttachment
    {
        public string boneName;
        public GameObject attachment;
    }

    [Serializable]
    public struct GlowInfo
    {      
        public AvatarGlow prefab;      
        public Vector3 offset;      
        public Vector3 size;
    }


    /// <summary>
    /// This holds the Update subscription of the jump in progress. Jumping disposes it on landing,
    /// which stops the per-frame calls.
    /// </summary>
    private CompositeDisposable m_jumpDisposable;
    public Vector2 hitDepth;
    public BoneAttachment[] boneAttachments;
    public Avatar avatar;
    /// <summary>
    /// 角色战斗系统
    /// </summary>
    [NonSerialized]
    public BattleObject battleObj;
    [NonSerialized]
    public BattleBuff m_Buff;

    public GlowInfo glow;
    public MonoBehaviour DoMatColor;

    /// <summary>
    /// 无敌
    /// </summary>
    public bool isInvicible = false;


    public GameObject HangPos;

    /// <summary>
    /// 挂载默认位置
    /// </summary>
    /// <returns></returns>
    public Transform GetHangPos()
    {
        // The hang point is created once, under avatar at local zero, and later calls reuse it.
        // This needs avatar to be assigned on the first call.
        if (HangPos)
            return HangPos.transform;

        HangPos = new GameObject();
        HangPos.name = "HangPos";
        HangPos.transform.parent = avatar.transform;
        HangPos.transform.localPosition = Vector3.zero;

        return HangPos.transform;
    }

    [HideInInspector]
    public AvatarGlow shadow;

    public CampType roleCamp = CampType.PLAYER;

    public BattleRecord battleRecord;

    public Transform tran;
    public virtual void isLook(bool isVisible)
    {


    }

    public virtual void Init()
    {
        tran = transform;


        // The glow shadow is built only when a non-zero size is configured. An existing shadow is
        // reused and re-initialised, and sorting order -10 puts its renderer behind normally
        // ordered sprites.
        if (glow.size != Vector3.zero)
        {
            if (shadow == null)
            {
            
                shadow = Instantiate<AvatarGlow>(glow.prefab, transform, false);
            }
            shadow.Init(glow.offset,glow.size);
            var sr = shadow.GetComponent<Renderer>();
            if (sr != null)
            {
                sr.sortingOrder = -10;
            }
        }
        // Each entry instantiates a new copy of its attachment, parented to the bone that
        // GetOrCreateBone returns for the given name.
        for (int i = 0; i < boneAttachments.Length; ++i)
        {
            var attr = boneAttachments[i];
            var bone = avatar.GetOrCreateBone(attr.boneName);
            Instantiate(attr.attachment, bone);
        }
             
        avatar.Initialize();

        // The buff component gets its role back-reference before battleObj.Init binds this role
        // and its camp.
        battleObj = UnGfx.GetSafeComponent<BattleObject>(gameObject);
        m_Buff= UnGfx.GetSafeComponent<BattleBuff>(gameObject);
        m_Buff.role = this;
        //绑定角色战斗系统
        battleObj.Init(this, roleCamp);
        isInvicible = false;
        // Only Player instances register their BattleObject as RoomManager's player object.
        if (this is Player)
        {
            GameUtils.GetModule<RoomManager>().PlayerObj = battleObj;     
        }

        // The FSMs are found by the names "main", "beaten" and "beatenAction". ContinueAllAction
        // and ContinueDeathAction repeat this lookup when m_mainfsm is null.
        m_mainfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "main");
        m_beatenfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "beaten");
        m_beatenAcionfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "beatenAction");
        // Replacing the jump state here drops any flags from a previous life and allows the next
        // jump.
        JumpAttr = new RoleJumpAttr();
        CurJumpHeight = 0;

        // Death monitoring starts last, after the components it relies on are set up.
        DeadsMonitor();
    }


    #region 角色死亡监听
    /// <summary>
    /// 角色死亡监听
    /// </summary>
    private CompositeDisposable DeadsDis;


    /// <summary>
    /// 是否死亡
    /// </summary>
    [NonSerialized]
    public bool isDeads = false;

    //角色死亡监听
    public virtual void DeadsMonitor()
    {
        // The old HP subscription is disposed and the dead flag cleared, so calling this again
        // re-arms detection for a respawned role.
        if (DeadsDis != null)
            DeadsDis.Dispose();

        isDeads = false;

        // The HP watch is set up on the next frame, so m_AttrStrategy is first read then and not
        // during this call.
        Observable.NextFrame().Subscribe(_ =>
        {
            DeadsDis = new CompositeDisposable();

            // ObserveEveryValueChanged polls Hp every frame and emits when it changes. Each change
            // while IsDie is true and isDeads is false removes the pending timer and adds a new
            // two-second one-shot. So if HP changes at t=0 and again at t=1, Deads runs at t=3.
            this.m_AttrStrategy.ObserveEveryValueChanged(b => b.GetCurAttr().Hp)
            .Subscribe(hp =>
             {
                 //检测是否死亡
                 if (!isDeads&&this.m_AttrStrategy.IsDie())
                 {
                     Timer.Instance.Remove(deadTp);
                     deadTp = Timer.Instance.Add(2f, 1, () =>
                     {
                        Deads();
                         
                     });
                 }

             }).AddTo(DeadsDis);
        });
    }
    /// <summary>
    /// 角色死亡计时器
    /// </summary>
    private object deadTp;

    /// <summary>
    /// isDeads is set before Dead runs, so a second call only logs, and the HP subscription is
    /// disposed so no more timers are armed.
    /// </summary>
    public void Deads()
    {
        if (!isDeads)
        {
            if (DeadsDis != null)
                DeadsDis.Dispose();

            isDeads = true;

            Dead();

            
              
        }
        else
        {
            debug.log("已经死亡了");
        }
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public virtual void Dead()
    {



    }
    #endregion



    /// <summary>
    /// 角色属性构造工具
    /// </summary>
    protected RoleAttrBuilder m_AttrBuilder;
    /// <summary>
    /// Every attribute read goes through m_AttrBuilder, so m_AttrBuilder must be assigned before
    /// this property is used.
    /// </summary>
    public AttrStrategy m_AttrStrategy
    {
        get
        {
            return m_AttrBuilder.m_IAttrStrategy;
        }
    }

    /// <summary>
    /// 获取当前属性
    /// </summary>
    /// <param name="t"></param>
    /// <returns></returns>
    public float CurAttr(AttrType t)
    {
        return m_AttrStrategy.GetCurAttr(t);
    }

    public Attr GetCurAttr()
    {

        return m_AttrStrategy.GetCurAttr();
    }



    //无法造成伤害

    public virtual void ShowInvicible(float _timer =2f)
    {
        // While the flag is already set, the call returns at once, so overlapping calls do not
        // extend the window. Otherwise a one-shot timer clears the flag after _timer seconds (2 by
        // default) and disposes its own subscription.
        if (isInvicible)
            return;

        isInvicible = true;
        CompositeDisposable Invicibledispose = new CompositeDisposable();

        Observable.Timer(TimeSpan.FromSeconds(_timer))
           .Subscribe(_ =>
           {
               isInvicible = false;
               Invicibledispose.Dispose();

           }).AddTo(Invicibledispose);
    }






    /// <summary>
    /// 冒泡提示
    /// </summary>
    /// <param name="content"></param>
    /// <param name="duration"></param>
    /// <param name="Offset"></param>
    public virtual void Talk(string content, float duration, Vector2 Offset)
    {


    }
    #region 跳跃
    /// <summary>
    /// 开始跳跃
    /// </summary>
    /// <param name="_velocity"></param>
    /// <param name="_gravityDelta"></param>
    public void StartJump(float _velocity, float _gravityDelta)
    {

        // A new jump is ignored from StartJump until Jumping detects the landing and sets nextJump
        // back to true.
        if (!JumpAttr.nextJump)
        { return; }



        JumpAttr.heightDelta = 0;
        JumpAttr.velocity = _velocity;
        JumpAttr.gavityDelta = _gravityDelta;
        JumpAttr.nextJump = false;
        JumpAttr.isJumping = true;
        JumpAttr.enterUpState = false;
        JumpAttr.enterDownState = false;




        // initY records the skeleton's local y at takeoff. Landing snaps back to this value and
        // height is measured from it.
        JumpAttr.initY = avatar.skel.transform.localPosition.y;
        m_jumpDisposable = new CompositeDisposable();
        // Jumping runs on every Update of this GameObject until m_jumpDisposable is disposed.
        gameObject.UpdateAsObservable()
       .Subscribe(_ =>
       {
           Jumping();
       }).AddTo(m_jumpDisposable);

    }



    /// <summary>
    /// 跳跃更新
    /// </summary>
    protected void Jumping()
    {

        if (JumpAttr.isJumping)
        {
            // The height step uses the velocity from before this frame's gravity is applied. For
            // example, with velocity 10, gravity 20 and deltaTime 0.1, the skeleton rises 1 and
            // velocity drops to 8; the next frame it rises 0.8 and velocity drops to 6.
            JumpAttr.heightDelta = JumpAttr.velocity * Time.deltaTime;
            JumpAttr.velocity -= JumpAttr.gavityDelta * Time.deltaTime;
            JumpAttr.realY = avatar.skel.transform.localPosition.y + JumpAttr.heightDelta;
            avatar.skel.transform.localPosition = new Vector3(avatar.skel.transform.localPosition.x, JumpAttr.realY, avatar.skel.transform.localPosition.z);
            CurJumpHeight = JumpAttr.realY - JumpAttr.initY;
            // Once the skeleton is at or below takeoff height, it is clamped to initY, all jump
            // flags and speeds are reset, and the Update subscription is disposed.
            if (CurJumpHeight <= 0)
            {
                CurJumpHeight = 0;
                avatar.skel.transform.localPosition = new Vector3(avatar.skel.transform.localPosition.x, JumpAttr.initY, avatar.skel.transform.localPosition.z);
                JumpAttr.isJumping = false;
                JumpAttr.nextJump = true;
                JumpAttr.velocity = 0;
                JumpAttr.heightDelta = 0;
                JumpAttr.enterUpState = false;
                JumpAttr.enterDownState = false;
                m_jumpDisposable.Dispose();
            }
        }
    }

    /// <summary>
    /// 开始跳跃攻击（修改重力的变化量）
    /// </summary>
    /// <param name="_velocity">跳跃速度。暂时按照普通跳跃参数</param>
    /// <param name="_gravityDelta">加速度。(数值越小，空中攻击时间越长)</param>
    /// <param name="_timer">空中攻击持续时间</param>
    public void StartJumpAttack(float _velocity, float _gravityDelta, float _timer = 1f)
    {
        CompositeDisposable disposable = new CompositeDisposable();
        // Mid-jump this overrides both velocity and gravity. After _timer seconds only the saved
        // gravity is restored; velocity keeps whatever Jumping has made of it. isJumping is not
        // checked here.
        JumpAttr.gavityDeltaBeforeAttack = JumpAttr.gavityDelta;            //记录原来的重力加速度，方便之后修改回去。
        JumpAttr.velocity = _velocity;
        JumpAttr.gavityDelta = _gravityDelta;
        Observable.Timer(TimeSpan.FromSeconds(_timer))
            .Subscribe(_ =>
            {
                JumpAttr.gavityDelta = JumpAttr.gavityDeltaBeforeAttack;
                disposable.Clear();
            }).AddTo(disposable);
    }

    /// <summary>
    /// 是否在地面
    /// </summary>
    /// <returns></returns>
    public bool OnTheGround()
    {
        // CurJumpHeight never goes below 0, so this is true exactly when the height is 0.
        return CurJumpHeight <= 0;
    }
    #endregion

    #region 表现状态

    /// <summary>
    /// These presentation flags are plain switches: turn, injured, jump and animation start true,
    /// and death starts false. The Stop and Continue methods below only flip them.
    /// </summary>
    private bool isTurn = true;
    public bool IsTurn
    {
        get { return isTurn; }
        set { isTurn = value; }
    }

    private bool isInjured = true;
    public bool IsInjured
    {
        get { return isInjured; }
        set { isInjured = value; }
    }

    private bool isJump = true;
    public bool IsJump
    {
        get { return isJump; }
        set { isJump = value; }
    }

    private bool isAnimation = true;

    public bool IsAnimation
    {
        get { return isAnimation; }
        set { isAnimation = value; }
    }
    private bool isDeath = false;
    public bool IsDeath
    {
        get { return isDeath; }
        set { isDeath = value; }
    }

    /// <summary>
    /// These two helpers send an event to the "main" FSM: "WaitBeaten" here and "Stand" in
    /// InNormalAction.
    /// </summary>
    public void InMachineAction()
    {
        GameUtils.SendObjFsmEvent(gameObject, "WaitBeaten", "main");
    }

    public void InNormalAction()
    {
        GameUtils.SendObjFsmEvent(gameObject, "Stand", "main");
    }

    public BuffControlType m_ControlState;

    [HideInInspector]
    public PlayMakerFSM m_mainfsm;

    [HideInInspector]
    public PlayMakerFSM m_beatenfsm;

    [HideInInspector]
    public PlayMakerFSM m_beatenAcionfsm;

    private string m_mainStartName;
    private string m_beatenStartName;
    private string m_beatenActionStartName;

    public void StopAllAction()
    {
        isAnimation = false;
        // The skeleton's time scale is saved before it is frozen at 0. StopFsmAction stores the
        // main FSM's state name through ref, and ContinueAllAction uses both saved values, so this
        // call must come first.
        m_timeScale = avatar.skel.timeScale;
        avatar.skel.timeScale = 0f;
        avatar.StopAllEffect();
        GameUtils.StopFsmAction(m_mainfsm, ref m_mainStartName);
    }

    private float m_timeScale;
    public void ContinueAllAction()
    {
        isAnimation = true;
        // The animation speed is restored even for a dead role, but the main FSM is resumed only
        // when IsDeath is false.
        avatar.skel.timeScale = m_timeScale;
        if (IsDeath) return;
        GameUtils.ContinueFsmAction(m_mainfsm, m_mainStartName);
        // If the main FSM reference was lost while the GameObject still exists, all three FSMs are
        // looked up again.
        if (m_mainfsm == null && gameObject) {     
            m_mainfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "main");
            m_beatenfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "beaten");
            m_beatenAcionfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "beatenAction");     
        }

        // beatenAction is forced to "BeatenEnd" so that a hit reaction does not stay in progress
        // after resuming.
        if (m_beatenAcionfsm)
            m_beatenAcionfsm.SetState("BeatenEnd");
    }
    public void ContinueDeathAction()
    {
        if (m_mainfsm == null && gameObject)
        {
            m_mainfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "main");
            m_beatenfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "beaten");
            m_beatenAcionfsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "beatenAction");
        }
        // "Deadly" is sent now and again after a 0.1-second one-shot. The delayed send also turns
        // IsAnimation back on, but only if the beaten FSM and its Fsm still exist.
        if (m_beatenfsm)
            m_beatenfsm.Fsm.Event("Deadly");
        if (m_mainfsm)
            GameUtils.ContinueFsmAction(m_mainfsm, m_mainStartName);

        if (m_beatenAcionfsm)
            m_beatenAcionfsm.SetState("BeatenEnd");

        Timer.Instance.Add(0.1f,1,()=>
        {
            if (m_beatenfsm != null&& m_beatenfsm.Fsm!=null)
            {
                IsAnimation = true;
                m_beatenfsm.Fsm.Event("Deadly");
            }
        });
    }

    private float m_TempMoveSpeed = 1f;
    /// <summary>
    /// 停止移动
    /// </summary>
    public void StopMoveAction()
    {
        // The current move speed is saved and then subtracted from battleObj's attribute. For
        // example, if both report 3, the saved value is 3 and MoSpd becomes 3 - 3 = 0.
        m_TempMoveSpeed = CurAttr(AttrType.MoSpd);
        Attr t =battleObj.GetCurRoleAttr();
        t.MoSpd = t.MoSpd - m_TempMoveSpeed;  
        InNormalAction();
    }

    /// <summary>
    /// 继续移动
    /// </summary>
    public void ContinueMoveAction()
    {
        // The saved speed is written back and then cleared. Without a preceding StopMoveAction,
        // this writes 1 the first time and 0 after that.
        battleObj.GetCurRoleAttr().MoSpd =m_TempMoveSpeed;
        m_TempMoveSpeed = 0f;
        InNormalAction();
    }

    /// <summary>
    /// 停止转身
    /// </summary>
    public void StopTurnAction()
    {
        IsTurn = false;
    }

    /// <summary>
    /// 继续转身
    /// </summary>
    public void ContinueTurnAction()
    {
        IsTurn = true;
    }

    /// <summary>
    /// 停止受击
    /// </summary>
    public void StopInjuredAction()
    {
        IsInjured = false;
    }

    /// <summary>
    /// 继续受击
    /// </summary>
    public void ContinueInjuredAction()
    {
        IsInjured = true;
    }

    /// <summary>
    /// 停止跳跃
    /// </summary>
    public void StopJumpAction()
    {
        IsJump = false;
    }

    /// <summary>
    /// 继续跳跃
    /// </summary>
    public void ContinueJumpAction()
    {
        IsJump = true;
    }
    /// <summary>
    /// SkillStage tracks one skill's combo. AddStage cycles m_stage through 0 to m_stageMax-1, so
    /// with the default 2 it goes 0→1→0. InWait arms a timer that resets the stage to 0.
    /// </summary>
    public class SkillStage
    {
        /// <summary>
        /// Both defaults are placeholders. The constructor overwrites m_skllId with the skill's id,
        /// and m_stageMax stays 2 unless it is changed from outside.
        /// </summary>
        public int m_skllId = 100;
        public int m_stageMax = 2;
        public List<int> m_StageAttackNum = new List<int>();
        public Dictionary<int, int> AttackIdx = new Dictionary<int, int>();
        /// <summary>
        /// This single static switch gates the debug logs of every SkillStage instance.
        /// </summary>
        public static bool isdebuglog = false;
        public SkillStage(AttackSkill skill)
        {
            skillInfo = skill;
            m_skllId = skill.id;
        }
        public int Stage
        {
            get
            {
                // Reading Stage during a wait removes the pending reset timer, so the stage is
                // kept. m_wait is not cleared here.
                if (m_wait == true)
                {
                    Timer.Instance.Remove(tp);
                    ;
                }
                debug.log(isdebuglog, "当前状态", m_wait, tp != null ? tp.time : -1f);
                debug.log(isdebuglog, "返回阶段", m_stage);
                return m_stage;
            }
            set { m_stage = value; }
        }
        public void AddStage()
        {
            m_stage++;
            // dieAdd goes back to 0 with each stage change, so GetAttackIdx restarts its offset.
            dieAdd = 0;
            if (m_stage == m_stageMax)
            {
                m_stage = 0;
            }
        }

        private int m_stage;
        private bool m_wait = false;

        private Timer.TimerProc tp;
        public void InWait(float tiem)
        {
            debug.log(isdebuglog, "进入等待时间", tiem);
            m_wait = true;
            // When the timer fires, the combo returns to stage 0 and the wait ends.
            tp = Timer.Instance.Add(tiem, 1, () =>
            {
                debug.log(isdebuglog, ("结束等待时间"));
                m_stage = 0;
                m_wait = false;
            });
        }

        private AttackSkill skillInfo;
        private int dieAdd = 0;
        public int GetAttackIdx()
        {
            int idx = 0;
            // The lookup is keyed by m_stage. On a miss, the dictionary is filled with each
            // attack's AnimationId mapped to its array index (the first occurrence is kept), and
            // idx stays 0 for this call.
            if (AttackIdx.ContainsKey(m_stage))
                idx = AttackIdx[m_stage];
            else
            {
                foreach (var item in skillInfo.attacks)
                {
                    if (!AttackIdx.ContainsKey(item.AnimationId))
                        AttackIdx.Add(item.AnimationId, Array.IndexOf(skillInfo.attacks, item));
                }
            }
            // Successive calls within one stage return idx, idx+1, idx+2 and so on. For example,
            // if stage 1 maps to 3, the calls give 3, then 4.
            dieAdd++;
            return idx + dieAdd - 1;
        }
    }
    /// <summary>
    /// There is one SkillStage per skill id. GetSkillStage creates it lazily and returns the same
    /// instance afterwards.
    /// </summary>
    public Dictionary<int, SkillStage> skdic = new Dictionary<int, SkillStage>();
    public SkillStage GetSkillStage(AttackSkill attackskill)
    {
        int id = attackskill.id;
        if (!skdic.ContainsKey(id))
        {
            debug.log(SkillStage.isdebuglog, "创建技能阶段", id, attackskill.attacks.Length);
            var ss = new SkillStage(attackskill);
            skdic.Add(id, ss);
        }
        return skdic[id];
    }
    public void SkillAinOver(int id ,float time )
    {
        // The dictionary is indexed directly, so the id must first have been registered through
        // GetSkillStage; otherwise a KeyNotFoundException is thrown.
        skdic[id].InWait(time);
    }
    #endregion
}

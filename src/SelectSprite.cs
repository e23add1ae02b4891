/*
 * Runs a three-sprite selection carousel: OnGetComp caches the FairyGUI children,
 * RegisterAllMessages wires the buttons, and Init fills names and skill text from the sprite
 * table, loads a Spine model into each icon, and lays out a left, middle and right slot. A
 * LateUpdate subscription reads horizontal mouse swipes, rotates which group sits in each slot
 * through DoMoveRight or DoMoveLeft, and eases the groups toward the slot positions for one
 * second. curSelect tracks which sprite (1 to 3) is in the middle, and the per-sprite level index
 * (1 to 5) picks the animation shown. Select disposes the subscription and hands curSelect to
 * GetSpriteUI.
 */
using System;
using UnityEngine;
using DG.Tweening;
using FairyGUI;
using UniRx;
using UnityEngine.UI;
using Spine.Unity;

public class SelectSprite : UIBase
{

    private GObject SelectBtn;
    #region 小精灵Prefab及Group
    private GComponent Sprite1Group;
    private GGraph Sprite1Effect;
    private GObject Sprite1Name;
    private GObject Sprite1SkillText;
    private GObject Sprite1Icon;
    private GObject Sprite1LeftBtn;
    private GObject Sprite1RigthBtn;
    private GObject bg1;
    private GComponent Sprite2Group;
    private GGraph Sprite2Effect;
    private GObject Sprite2Name;
    private GObject Sprite2SkillText;
    private GObject Sprite2Icon;
    private GObject Sprite2LeftBtn;
    private GObject Sprite2RigthBtn;
    private GObject bg2;
    private GComponent Sprite3Group;
    private GGraph Sprite3Effect;
    private GObject Sprite3Name;
    private GObject Sprite3SkillText;
    private GObject Sprite3Icon;
    private GObject Sprite3LeftBtn;
    private GObject Sprite3RigthBtn;
    private GObject bg3;

    /// <summary>
    /// Holds the wrapper made by the latest CreateModel call; each call replaces it.
    /// </summary>
    private GoWrapper wrapper;
    /// <summary>
    /// Background glow effect played behind every one of the three groups.
    /// </summary>
    private readonly string EffectName = "VFX_ui_BeiGuang_2";
    private GoWrapper m_Eff1;
    private GoWrapper m_Eff2;
    private GoWrapper m_Eff3;

    private CompositeDisposable m_dispose;
    #endregion
    #region 精灵模型及动画
    private GameObject Spritemodel1;
    private GameObject Spritemodel2;
    private GameObject Spritemodel3;
    private SkeletonAnimation SpriteAnimator1;
    private SkeletonAnimation SpriteAnimator2;
    private SkeletonAnimation SpriteAnimator3;
    #endregion
    #region 动画变量
    /// <summary>
    /// Set on each accepted swipe; while true, the LateUpdate loop eases the groups toward their
    /// slots until movetime seconds have passed.
    /// </summary>
    private bool isMove;
    private float movetime = 1;
    private float startTime;
    #endregion
    #region 精灵及界面数据
    /// <summary>
    /// Overwritten on every InitSpriteData call, so after Init it holds the row of the third
    /// sprite.
    /// </summary>
    private CSV.SpriteInfo.line data;
    #endregion
    /// <summary>
    /// The groups currently in the left, middle and right slots; the swipe handlers rotate these
    /// references, and the LateUpdate loop moves each one toward its slot position.
    /// </summary>
    private GComponent LeftCom;
    private GComponent MidCom;
    private GComponent RightCom;
    /// <summary>
    /// Scratch copies used only during a rotation, so that all three slots can be reassigned from
    /// the previous arrangement.
    /// </summary>
    private GComponent oldRight;
    private GComponent oldMid;
    private GComponent oldLeft;

    /// <summary>
    /// Slot targets. Init places Sprite2 at RightPos and Sprite3 at LeftPos at 0.6 scale, and
    /// Sprite1 keeps its layout position as the middle.
    /// </summary>
    private Vector3 RightPos = new Vector3(807, 86);
    private Vector3 MidPos = new Vector3(249, -17f);
    private Vector3 LeftPos = new Vector3(-26, 86);
    private float startPos;
    /// <summary>
    /// Number of the sprite in the middle slot, always 1, 2 or 3; it starts at 1 because Init puts
    /// Sprite1Group in the middle.
    /// </summary>
    public int curSelect = 1;
    private bool isInited;

    #region 属性切换
    /// <summary>
    /// Level shown for each sprite, held in 1..5 by the arrow handlers; 1 maps to the Lv1_stand
    /// animation.
    /// </summary>
    private int sprite1AnimIndex = 1;
    private int sprite2AnimIndex = 1;
    private int sprite3AnimIndex = 1;
    #endregion

    public override void SetPackageItemExtension()
    {

    }

    public override void OnGetComp()
    {
        // FairyGUI需要的步骤，添加UI物体绑定
        base.OnGetComp();
        SelectBtn = mainComp.GetChild("SelectBtn");
        #region 首次进选择界面
        Sprite1Group = mainComp.GetChild("Sprite1").asCom;
        Sprite1Effect = Sprite1Group.GetChild("SpriteEffect1").asGraph;
        Sprite1Name = Sprite1Group.GetChild("SpriteName1");
        Sprite1SkillText = Sprite1Group.GetChild("SpriteSkillText1");
        Sprite1Icon = Sprite1Group.GetChild("spriteIcon1");
        Sprite1LeftBtn = Sprite1Group.GetChild("LeftBtn1");
        Sprite1RigthBtn = Sprite1Group.GetChild("RightBtn1");
        bg1 = Sprite1Group.GetChild("bg");
        Sprite2Group = mainComp.GetChild("Sprite2").asCom;
        Sprite2Effect = Sprite2Group.GetChild("SpriteEffect2").asGraph;
        Sprite2Name = Sprite2Group.GetChild("SpriteName2");
        Sprite2SkillText = Sprite2Group.GetChild("SpriteSkillText2");
        Sprite2Icon = Sprite2Group.GetChild("spriteIcon2");
        Sprite2LeftBtn = Sprite2Group.GetChild("LeftBtn2");
        Sprite2RigthBtn = Sprite2Group.GetChild("RightBtn2");
        bg2 = Sprite2Group.GetChild("bg");
        Sprite3Group = mainComp.GetChild("Sprite3").asCom;
        Sprite3Effect = Sprite3Group.GetChild("SpriteEffect3").asGraph;
        Sprite3Name = Sprite3Group.GetChild("SpriteName3");
        Sprite3SkillText = Sprite3Group.GetChild("SpriteSkillText3");
        Sprite3Icon = Sprite3Group.GetChild("spriteIcon3");
        Sprite3LeftBtn = Sprite3Group.GetChild("LeftBtn3");
        Sprite3RigthBtn = Sprite3Group.GetChild("RightBtn3");
        bg3 = Sprite3Group.GetChild("bg");
        #endregion
        // Keeps the select button above the carousel, whose middle group is raised to 100 after a
        // swipe.
        SelectBtn.sortingOrder = 200;
    }

    public override void Init()
    {
        base.Init();
        // Init can run more than once, but the models, effects and LateUpdate subscription are
        // built only on the first call.
        if (isInited)
            return;
        isInited = true;
        // Row ids step by 10000 before each use, so the three sprites read rows 1010101, 1020101
        // and 1030101.
        int spriteId = 1000101;
        spriteId += 10000;
        InitSpriteData(spriteId, Sprite1Name, Sprite1SkillText);
        spriteId += 10000;
        InitSpriteData(spriteId, Sprite2Name, Sprite2SkillText);
        spriteId += 10000;
        InitSpriteData(spriteId, Sprite3Name, Sprite3SkillText);
        //进入动态显示精灵模型


        CreateModel(1, Spritemodel1, "Xiaoshayuforui", Sprite1Icon, SpriteAnimator1);
        CreateModel(1, Spritemodel2, "Huojinglingforui", Sprite2Icon, SpriteAnimator2);
        CreateModel(1, Spritemodel3, "XiaoEMoforui", Sprite3Icon, SpriteAnimator3);
        #region
        GameUtils.PlayUiEffect(ref m_Eff1, Sprite1Effect, EffectName);
        m_Eff1.position = new Vector3(435, 400, 0);
        bg1.asLoader.url = @"FairyGUI/Bg/sprite1bg";
        bg1.position = new Vector3(0, -13, 0);
        bg1.scale = new Vector2(1.6f, 1.6f);
        GameUtils.PlayUiEffect(ref m_Eff2, Sprite2Effect, EffectName);
        m_Eff2.position = new Vector3(435, 400, 0);
        bg2.asLoader.url = @"FairyGUI/Bg/sprite2bg";
        bg2.position = new Vector3(0, -13, 0);
        bg2.scale = new Vector2(1.6f, 1.6f);
        GameUtils.PlayUiEffect(ref m_Eff3, Sprite3Effect, EffectName);
        m_Eff3.position = new Vector3(435, 400, 0);
        bg3.asLoader.url = @"FairyGUI/Bg/sprite3bg";
        bg3.position = new Vector3(0, -13, 0);
        bg3.scale = new Vector2(1.6f, 1.6f);
        #endregion
        // Side groups start at 0.6 scale, which is the same scale the ease loop uses for the side
        // slots.
        Sprite2Group.scale = new Vector2(0.6f, 0.6f);
        Sprite3Group.scale = new Vector2(0.6f, 0.6f);

        Sprite2Group.position = new Vector3(807, 86, 0);
        Sprite3Group.position = new Vector3(-26, 86, 0);
        // The LateUpdate subscription below is added here and disposed in Select.
        m_dispose = new CompositeDisposable();

        LeftCom = Sprite3Group;
        MidCom = Sprite1Group;
        RightCom = Sprite2Group;
        Observable.EveryLateUpdate().Subscribe(_ =>
        {
            if (RightCom == null || LeftCom == null || MidCom == null)
                return;
            // The press position is stored on button down, and the release position is compared to
            // it on button up.
            if (Input.GetMouseButtonDown(0))
            {
                startPos = Input.mousePosition.x;
            }
            if (Input.GetMouseButtonUp(0))
            {
                float endPos = Input.mousePosition.x;
                // Drags of less than 5 pixels count as taps and do not rotate the carousel.
                if (Mathf.Abs(startPos - endPos) < 5)//防止误触滑动
                    return;
                // A release to the right of the press (end greater than start) rotates the groups
                // rightward; for example, pressing at 300 and releasing at 420 gives -120 and
                // calls DoMoveRight.
                if (startPos - endPos < 0)
                {
                    DoMoveRight();
                }
                else
                {
                    DoMoveLeft();
                }
                // A swipe during an ease restarts the one-second timer from the new arrangement.
                isMove = true;
                startTime = Time.time;

                // Draws the new middle group above both side groups.
                MidCom.sortingOrder = 100;
                LeftCom.sortingOrder = 0;
                RightCom.sortingOrder = 0;

            }
            if (isMove)
            {
                // After movetime (1 s) the groups snap exactly onto their slots, because the
                // fractional lerp below never fully reaches its target.
                if (Time.time > startTime + movetime)
                {
                    isMove = false;
                    startTime = 0;
                    RightCom.position = RightPos;
                    MidCom.position = MidPos;
                    LeftCom.position = LeftPos;


                    MidCom.scale = new Vector2(1, 1);
                    return;
                }
                // Each frame covers 20% of the remaining distance and 10% of the remaining scale
                // gap, so the motion starts fast and slows down. The middle grows to 1 and the
                // sides shrink to 0.6.
                Vector3 lerp = Vector3.Lerp(RightCom.position, RightPos, 0.2f);
                RightCom.position = lerp;
                Vector2 lerpScale = Vector2.Lerp(RightCom.scale, new Vector2(0.6f, 0.6f), 0.1f);
                RightCom.scale = lerpScale;
                Vector3 lerp1 = Vector3.Lerp(MidCom.position, MidPos, 0.2f);
                MidCom.position = lerp1;
                Vector2 lerpScale1 = Vector2.Lerp(MidCom.scale, new Vector2(1f, 1f), 0.1f);
                MidCom.scale = lerpScale1;
                Vector3 lerp2 = Vector3.Lerp(LeftCom.position, LeftPos, 0.2f);
                LeftCom.position = lerp2;
                Vector2 lerpScale2 = Vector2.Lerp(LeftCom.scale, new Vector2(0.6f, 0.6f), 0.1f);
                LeftCom.scale = lerpScale2;
            }
        }).AddTo(m_dispose);
    }

    /// <summary>
    /// Rotates the groups one slot to the right: the left group becomes the middle and the middle
    /// becomes the right. curSelect wraps down from 1 to 3. Starting from Left=Sprite3,
    /// Mid=Sprite1, Right=Sprite2, this makes Sprite3 the middle and sets curSelect to 3.
    /// </summary>
    void DoMoveRight()
    {
        // Runs before curSelect changes, so the sprite leaving the middle is the one reset.
        ResetClickEffect();
        if (curSelect == 1)
        {

            curSelect = 3;
        }
        else
        {
            curSelect -= 1;
        }
        oldRight = RightCom;
        oldMid = MidCom;
        oldLeft = LeftCom;
        RightCom = oldMid;
        MidCom = oldLeft;
        LeftCom = oldRight;
    }
    /// <summary>
    /// Mirror of DoMoveRight: the right group moves into the middle, and curSelect wraps up from 3
    /// to 1. From the starting layout, this puts Sprite2 in the middle with curSelect 2.
    /// </summary>
    void DoMoveLeft()
    {
        ResetClickEffect();
        if (curSelect == 3)
        {
            curSelect = 1;
        }
        else
        {
            curSelect += 1;
        }
        oldRight = RightCom;
        oldMid = MidCom;
        oldLeft = LeftCom;
        RightCom = oldLeft;
        MidCom = oldRight;
        LeftCom = oldMid;
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        #region 选中按钮
        SelectBtn.onClick.Add(() =>
        {
            Select();
        });
        #endregion
        #region 属性切换
        Sprite1RigthBtn.onClick.Add(() =>
        {
            // The right arrow stops at level 5 and the left arrow stops at level 1, so the index
            // always stays within the cases CreateModel handles.
            if (sprite1AnimIndex == 5)
                return;
            sprite1AnimIndex += 1;
            SpriteArrow(sprite1AnimIndex, Spritemodel1, "Xiaoshayuforui", Sprite1Icon, SpriteAnimator1);
        });
        Sprite1LeftBtn.onClick.Add(() =>
        {
            if (sprite1AnimIndex == 1)
                return;
            sprite1AnimIndex -= 1;
            SpriteArrow(sprite1AnimIndex, Spritemodel1, "Xiaoshayuforui", Sprite1Icon, SpriteAnimator1);
        });

        Sprite2RigthBtn.onClick.Add(() =>
        {
            if (sprite2AnimIndex == 5)
                return;
            sprite2AnimIndex += 1;
            SpriteArrow(sprite2AnimIndex, Spritemodel2, "Huojinglingforui", Sprite2Icon, SpriteAnimator2);
        });
        Sprite2LeftBtn.onClick.Add(() =>
        {
            if (sprite2AnimIndex == 1)
                return;
            sprite2AnimIndex -= 1;
            SpriteArrow(sprite2AnimIndex, Spritemodel2, "Huojinglingforui", Sprite2Icon, SpriteAnimator2);
        });

        Sprite3RigthBtn.onClick.Add(() =>
        {
            if (sprite3AnimIndex == 5)
                return;
            sprite3AnimIndex += 1;
            SpriteArrow(sprite3AnimIndex, Spritemodel3, "XiaoEMoforui", Sprite3Icon, SpriteAnimator3);
        });
        Sprite3LeftBtn.onClick.Add(() =>
        {
            if (sprite3AnimIndex == 1)
                return;
            sprite3AnimIndex -= 1;
            SpriteArrow(sprite3AnimIndex, Spritemodel3, "XiaoEMoforui", Sprite3Icon, SpriteAnimator3);
        });
        #endregion
    }
    /// <summary>
    /// Clears every handler added in RegisterAllMessages.
    /// </summary>
    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        SelectBtn.onClick.Clear();
        Sprite1RigthBtn.onClick.Clear();
        Sprite1LeftBtn.onClick.Clear();
        Sprite2RigthBtn.onClick.Clear();
        Sprite2LeftBtn.onClick.Clear();
        Sprite3RigthBtn.onClick.Clear();
        Sprite3LeftBtn.onClick.Clear();

    }

    /// <summary>
    /// 重置点击状态
    /// </summary>
    public void ResetClickEffect()
    {
        // Reloads only the middle sprite at level 1, and only if it was showing a higher level.
        switch (curSelect)
        {
            case 1:
                if (sprite1AnimIndex != 1)
                {
                    CreateModel(1, Spritemodel1, "Xiaoshayuforui", Sprite1Icon, SpriteAnimator1);
                    sprite1AnimIndex = 1;
                }
                break;
            case 2:
                if (sprite2AnimIndex != 1)
                {
                    CreateModel(1, Spritemodel2, "Huojinglingforui", Sprite2Icon, SpriteAnimator2);
                    sprite2AnimIndex = 1;
                }
                break;
            case 3:
                if (sprite3AnimIndex != 1)
                {
                    CreateModel(1, Spritemodel3, "XiaoEMoforui", Sprite3Icon, SpriteAnimator3);
                    sprite3AnimIndex = 1;
                }
                break;
        }

    }
    /// <summary>
    /// Whatever time the caller passes, the base class always receives 10.
    /// </summary>
    public override void Close(float time = 10)
    {
        base.Close(10);
    }

    void Select()
    {
        if (curSelect == 0)
            return;
        // Stops the swipe and ease loop before the next UI opens.
        m_dispose.Dispose();
        GameUtils.UiMgr.LoadUI<GetSpriteUI>().SetData(curSelect);
        Close();
    }

    /// <summary>
    /// Looks up the row by the decimal string of spriteID and writes its name and skill text into
    /// the given labels.
    /// </summary>
    void InitSpriteData(int spriteID, GObject nameText, GObject skilText)
    {
        data = CSV.SpriteInfo.getline(spriteID.ToString());
        nameText.text = data.name;
        skilText.text = data.SkillInfo;
    }
    /// <summary>
    /// Loads a fresh instance from showpath and sets its Spine animation to LvN_stand for animIndex
    /// N from 1 to 5. For N of 2 or more, it also activates a child named lvNEffect if one exists.
    /// The model is then positioned, scaled and wrapped into the icon graph. Any other animIndex
    /// leaves the animation as loaded.
    /// </summary>
    void CreateModel(int animIndex, GameObject spritemodel, string showpath, GObject SpriteIcon, SkeletonAnimation skeleton)
    {
        if (spritemodel != null)
            GameObject.Destroy(spritemodel);
        spritemodel = ObjLoadManager.LoadObj(showpath, Vector3.zero, null, "sprites", PoolType.Null);
        skeleton = spritemodel.GetComponent<SkeletonAnimation>();
        switch (animIndex)
        {
            case 1:
                skeleton.AnimationName = "Lv1_stand";
                break;

            case 2:
                skeleton.AnimationName = "Lv2_stand";
                if (skeleton.transform.Find("lv2Effect") != null)
                {
                    skeleton.transform.Find("lv2Effect").gameObject.SetActive(true);
                }
                break;
            case 3:
                skeleton.AnimationName = "Lv3_stand";
                if (skeleton.transform.Find("lv3Effect") != null)
                {
                    skeleton.transform.Find("lv3Effect").gameObject.SetActive(true);
                }
                break;
            case 4:
                skeleton.AnimationName = "Lv4_stand";
                if (skeleton.transform.Find("lv4Effect") != null)
                {
                    skeleton.transform.Find("lv4Effect").gameObject.SetActive(true);
                }
                break;
            case 5:
                skeleton.AnimationName = "Lv5_stand";
                if (skeleton.transform.Find("lv5Effect") != null)
                {
                    skeleton.transform.Find("lv5Effect").gameObject.SetActive(true);
                }
                break;
        }
        // The Spine model is in world units, so it is scaled by 90 to fit the UI graph.
        spritemodel.transform.localPosition = new Vector3(54, -50, 0);
        spritemodel.transform.localScale = new Vector3(90, 90, 0);
        wrapper = new GoWrapper(spritemodel);
        SpriteIcon.asGraph.SetNativeObject(wrapper);
    }
    /// <summary>
    /// Forwards to CreateModel with the level chosen by the arrow buttons.
    /// </summary>
    void SpriteArrow(int animIndex, GameObject spritemodel, string showpath, GObject SpriteIcon, SkeletonAnimation skeleton)
    {

        CreateModel(animIndex, spritemodel, showpath, SpriteIcon, skeleton);
    }
}

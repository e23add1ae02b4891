/*
 * Shows one creature from the sprite table as a Spine preview with its name, skill text and a
 * background effect, and lets the player step through five stand animations. SetData fills the
 * data row, the owning panel and the 1-based number, then builds the stage-1 model. The arrow
 * handlers move curAnim and rebuild the model for the new stage. A click asks the owner to reset
 * its items, then marks this one selected and stores its number. SetData must run before any click
 * or RestClick, since these use data, m_ui and SpriteAnimator.
 */
using FairyGUI;
using UnityEngine;
using DG.Tweening;


using UniRx;
using Spine.Unity;



/// <summary>
/// One list entry for choosing a creature and previewing its five stages. It reports its choice to
/// the owning SelectSprite.
/// </summary>
public class SelectSpriteItem : UISubPanel
{
    private GObject SpriteClick;
    private GObject SkillText;

    private GObject SpriteIcon;

    private GObject LeftAro;
    private GObject RightAro;
    private GObject SpriteName;

    private GGraph Effect;

    private Controller SelectController;
    private Controller skillIcon;
    private Controller BgController;
    private readonly string EffectName = @"VFX_ui_BeiGuang_2";
    private GoWrapper wrapper;
    private GoWrapper m_Eff;

    private GameObject Spritemodel;
    private SkeletonAnimation SpriteAnimator;
    private CSV.SpriteInfo.line data;
    private SelectSprite m_ui;
    private int spriteNum;

    /// <summary>
    /// Stage of the preview, from 1 to 5. It starts at 1 to match the CreateModel(1) call in
    /// SetData.
    /// </summary>
    private int curAnim = 1;
    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);
        SkillText = GetChild("SpriteSkillText");
        SpriteClick = GetChild("SpriteClick");
        SpriteIcon = GetChild("spriteIcon");
        LeftAro = GetChild("LeftAro");
        RightAro = GetChild("RightAro");
        SpriteName = GetChild("SpriteName");
        Effect = GetChild("effect").asGraph;
        SelectController = GetController("select");
        skillIcon = GetController("skill");
        BgController = GetController("bgc");
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        SpriteClick.onClick.Add(() =>
        {
            OnClick();
        });
        LeftAro.onClick.Add(() =>
        {
            OnLeftAroClick();
        });
        RightAro.onClick.Add(() =>
        {
            OnRightAroClick();
        });
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
    }

    public override void Init(object _obj)
    {

        base.Init(null);
    }
    public void SetData(SelectSprite ui, int spriteID, int SpriteNum)
    {
        data = CSV.SpriteInfo.getline(spriteID.ToString());
        SpriteName.text = data.name;
        SkillText.text = data.SkillInfo;
        m_ui = ui;
        // SpriteNum is the zero-based index used by the controllers. spriteNum is that index plus
        // one, the 1-based form SelectSprite.curSelect expects. For example, index 0 gives
        // curSelect 1.
        spriteNum = SpriteNum + 1;
        skillIcon.SetSelectedIndex(SpriteNum);



        CreateModel(1);
        // m_Eff is passed by ref, so the next line positions the wrapper that this call leaves in
        // it.
        GameUtils.PlayUiEffect(ref m_Eff, Effect, EffectName);
        m_Eff.position = new Vector3(141, 233, 0f);
        BgController.SetSelectedIndex(SpriteNum);
    }
    void CreateModel(int animIndex)
    {

        // The old model is destroyed first so each item keeps one preview. Without this, every
        // arrow click would leave another GameObject behind.
        if (Spritemodel != null)
            GameObject.Destroy(Spritemodel);
        // The path comes from data, so this needs SetData to have run.
        Spritemodel = ObjLoadManager.LoadObj(data.showpath, Vector3.zero, null, "sprites", PoolType.Null);
        SpriteAnimator = Spritemodel.GetComponent<SkeletonAnimation>();
        // An index outside 1 to 5 matches no case and leaves the loaded model's own animation in
        // place. The arrow handlers keep curAnim inside that range.
        switch (animIndex)
        {
            case 1:
                SpriteAnimator.AnimationName = "Lv1_stand";
                break;

            case 2:
                SpriteAnimator.AnimationName = "Lv2_stand";
                break;
            case 3:
                SpriteAnimator.AnimationName = "Lv3_stand";
                break;
            case 4:
                SpriteAnimator.AnimationName = "Lv4_stand";
                break;
            case 5:
                SpriteAnimator.AnimationName = "Lv5_stand";
                break;
        }
        Spritemodel.transform.localPosition = new Vector3(54, -50, 0);
        Spritemodel.transform.localScale = new Vector3(80, 80, 0);
        // Each rebuild wraps the new model in a new GoWrapper and hands it to the SpriteIcon
        // graph, which replaces the earlier one.
        wrapper = new GoWrapper(Spritemodel);
        SpriteIcon.asGraph.SetNativeObject(wrapper);
    }

    public void OnClick()
    {
        // The previous selection is reset before curSelect is overwritten, so the old creature
        // drops back to stage 1.
        m_ui.ResetClickEffect();
        // Index 1 shows the selected look. RestClick sets it back to 0.
        SelectController.SetSelectedIndex(1);

        m_ui.curSelect = spriteNum;

    }

    public void OnLeftAroClick()
    {
        // Stage stays within 1..5.
        if (curAnim > 1) {
            curAnim -= 1;
            CreateModel(curAnim);
        }
    }
    public void OnRightAroClick()
    {
        if (curAnim < 5) {
            curAnim += 1;
            CreateModel(curAnim);
        }
    }
    /// <summary>
    /// 重置选择组件
    /// </summary>
    public void RestClick()
    {
        SelectController.SetSelectedIndex(0);
        // SpriteAnimator exists only after SetData has built a model, so RestClick must not run
        // before SetData.
        SpriteAnimator.AnimationName = "Lv1_stand";
        // The current model only needs a rebuild when it shows another stage. For example, with
        // curAnim 3 the model is rebuilt at stage 1 and curAnim becomes 1. With curAnim 1, the
        // animation name set above is enough.
        if (curAnim != 1)
        {
            CreateModel(1);
            curAnim = 1;
        }
      

    }

}

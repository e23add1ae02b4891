/*
 * Shows the reward popup for a newly obtained sprite. SetData derives the sprite's table row from
 * its number, shows the name and a Spine model, and plays the UI effect. It also grants the sprite
 * and makes it the main team sprite, replacing any sprite in slot 0, then has SpriteManager create
 * it. The confirm button closes the popup.
 */
using FairyGUI;
using UnityEngine;

public class GetSpriteUI : UIBase
{
    GObject SpriteName;
    GObject SpriteIcon;
    GObject ConfirnBtn;
    GGraph Effect;

    GoWrapper m_Eff;

    CSV.SpriteInfo.line data;
    GameObject Spritemodel;

    Spine.Unity.SkeletonAnimation SpriteAnimator;

    GoWrapper wrapper;
    readonly string EffectName = "VFX_ui_HuoQu";

    public override void SetPackageItemExtension()
    {

    }

    public override void OnGetComp()
    {
        base.OnGetComp();
        SpriteName = mainComp.GetChild("SpriteName");
        SpriteIcon = mainComp.GetChild("SpriteIcon");
        ConfirnBtn = mainComp.GetChild("Btn");
        Effect = mainComp.GetChild("effect").asGraph;
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        ConfirnBtn.onClick.Add(()=> 
        { 
            Close(10f);
        });
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        ConfirnBtn.onClick.Clear();
    }

    public override void Init()
    {
        base.Init();
    }

    /// <summary>
    /// The argument is ignored. The base close always receives 10.
    /// </summary>
    public override void Close(float time = 10f)
    {     
        base.Close(10f);      
    }

    /// <summary>
    /// The row ID is 1000101 + SpriteNum × 10000. For example, SpriteNum 3 gives 1000101 + 30000 =
    /// 1030101. The model always starts with the stage-1 stand animation.
    /// </summary>
    public void SetData(int SpriteNum)
    {
        int SpriteInfo = 1000101;
        int info = SpriteNum * 10000;
        SpriteInfo += info;
        data = CSV.SpriteInfo.getline(SpriteInfo.ToString());
        SpriteName.text = data.name;
        // The sprite is granted before it is placed into slot 0.
        Singleton<SaveManager>.Instance.GetSprite(SpriteNum, 1);
        Spritemodel = ObjLoadManager.LoadObj(data.showpath, Vector3.zero, null, "sprites");
        SpriteAnimator = Spritemodel.GetComponent<Spine.Unity.SkeletonAnimation>();
        SpriteAnimator.AnimationName = "Lv1_stand";
        Spritemodel.transform.localPosition = new Vector3(106f, -136f, 0f);
        Spritemodel.transform.localScale = new Vector3(180f, 180f, 0);
        wrapper = new GoWrapper(Spritemodel);
        SpriteIcon.asGraph.SetNativeObject(wrapper);
        GameUtils.PlayUiEffect(ref m_Eff, Effect, EffectName);
        m_Eff.position = new Vector3(646f, 346f, 0f);
        // An existing main sprite is cancelled first, so slot 0 is free when SetFightSprite places
        // the new one.
        int fightSpriteNum = Singleton<SaveManager>.Instance.GetFightSpriteNum(0);
        if (fightSpriteNum != 0)
        {
            Singleton<SaveManager>.Instance.CancelFight(fightSpriteNum, 0);           
        }
        Singleton<SaveManager>.Instance.SetFightSprite(SpriteNum, 0);

        GameUtils.GetModule<SpriteManager>().CreateSprite();
    }
}

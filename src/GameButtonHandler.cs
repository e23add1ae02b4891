/*
 * Binds a FairyGUI button to a CrossPlatformInput virtual button named after the perk manager's
 * key name, so that touches press and release that button. Skill buttons (type 2) also bind child
 * widgets and poll their SkillInfo to drive the cooldown mask, the countdown text, the use-count
 * text and two effects: activated and unavailable. CdUpdata and UpdataMp compute the shared flags
 * m_isCD and m_isUseMp, which CacheCd, useCounter and UpdataEfferNoAct then read. Init must run
 * first. ReUpdata later rebinds the button to whatever skill sits in a slot and replaces the
 * previous subscriptions.
 */
using FairyGUI;
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
public class GameButtonHandler : GButton
{
    private int Id;
    private string m_buttonName;
    private bool m_IsPressed;
    private bool m_IsPointEnter;
    private Controller m_extraCtrl;
    private CrossPlatformInputManager.VirtualButton m_Button;
    public GLoader pic;
    public GTextField txt;
    public GTextField txt2;
    public GImage masks;
    public Transition anim;
    public Controller m_activate;
    private bool CurAct;
    private string ActioEffName = "UI_vfx_ZT_JiNengAnNiu";
    private string NoActioEffName = "UI_vfx_ZT_JiNengAnNiu_hei";

    private Perk.SkillInfo m_data;
    private GoWrapper ActioEffObj;
    private GoWrapper NoActioEffObj;
    private GGraph efferAct;
    private GGraph efferNoAct;

    /// <summary>
    /// UpdataMp sets this to true when the skill's MpChange exceeds the current Mp, but not while
    /// an activate-type skill is in use.
    /// </summary>
    private bool m_isUseMp = true;       //是否使用Mp
    private bool m_isCD = true;          //是否在CD

    private PerkManager perkManager;

    /// <summary>
    /// Holds the subscriptions created by UpdataBehave. ReUpdata disposes it before rebinding, so
    /// old skill data stops driving this button.
    /// </summary>
    private CompositeDisposable m_Dp;

    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    /// <param name="type">1:武器按钮,2:技能按钮</param>
    public void Init(int id, int type, Perk.SkillInfo data)
    {
        Id = id;
        perkManager = GameUtils.GetModule<PerkManager>();
        m_data = data;

        if (type == 1)
        {
            m_extraCtrl = GetController("wpn");
        }
        else if (type == 2)
        {
            //== 技能==
            pic = asCom.GetChild("pic").asLoader;
            txt = asCom.GetChild("txt").asTextField;
            txt2 = asCom.GetChild("txt2").asTextField;
            masks = asCom.GetChild("mask").asImage;
            anim = asCom.GetTransition("anim");
            m_activate = asCom.GetController("activate");
            efferAct = asCom.GetChild("activate").asGraph;
            efferNoAct = asCom.GetChild("NoActivate").asGraph;

            GameUtils.PlayUiEffect(ref ActioEffObj, efferAct, ActioEffName);
            GameUtils.PlayUiEffect(ref NoActioEffObj, efferNoAct, NoActioEffName);

            UpdataBehave();

            // If the battle UI is still loading, the effect objects are deactivated here, and
            // OutLoading reactivates them later.
            if (GameUtils.BattleUi != null && GameUtils.BattleUi.isLoadingUi)
            {
                InLoading();
            }

            // Both effect graphs start hidden, and the observers reveal them as the skill state
            // requires.
            efferAct.visible = false;
            efferNoAct.visible = false;
        }

        // The virtual button name comes from the perk manager, so perkManager must be assigned
        // before this line runs.
        m_buttonName = perkManager.useSkill.GetkeyNames(id);

        onTouchBegin.Add(touchBeginHandler);
        onTouchEnd.Add(touchEndHandler);
        Register();
    }

    public void InLoading() {
        if (ActioEffObj != null)
        {
            ActioEffObj.wrapTarget.SetActive(false);
        }
        if (NoActioEffObj != null)
        {
            NoActioEffObj.wrapTarget.SetActive(false);
        }
    }

    public void OutLoading() {
        if (ActioEffObj != null)
        {
            ActioEffObj.wrapTarget.SetActive(true);
        }
        if (NoActioEffObj != null)
        {
            NoActioEffObj.wrapTarget.SetActive(true);
        }
    }

    /// <summary>
    /// An Id of 0 or less marks an empty slot. In that case the icon, fill and effects are cleared
    /// and no observers are created. The refresh calls below still run in both cases. CdUpdata runs
    /// before useCounter and CacheCd because both read the m_isCD it sets.
    /// </summary>
    public void ReUpdata(int slotPos) {
        m_data = perkManager.GetInstallSkillInfo(slotPos);

        if (m_Dp != null)
        {
            m_Dp.Dispose();
        }

        if (m_data.Id <= 0)
        {
            pic.url = string.Empty;
            masks.fillAmount = 0f;
            efferAct.visible = false;
            efferNoAct.visible = false;
        }
        else
        {
            pic.url = IconManager.GetUrlByFairyAtals("SkillIcon", StringTool.toString(m_data.Id));
            anim.Play();
            UpdataBehave();
        }
        CdUpdata();
        SetActivateSkillAct();
        useCounter();
        UpdataMp();

        CacheCd();
    }

    /// <summary>
    /// ObserveEveryValueChanged polls the selected value each frame and runs the matching refresh
    /// on change. Changes to CurCd and Mp also re-evaluate the unavailable effect, since both feed
    /// its condition.
    /// </summary>
    private void UpdataBehave()
    {
        m_Dp = new CompositeDisposable();

        m_data.ObserveEveryValueChanged(b => b.CurCd).Subscribe(hp => {
            CdUpdata();
            UpdataEfferNoAct();
        }).AddTo(m_Dp);

        m_data.ObserveEveryValueChanged(b => b.isInUse).Subscribe(hp => {
            SetActivateSkillAct();
        }).AddTo(m_Dp);

        m_data.m_AttrStrategy.ObserveEveryValueChanged(b => b.GetCurAttr().Mp).Subscribe(hp => {
            UpdataMp();
            UpdataEfferNoAct();
        }).AddTo(m_Dp);

        m_data.ObserveEveryValueChanged(b => b.useCounter).Subscribe(hp => {
            useCounter();
        }).AddTo(m_Dp);

        m_data.ObserveEveryValueChanged(b => b.cacheCd).Subscribe(hp => {
            CacheCd();
        }).AddTo(m_Dp);

    }

    /// <summary>
    /// The cached-cooldown fill shows only when the skill is off cooldown and has uses below its
    /// maximum. For example, a cacheCd of 1.5 against a ShowCd of 3 fills half the mask.
    /// </summary>
    private void CacheCd() {
        if (m_data.isInstall)
        {
            if (m_isCD == false && m_data.useCounter < m_data.MaxuseCounter)
            {
                masks.visible = true;
                masks.fillAmount = m_data.cacheCd / m_data.ShowCd;
            }
            else
            {
                masks.visible = false;
            }
        }
    }

    /// <summary>
    /// When CurCd is 0 or less, the cooldown ends: onGoing is cleared and the mask and text are
    /// hidden. Otherwise, the first update of a new cooldown sets onGoing and resets the fill.
    /// After that the fill is CurCd/ShowCd, so a CurCd of 2.5 against a ShowCd of 5 gives 0.5,
    /// shrinking toward 0 as the cooldown runs down.
    /// </summary>
    private void CdUpdata()
    {
        if (m_data.isInstall)
        {
            if (m_data.CurCd <= 0)
            {
                if (m_data.onGoing)
                {
                    m_data.onGoing = false;
                }
                masks.visible = false;
                txt.visible = false;
                m_isCD = false;
            }
            else
            {
                if (m_data.onGoing == false)
                {
                    m_data.onGoing = true;
                    masks.fillAmount = 0;
                }

                masks.visible = true;
                txt.visible = true;
                m_isCD = true;
                masks.fillAmount = (m_data.CurCd / m_data.ShowCd);
                txt.text = StringTool.toString(m_data.CurCd, 1);
            }
        }
    }

    public void SetActivateSkillAct()
    {
        //激活技能
        if (m_data.useType == Perk.SkillUseType.activate)
        {
            efferAct.visible = m_data.isInUse;
        }
    }

    /// <summary>
    /// 更新消耗MP
    /// </summary>
    private void UpdataMp()
    {
        if (m_data.Id > 0)
        {
            //是激活技能而且是激活状态
            if (m_data.useType == Perk.SkillUseType.activate && m_data.isInUse)
            {
                m_isUseMp = false;
            }
            else {
                m_isUseMp = m_data.MpChange > (float)m_data.m_AttrStrategy.GetCurAttr().Mp;
            }
        }
    }

    private void UpdataEfferNoAct() {
        // The skill counts as unavailable when it costs more Mp than is available or is on
        // cooldown. The dark effect then shows and the use-count text hides.
        if (m_isUseMp || m_isCD) {
            efferNoAct.visible = true;
            txt2.visible = false;
        } else {
            efferNoAct.visible = false;
            txt2.visible = true;
        }
    }

    /// <summary>
    /// When the skill is not on cooldown, the text shows useCounter plus one. For example,
    /// useCounter 2 shows "3" off cooldown and "2" during it. The count shows only when useCounter
    /// is at least 0 and MaxuseCounter is at least 1; otherwise the text is blanked, and it is
    /// written only if it is not already empty.
    /// </summary>
    private void useCounter() {
        int useTime = 1;
        if (m_isCD)
        {
            useTime = 0;
        }
        if (m_data.useCounter >= 0 && m_data.MaxuseCounter >= 1)
        {
            txt2.text = StringTool.toString(m_data.useCounter + useTime);
        }
        else if (txt2.text != string.Empty)
        {
            txt2.text = string.Empty;
        }
    }

    private void Register()
    {
        m_Button = new CrossPlatformInputManager.VirtualButton(m_buttonName);

        // Any existing virtual button with this name is unregistered first, so the most recently
        // initialised handler owns the name.
        if (CrossPlatformInputManager.ButtonExists(m_buttonName))
        {
            CrossPlatformInputManager.UnRegisterVirtualButton(m_buttonName);
        }
        CrossPlatformInputManager.RegisterVirtualButton(m_Button);
    }

    public void touchBeginHandler(EventContext _event)
    {
        m_IsPressed = true;
        m_IsPointEnter = true;
        m_Button.Pressed();
    }

    public void touchEndHandler(EventContext _event)
    {
        m_IsPressed = false;

        // Released is only sent when the touch began on this button, which is the point where
        // touchBeginHandler sets m_IsPointEnter.
        if (m_IsPointEnter)
        {
            m_Button.Released();
        }
    }

    public void SetController(int _index)
    {
        // Only type 1 buttons have m_extraCtrl; for other types this call does nothing.
        if (m_extraCtrl != null)
        {
            m_extraCtrl.SetSelectedIndex(_index);
        }
    }
}

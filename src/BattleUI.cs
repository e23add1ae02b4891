/*
 * Runs the main FairyGUI in-game HUD. OnGetComp looks up the package's children, controllers and
 * transitions once, loads the grade, sign-in and one-pay saves, then builds the currency, menu and
 * skill widgets from them. RegisterAllMessages and UnregisterAllMessages attach and detach click
 * handlers and the global "CurrencyChange" and "EnterBattle" events. Player stats reach the bars
 * through UniRx observers, set up once for each distinct Player in OnPlayerInited. Loading and
 * level changes go through InLoading/OutLoading and InLevel/OutLevel, which toggle menus, the heal
 * button and pop-up activity panels. Most of these entry points depend on fields that OnGetComp
 * fills.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using FairyGUI;
using FairyGUI.Utils;
using CSV;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Overrides the UIBase hooks. OnGetComp calls SetParameters before base.OnGetComp, while Init,
/// RegisterAllMessages and UnregisterAllMessages call their base first.
/// </summary>
public class BattleUI : UIBase
{
    //Battle view
    private GObject battleView;
    private GObject settingBtn;
    /// <summary>
    /// Public so other code can reach it; InitActBtn, ReActBtn and RepairAwardComplete switch its
    /// visibility.
    /// </summary>
    public GObject onepayBtn;
    private GObject getBtn;
    private GObject rainBg;

    //Icon for collecting item
    private GObject ItemCollectIcom;

    //player info
    private GObject playerLv;
    /// <summary>
    /// Loader for the deadBg image, made visible only by WeaknessAin's low-hp branch.
    /// </summary>
    private GLoader m_deadBg;

    private GButton PlayerInfo;
    private GButton m_smallBtn;
    private GButton m_reHpBtn;
    private GButton m_BuyBtn;

    /// <summary>
    /// Page 0 while the buttons are active and page 1 otherwise; SwitchBtns sets it and OnGet flips
    /// it.
    /// </summary>
    private Controller btnShow;
    private Controller arrow;
    /// <summary>
    /// Its page index is the HeadAnim value cast to int, and PlayHeadAnim uses the same index into
    /// m_headClips, so the pages and the clip group must share one order.
    /// </summary>
    private Controller m_headClipCtrl;
    private Controller m_layerCtrl;

    //player attribute bar
    private GProgressBar playerHpBar;
    private GProgressBar playerMpBar;
    private GProgressBar playerLvBar;

    //skill bar
    private List<GameButtonHandler> m_skillInfo;

    //head anim playing clip
    private List<GObject> m_headClips;
    /// <summary>
    /// Each value equals the child index in the BottomMenu list, because OnBottomMenu casts the
    /// index to this enum. Reordering the list's children changes which panel each button opens.
    /// </summary>
    public enum BottomMenuType
    {
        Strengthen = 0,
        Sprite = 1,
        Talent = 2,
        Bag = 3,
    }
    /// <summary>
    /// Like BottomMenuType, each value is the TopMenu child index that OnTopMenu casts to this
    /// enum.
    /// </summary>
    public enum TopMenuType
    {
        Grow = 0,
        Daily = 1,
        Charge = 2,
        Shop = 3,
    }
    /// <summary>
    /// Refilled in child order by UpdateBottomMenu; GetBagBtnPos reads entry 3, which is
    /// BottomMenuType.Bag.
    /// </summary>
    private List<GObject> BottomMenu = new List<GObject>(); 
    private List<GObject> TopMenu = new List<GObject>();
    /// <summary>
    /// Numbers written to OnepayUI.m_payId before the first-charge activity opens: GetOnepayui uses
    /// OnepayPop and the one-pay button uses Onepay.
    /// </summary>
    public enum PayId
    {
        ShopFive = 1,
        ShopTen = 2,
        ShopTwenty = 3,
        ShopThirty = 4,
        OnepayPop = 5,
        GrowOne = 6,
        GrowThree = 7,
        GrowSix = 8,
        Onepay = 9,
        ShopFifty = 10,
        ShopNinety = 11,
    }
    /// <summary>
    /// True while the bottom buttons are shown. setBtnMenu writes it only in battle; its
    /// out-of-battle branch reads it and leaves it as it is.
    /// </summary>
    private bool m_BtnMenShowType = true;
    //Item Menu UI

    private List<UniRx.Tuple<GButton, GLoader>> ItemUilist;

    /// <summary>
    /// Item1 to Item4 are the coin, diamond, energy and Vitality labels. RefreshCurrency writes
    /// only the first three, and Item4 goes to Vitality.Instance.
    /// </summary>
    private UniRx.Tuple<GObject, GObject, GObject, GObject> Currency;

    /// <summary>
    /// AddBtn1 to AddBtn4, which itemRegister maps in the same order to COIN, DIAMOND, ENEGY and
    /// VITALITY.
    /// </summary>
    private UniRx.Tuple<GObject, GObject, GObject, GObject> CurrencyAddBtn;

    private GObject m_VitDetail;

    
    //Battle UI Effect
    private Transition m_hideBtn;
    private Transition m_showBtn;
    private Transition m_hideMap;
    private Transition m_showMap;
    private Transition m_weaknessAin;
    private Transition m_coineff;
    private Transition m_diamondeff;
    private Transition m_energyeff;
    /// <summary>
    /// This and m_addhpeff are set to loop in OnGetComp; afterwards Refreshvitality and WeaknessAin
    /// only pause or resume them.
    /// </summary>
    private Transition m_vitdetaileff;
    private Transition m_addhpeff;
    public Transition m_boxeff;
    public Transition m_Level2;
    public Transition m_Level3;

    public GObject m_name;


    private GList m_AttrList;

    private PerkManager perkManager;

    private GList m_BottomMenu;
    private GList m_TopMenu;
    public GObject m_activityflag;
    public GObject m_bagflag;
    public GObject m_talentflag;
    public GObject m_spiritflag;
    public GObject m_strengthenflag;
    public GObject m_growflag;


    private Player _player;

    private ItemManager m_ItemManager;
    private ItemUse m_itemuse;

    public Joystick joystick;

    private MiniMap miniMap;

    private GLabel m_taskLab;

    private CompositeDisposable levelFinishedCom;

    /// <summary>
    /// Last value received through the "EnterBattle" event; InLevel and OutLevel apply it again
    /// through setBtnMenu.
    /// </summary>
    private bool m_isbattle = false;
    
    /// <summary>
    /// Played by InitActBtn out of battle and destroyed once one-pay repair awards 5 or 9 are
    /// claimed.
    /// </summary>
    public FguiWrapper m_firstChargeWrapper;
    private FguiWrapper m_chargeWrapper;
    private GButton m_wishBtn;

    /// <summary>
    /// The three saves and m_Level are read once in OnGetComp. The level observer does not update
    /// m_Level, so GradeFlag sees the level from that moment.
    /// </summary>
    private GradebagSave m_grade;
    private int m_Level;
    private SignInSave m_signin;
    private OnepaySave m_onepay;
    /// <summary>
    /// m_isAuto and m_ishp are one-shot flags that GetOnepayui reads and then always resets to
    /// false; m_ishp is set when hp drops to zero or below.
    /// </summary>
    public bool m_isAuto = false;
    private bool m_ishp = false;
    /// <summary>
    /// Set from outside; GetSignInui opens one login panel and then clears it.
    /// </summary>
    public bool m_login;

    private GObject m_txtHolder;

    public bool isLoadingUi = true;
    
    /// <summary>
    /// The later casts to Joystick, MiniMap and GameButtonHandler (the "attckBtn" and "skillBtn"
    /// items) depend on these registrations.
    /// </summary>
    public override void SetPackageItemExtension()
    {
        GameUtils.SetPackageItemExtension<BattleUI, Joystick>(this);
        GameUtils.SetPackageItemExtension<BattleUI, MiniMap>(this);
        GameUtils.SetPackageItemExtension<BattleUI, GameButtonHandler>(this, "attckBtn");
        GameUtils.SetPackageItemExtension<BattleUI, GameButtonHandler>(this, "skillBtn");
    }

    //is called when a gui and link to it's gameobject,fair will call it one time
    public override void OnGetComp()
    {
        SetParameters(false, false, false, false, false, false, false, 0.0f, UiBgType.Big);
        base.OnGetComp();

        //Battle view

        battleView = mainComp;
        btnShow = mainComp.GetController("btnShow");
        arrow = mainComp.GetController("arrow");
        settingBtn = mainComp.GetChild("settingBtn");
        onepayBtn = mainComp.GetChild("onepayBtn");
        PlayerInfo = mainComp.GetChild("PlayerInfo").asButton;
        m_smallBtn = mainComp.GetChild("small").asButton;
        m_reHpBtn = mainComp.GetChild("AddHp").asButton;
        m_BuyBtn = mainComp.GetChild("buy").asButton;
        getBtn = mainComp.GetChild("getbtn").asButton;
        playerHpBar = PlayerInfo.asCom.GetChild("hp") as GProgressBar;
        playerMpBar = PlayerInfo.asCom.GetChild("mp") as GProgressBar;
        playerLvBar = PlayerInfo.asCom.GetChild("exp") as GProgressBar;
        playerLv = PlayerInfo.asCom.GetChild("level");
        m_name = mainComp.GetChild("name").asButton;
        rainBg = mainComp.GetChild("rain");
        m_taskLab = mainComp.GetChild("task").asLabel;
        m_wishBtn = mainComp.GetChild("wishBtn").asButton;
        m_txtHolder = mainComp.GetChild("txtHolder");
        m_hideBtn = mainComp.GetTransition("HideBtn");
        m_showBtn = mainComp.GetTransition("ShowBtn");
        m_hideMap = mainComp.GetTransition("HideMap");
        m_showMap = mainComp.GetTransition("ShowMap");
        m_weaknessAin = mainComp.GetTransition("weaknessAin");
        m_coineff = mainComp.GetTransition("coineff");
        m_diamondeff = mainComp.GetTransition("diamondeff");
        m_energyeff = mainComp.GetTransition("energyeff");
        m_boxeff = mainComp.GetTransition("boxeff");
        m_Level2 = mainComp.GetTransition("Level2");
        m_Level3 = mainComp.GetTransition("Level3");
        m_vitdetaileff = mainComp.GetTransition("vitdetaileff");
        // With times set to -1 the FairyGUI transition loops with no limit; WeaknessAin and
        // Refreshvitality only pause and unpause it.
        m_vitdetaileff.SetAutoPlay(true, -1, 0);
        m_addhpeff = mainComp.GetTransition("addhpeff");
        m_addhpeff.SetAutoPlay(true, -1, 0);

        // The cast holds only because SetPackageItemExtension registered Joystick for this package
        // item.
        joystick = (Joystick)mainComp.GetChild("joyStick");
        joystick.Init();
        
        m_deadBg = mainComp.GetChild("weaknessLoader").asLoader;
        m_deadBg.url = "FairyGUI/Bg/deadBg";
        m_deadBg.visible = false;

        miniMap = (MiniMap)mainComp.GetChild("miniMap");
        // In test mode the mini map is hidden, but it is still assigned so GetMiniMap returns it.
        if (GameManager.Instance.IsTest)
        {
            miniMap.visible = false;
        }

        m_BottomMenu = mainComp.GetChild("BottomMenu").asList;
        m_TopMenu = mainComp.GetChild("TopMenu").asList;
        m_headClips = GameUtils.GetGroup(PlayerInfo, "headClips");
        m_headClipCtrl = PlayerInfo.GetController("headClipCtrl");
        m_layerCtrl = mainComp.GetController("layerCtrl");
        
        m_ItemManager = GameUtils.ItemMgr;
        perkManager = GameUtils.GetModule<PerkManager>();
        m_itemuse = m_ItemManager.m_itemUse;
        levelFinishedCom = new CompositeDisposable();
        ItemCollectIcom = mainComp.GetChild("ItemCollectIcom");
        m_firstChargeWrapper = new FguiWrapper(mainComp.GetChild("shouchongtx").asGraph, "VFX_UI_ShouChong");
        m_chargeWrapper = new FguiWrapper(mainComp.GetChild("chongzhitx").asGraph, "VFX_UI_ChongZhi");
        m_grade = GradebagSave.Loads();
        m_signin = SignInSave.Loads();
        m_onepay = OnepaySave.Loads();
        // The hero's level is copied once here for GradeFlag.
        m_Level = (GameUtils.Hero.m_AttrStrategy.m_AttrBuilder.m_RoleAttr as PlayerAttr).m_Level;
        // Refreshes the sign-in save against TimeTool.CutTime. This must happen before ItemUiInit,
        // because UpdateTopMenu calls SigninFlag, which reads todayCan.
        m_signin.ReToday(GetCutTime());
        // ItemUiInit runs after the saves and m_Level are loaded, since its top-menu pass
        // evaluates GradeFlag and SigninFlag; InItSkill needs perkManager, which is set above.
        ItemUiInit();
        RefreshCurrency();
        InItSkill();
        UpdateWishBtn(false);
    }

    /// <summary>
    /// True hides the button and the first-charge effect. False makes the button fully transparent
    /// through alpha 0 and visible only while the prize flag in a freshly loaded OnepaySave is
    /// unset, and then plays the effect.
    /// </summary>
    public void InitActBtn(bool _inBattle)
    {
        if (_inBattle)
        {
            onepayBtn.visible = false;
            m_firstChargeWrapper.HideEffect();
        }
        else
        {
            onepayBtn.alpha = 0;
            bool opflag = OnepaySave.Loads().isOnepayPrize;
            onepayBtn.visible = !opflag;
            if (!opflag)
            {
                GameUtils.PlayUiEffect(ref m_firstChargeWrapper);
            }
        }
        
    }
    public void ReActBtn()
    {
        onepayBtn.visible = false;
    }

    /// <summary>
    /// In debug builds the debug panel opens right away. SetExclamation is then registered for the
    /// Strengthen notify node so the strengthen badge follows its state.
    /// </summary>
    public override void Init()
    {
        base.Init();
        if (GameManager.Instance.isDebug)
            OnClickDebugBtn();
        
        
        NotifyMgr.Instance.Register(NotifyMgr.Nodes((int)NotifyMgr.NodeId.Strengthen, false, false, SetExclamation));
        RefreName();
    }

    public void RefreName()
    {
        m_name.asButton.title = SaveManager.Instance.GetName();
    }
    /// <summary>
    /// itemRegister adds the currency add-button handlers here; OutLoading calls it again.
    /// </summary>
    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        settingBtn.onClick.Add(OnClickSettingBtn);
        onepayBtn.onClick.Add(OnClickOnepayBtn);
        PlayerInfo.onClick.Add(UpAttrDetailUI);
        getBtn.onClick.Add(OnGet);
        m_name.onClick.Add(AmendName);
        vp_GlobalEvent.Register("CurrencyChange", RefreshCurrency);
        vp_GlobalEvent<bool>.Register("EnterBattle", OnEnterBattle);
        itemRegister();
    }

    /// <summary>
    /// onClick.Clear removes every listener on these objects, including the lambda that VitDetails
    /// added to m_VitDetail.
    /// </summary>
    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        settingBtn.onClick.Clear();
        onepayBtn.onClick.Clear();
        PlayerInfo.onClick.Clear();
        getBtn.onClick.Clear();
        m_VitDetail.onClick.Clear();
        m_name.onClick.Clear();
        vp_GlobalEvent.Unregister("CurrencyChange", RefreshCurrency);
        vp_GlobalEvent<bool>.Unregister("EnterBattle", OnEnterBattle);
        itemUnRegister();
    }

    /// <summary>
    /// Clears the loading-UI effect, reapplies the last battle state to the bottom menu and
    /// refreshes the heal button's count.
    /// </summary>
    public void InLevel()
    {
        ObjLoadManager.DeleteLoadUiEff(); 
        setBtnMenu(m_isbattle);
        BtnUnlock();
        UpReHpBtn();
    }
    
    /// <summary>
    /// Does the same as InLevel apart from the loading effect, then updates the low-vitality effect
    /// from the saved vitality.
    /// </summary>
    public void OutLevel()
    {
        setBtnMenu(m_isbattle);
        BtnUnlock();
        UpReHpBtn();
        Refreshvitality();
    }

    public void AmendName()
    {
        GameUtils.UiMgr.LoadUI<SettingUI>();
    }

    private void GuideLoading()
    {
        
    }
    /// <summary>
    /// Marks the HUD as loading, hides the charge effect, tells each skill handler and broadcasts
    /// the global "GuideLoading" event.
    /// </summary>
    public void InLoading()
    {
        isLoadingUi = true;
        m_chargeWrapper.HideEffect();
        for (int i = 0; i < m_skillInfo.Count; i++)
        {
            m_skillInfo[i].InLoading();
        }
        vp_GlobalEvent.Send("GuideLoading");
    }

    /// <summary>
    /// Order matters: GetOnepayui reads and then resets m_isAuto and m_ishp, GetSignInui consumes
    /// m_login, and Reset makes the heal button match tower mode.
    /// </summary>
    public void OutLoading()
    {
        itemRegister();
        isLoadingUi = false;
        GetOnepayui();
        GetSignInui();
        for (int i = 0; i < m_skillInfo.Count; i++)
        {
            m_skillInfo[i].OutLoading();
        }
        RepairPay();
        Reset();
    }

    private void Reset()
    {
        if(GameUtils.InTower){
            m_reHpBtn.visible = false;
        }else{
            m_reHpBtn.visible = true;
        }
    }

    /// <summary>
    /// The first-charge pop-up opens only when chapter data exists, the chapter was not just
    /// entered, the run was not auto, one-pay is not done, hp reached zero and the player is not in
    /// battle. For example, dying in chapter 3 and returning outside battle shows it with
    /// PayId.OnepayPop. The charge effect is replayed on every call.
    /// </summary>
    public void GetOnepayui()
    {
        GameUtils.PlayUiEffect(ref m_chargeWrapper);
        if (ChapterUI.m_chapterData != null && !ChapterUI.m_isEnter && !m_isAuto && !m_onepay.isOnepay && m_ishp && !GameUtils.InBattle)
        {
            // Only chapter ids 1 to 5 qualify.
            if (ChapterUI.m_chapterData.id == 1 || ChapterUI.m_chapterData.id == 2 ||
                ChapterUI.m_chapterData.id == 3
                || ChapterUI.m_chapterData.id == 4 || ChapterUI.m_chapterData.id == 5)
            {
                OnepayUI.m_payId = (int)PayId.OnepayPop;
                GameUtils.ShowActUI(ActivitySpace.Activitys.FirstCharge);
            }
        }

        // These three flags are cleared whether or not the pop-up appeared, so each death can
        // trigger at most one check.
        ChapterUI.m_isEnter = false;
        m_isAuto = false;
        m_ishp = false;

    }

    /// <summary>
    /// Opens at most one panel per login, in priority order: the DragonBoat activity (also showing
    /// the grow badge) if its data exists, else TowerBuyUI once level_1_1 is unlocked, else the
    /// MorrowAward activity. Each branch clears m_login.
    /// </summary>
    public void GetSignInui()
    {
        if (m_login)
        {
            if (GameUtils.GetModule<ActivityManager>().GetActivityData(ActivitySpace.Activitys.DragonBoat) != null)
            {
                m_login = false;
                m_growflag.visible = true;
                GameUtils.ShowActUI(ActivitySpace.Activitys.DragonBoat);
                return;
            }
            if(GameUtils.GetModule<GuideManager>().m_save.GetUnlock(GuideSpace.GuideSave.Unlock.level_1_1))
            {          
                m_login = false;
                GameUtils.UiMgr.LoadUI<TowerBuyUI>();
            }else{
                m_login = false;
                GameUtils.ShowActUI(ActivitySpace.Activitys.MorrowAward);
            }
        }
    }

    public void RepairPay()
    {
        RepairAwardSys.Instance.RepairBegin();
    }
    /// <summary>
    /// Handler for the global "EnterBattle" event; the value is stored so InLevel and OutLevel can
    /// apply it again later.
    /// </summary>
    private void OnEnterBattle(bool isbattle)
    {
        m_isbattle = isbattle;
        setBtnMenu(isbattle);
    }

    private void BtnUnlock()
    {
        
    }
    /// <summary>
    /// Builds the currency tuples that itemRegister and RefreshCurrency later dereference, so it
    /// must run before either one. It hides the small and buy buttons and builds both menus.
    /// </summary>
    private void ItemUiInit()
    {      
        ///////////Currency Menu UI//////////////////////////////////////////////////////////
        CurrencyAddBtn = new UniRx.Tuple<GObject, GObject, GObject, GObject>(mainComp.GetChild("AddBtn1"),
                mainComp.GetChild("AddBtn2"),
                mainComp.GetChild("AddBtn3"),
                mainComp.GetChild("AddBtn4"));

        Currency = new UniRx.Tuple<GObject, GObject, GObject, GObject>(
                mainComp.GetChild("coin"),
                mainComp.GetChild("diamond"),
                mainComp.GetChild("energy"),
                mainComp.GetChild("Vitality"));
        Vitality.Instance.InitUiVitality(Currency.Item4);
        m_smallBtn.visible = false;
        m_BuyBtn.visible = false;
        VitDetails();//Vitality

        UpReHpBtn();

        UpdateBottomMenu();
        UpdateTopMenu();
    }

    /// <summary>
    /// A click shows Vitality's refill-time text on page 1 of "showInfo" and restarts a one-shot
    /// 1-second timer that returns to page 0. Removing the old timer first means repeated clicks
    /// extend the display: clicks at 0s and 0.6s reset the page at 1.6s.
    /// </summary>
    public void VitDetails()
    {
        m_VitDetail = mainComp.GetChild("VitDetail");
        var VitDetailType = m_VitDetail.asCom.GetController("showInfo");
        Timer.TimerProc tip = null;
        m_VitDetail.onClick.Add(() =>
        {
            m_VitDetail.asButton.title = Vitality.Instance.GetReplyMaxVitalityTiem();
            VitDetailType.SetSelectedIndex(1);
            Timer.Instance.Remove(tip);
            tip = Timer.Instance.Add(1.0f, 1, () =>
            {
                VitDetailType.SetSelectedIndex(0);
            });
        });
    }

    /// <summary>
    /// Shows the count of item entity 4 against its maxStack, both as the title and as the icon's
    /// fill; 3 of 5 gives "3/5" and a fill of 0.6. The click handler is cleared before it is added
    /// so repeated refreshes do not stack it, and a successful ReHp refreshes the display again.
    /// </summary>
    public void UpReHpBtn()
    {
        GLoader reHpIconLoader = m_reHpBtn.asCom.GetChild("icon") as GLoader;
        GButton btnBtn = m_reHpBtn;
        ItemEntity items = m_ItemManager.GetItemEntity(4);
        btnBtn.title = string.Format("{0}/{1}", items.Count, items.Data.maxStack);
        reHpIconLoader.fillAmount = (float) items.Count/(float) items.Data.maxStack;
        btnBtn.onClick.Clear();
        btnBtn.onClick.Add(() => { m_itemuse.ReHp((bool isok) =>
        {
            if (isok){
                UpReHpBtn();
            }
        }); });
    }
    private void itemRegister(){
        // The coin add button is disabled and hidden only when the player is both in battle and in
        // a tower; being in battle alone leaves it usable.
        CurrencyAddBtn.Item1.enabled = !GameUtils.InBattle || !GameUtils.InTower;
        CurrencyAddBtn.Item1.visible = !GameUtils.InBattle || !GameUtils.InTower;
        CurrencyAddBtn.Item1.onClick.Add(() => OnAddCurrency(AssetType.COIN));
        CurrencyAddBtn.Item2.onClick.Add(() => OnAddCurrency(AssetType.DIAMOND));
        CurrencyAddBtn.Item3.onClick.Add(() => OnAddCurrency(AssetType.ENEGY));
        CurrencyAddBtn.Item4.onClick.Add(() => OnAddCurrency(AssetType.VITALITY));
    }
    private void itemUnRegister()
    {
        CurrencyAddBtn.Item1.onClick.Clear();
        CurrencyAddBtn.Item2.onClick.Clear();
        CurrencyAddBtn.Item3.onClick.Clear();
        CurrencyAddBtn.Item4.onClick.Clear();
    }

    /// <summary>
    /// Clears the list and rebuilds it from m_BottomMenu's children so that list index, child index
    /// and BottomMenuType stay aligned.
    /// </summary>
    public void UpdateBottomMenu()
    {
        BottomMenu.Clear();
        for (int i = 0; i < m_BottomMenu.numChildren; i++)
        {
            OnBottomMenu(i,m_BottomMenu.GetChildAt(i));
        }
    }

    /// <summary>
    /// Hides each badge and keeps it in the matching flag field. Handlers are cleared before they
    /// are added so a rebuild does not open a panel twice; children beyond Bag are stored without a
    /// handler.
    /// </summary>
    private void OnBottomMenu(int id,GObject go)
    {
        var menu_com = go.asCom;
        GLoader iconLoader = menu_com.GetChild("icon") as GLoader;
        GImage flagImage = menu_com.GetChild("flag").asImage;
        GButton Btn = go.asButton;
        flagImage.visible = false;
        BottomMenu.Add(go);
        switch ((BottomMenuType)id)
        {
            case BottomMenuType.Talent:
                Btn.onClick.Clear();
                Btn.onClick.Add(() =>
                {
                    GameUtils.UiMgr.LoadSubPanel(UiType.TalentUI,0);
                });
                m_talentflag = flagImage;
                break;
            case BottomMenuType.Sprite:
                Btn.onClick.Clear();
                Btn.onClick.Add(() =>
                {
                    GameUtils.UiMgr.LoadSubPanel(UiType.SpriteUI,0);
                });
                m_spiritflag = flagImage;
                break;
            case BottomMenuType.Bag:
                Btn.onClick.Clear();
                Btn.onClick.Add(() =>
                {
                    GameUtils.UiMgr.LoadSubPanel(UiType.PlayerUI, 1);
                });
                m_bagflag = flagImage;
                break;
            case BottomMenuType.Strengthen:
                Btn.onClick.Clear();
                Btn.onClick.Add(() =>
                {
                    GameUtils.UiMgr.LoadSubPanel(UiType.StrengthenUI,0);
                });
                m_strengthenflag = flagImage;
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// In battle, isShow true hides the buttons and false shows them, recording the state in
    /// m_BtnMenShowType. Out of battle the show transition replays only if the buttons were last
    /// hidden. Either show path turns the talent badge on when the current weapon type has talent
    /// points, and neither path turns it off.
    /// </summary>
    private void setBtnMenu(bool isShow)
    {
        if(GameUtils.InBattle){
            if (isShow)
            {
                m_hideBtn.Play();
                m_BtnMenShowType = false; 
                
            }
            else
            {
                m_showBtn.Play();
                m_BtnMenShowType = true; 
                if(SaveManager.Instance.GetTalentPoint(TalentInfo.m_wpnType) > 0){
                    m_talentflag.visible = true;
                }
                
            } 
        }else{
            if (!m_BtnMenShowType)
            {
                m_showBtn.Play();
                if (SaveManager.Instance.GetTalentPoint(TalentInfo.m_wpnType) > 0)
                {
                    m_talentflag.visible = true;
                }
            }
        }
    }

    /// <summary>
    /// Each label is rewritten from item counts 1, 2 and 3, and its pulse effect plays only if the
    /// text changed. A coin label going from "100" to "120" plays coineff, while an unchanged count
    /// plays nothing.
    /// </summary>
    public void RefreshCurrency()
    {
        var text = Currency.Item1.text;
        Currency.Item1.text = StringTool.toString(m_ItemManager.GetItemCount(1));
        if (text != Currency.Item1.text)
        {
            m_coineff.Play();
        }

        text = Currency.Item2.text;
        Currency.Item2.text = StringTool.toString(m_ItemManager.GetItemCount(2));
        if (text != Currency.Item2.text)
        {
            m_diamondeff.Play();
        }

        text = Currency.Item3.text;
        Currency.Item3.text = StringTool.toString(m_ItemManager.GetItemCount(3));
        if (text != Currency.Item3.text)
        {
            m_energyeff.Play();
        }
    }

    //Add to some Asset
    private void OnAddCurrency(AssetType tyee)
    {
        switch (tyee)
        {
            case AssetType.COIN:
                GameUtils.ShowConfirmBox($"   [size=35]用[color=#FAB20A]20[/color]{IconManager.GetCurrencyRichTextUrl(AssetType.ENEGY)}兑换[color=#FAB20A]100[/color]{IconManager.GetCurrencyRichTextUrl(AssetType.COIN)}[/size] \n [size=30][color=#967F5C](金币只能在关卡中使用)[/color][/size]"
                    ,(bool succ) =>
                    {
                        if (succ)
                        {
                            int enegy = GameUtils.GetCurrency(AssetType.ENEGY);
                            if (enegy >= 20)
                            {
                                GameUtils.SetCurrency(AssetType.ENEGY, -20);
                                GameUtils.SetCurrency(AssetType.COIN, 100);
                            }
                            else
                            {
                                GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 5);

                            }
                        }
                    },"确定","取消");
                break;
            case AssetType.DIAMOND:
                GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 6);
                break;
            case AssetType.ENEGY:
                GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 5);
                break;
            case AssetType.VITALITY:
                GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 7);
                break;
        }    
    }

    public GButton GetSmall()
    {
        return m_smallBtn;
    }

    public GButton GetBuy()
    {
        return m_BuyBtn;
    }
    /// <summary>
    /// The identity check stops a second call with the same player from subscribing the observers
    /// twice.
    /// </summary>
    public void OnPlayerInited(Player player)
    {
        if (_player == player)
            return;
        _player = player;
        StartObservePlayer();
        GameUtils.GetModule<TaskManager>().InitSavedData();
    }

    /// <summary>
    /// UniRx ObserveEveryValueChanged checks the selector each frame and emits the first value plus
    /// every change, so the bars fill at once and then follow the stats. AddTo(_player) ties each
    /// subscription to the player's lifetime. Hp changes also re-run WeaknessAin.
    /// </summary>
    public void StartObservePlayer()
    {
        _player.ObserveEveryValueChanged(b => b.GetCurAttr().Hp).Subscribe(hp =>
        {
            OnRefreshHp(hp, _player.GetCurAttr().MaxHp);
            WeaknessAin();
        }).AddTo(_player);
        _player.ObserveEveryValueChanged(b => b.GetCurAttr().Mp).Subscribe(mp =>
        {
            OnRefreshMp(mp, _player.GetCurAttr().MaxMp);
        }).AddTo(_player);
        _player.ObserveEveryValueChanged(b => b.m_PlayeAttrStrategy.Attr.m_Exp).Subscribe(exp =>
        {
            OnRefreshExp(exp, _player.m_PlayeAttrStrategy.Attr.m_nextMaxExp);
        }).AddTo(_player);
        _player.ObserveEveryValueChanged(b => b.m_PlayeAttrStrategy.Attr.m_Level).Subscribe(lv =>
        {
            playerLv.text = StringTool.toString(lv);
        }).AddTo(_player);
    }
    
    /// <summary>
    /// Max is set before the 0.1-second tween so the bar is filled relative to the new maximum; hp
    /// at or below zero sets m_ishp for GetOnepayui.
    /// </summary>
    public void OnRefreshHp(float _curHp, float _totalHp)
    {
        playerHpBar.max = _totalHp;
        playerHpBar.TweenValue(_curHp, 0.1f);
        if (_curHp <= 0)
        {
            m_ishp = true;
        }
    }

    public void OnRefreshMp(float _curMp, float _totalMp)
    {
        playerMpBar.max = _totalMp;
        playerMpBar.TweenValue(_curMp, 0.1f);
    }

    public void OnRefreshExp(float _curExp, float _totalExp)
    {
        playerLvBar.max = _totalExp;
        playerLvBar.TweenValue(_curExp, 0.1f);
    }

    /// <summary>
    /// Handler i is paired with installed skill i from PerkManager. Index 0 is set up with type 1
    /// and the others with type 2, then ResetSkill applies the current weapon.
    /// </summary>
    public void InItSkill()
    {
        //获取节点
        List<GObject> objs = GameUtils.GetGroup(mainComp, "skills");
        m_skillInfo = new List<GameButtonHandler>();
        for (int i = 0; i < objs.Count; i++)
        {
            GameButtonHandler handler = (GameButtonHandler)objs[i].asCom;
            Perk.SkillInfo skill = perkManager.GetInstallSkillInfo(i);
            if (i == 0)
            {
                handler.Init(i, 1, skill);
            }
            else
            {
                handler.Init(i, 2, skill);
            }
            m_skillInfo.Add(handler);
        }
        ResetSkill();
    }

    /// <summary>
    /// The first handler's controller page is the weapon Type minus one, so Type 1 selects page 0.
    /// The others are refreshed by index, and "SkillChanged" is broadcast afterwards.
    /// </summary>
    public void ResetSkill()
    {
        WeaponData data = PlayerEquipMgr.Instance.CurWpn;
        m_skillInfo[0].SetController(data.Type - 1);
        for (int i = 1; i < m_skillInfo.Count; i++)
        {
            m_skillInfo[i].ReUpdata(i);
        }
        vp_GlobalEvent.Send("SkillChanged");
    }

    private void OnClickDebugBtn()
    {
        GameUtils.UiMgr.LoadUI<DebugUI>();
    }

    /// <summary>
    /// Flips btnShow between page 0 and page 1.
    /// </summary>
    public void OnGet()
    {
        btnShow.SetSelectedIndex(btnShow.selectedIndex == 0 ? 1: 0);
    }

    public void SwitchBattleView(bool _active)
    {
        battleView.visible = _active;
    }
    
    private void OnClickChargeBtn()
    {
        GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI,6);
    }
    
    private void OnClickShopBtn()
    {
        GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI,0);
    }

    private void OnClickOnepayBtn()
    {
        OnepayUI.m_payId = (int)PayId.Onepay;
        GameUtils.ShowActUI(ActivitySpace.Activitys.FirstCharge);
    }
    
    /// <summary>
    /// Calls GameUtils.Times(0) before opening SettingUI and hides the whole battle view.
    /// </summary>
    private void OnClickSettingBtn()
    {
        if (GameUtils.InBattle)
        {
            GameUtils.Times(0);
        }
        GameUtils.Times(0);
        GameUtils.UiMgr.LoadUI<SettingUI>();
        battleView.visible = false;
    }

    /// <summary>
    /// Calls Times(0) while the confirm box is open and Times(1) after either answer. On yes the
    /// caller's callback runs first, and when in battle RoomManager.Quit is deferred to the next
    /// frame through Observable.NextFrame.
    /// </summary>
    public void ShowSwitchMapPanel(string _mapId, Action<bool> _cb)
    {
        GameUtils.Times(0);
        GameUtils.ShowConfirmBox("是否返回彩虹村？",
            (succ) =>
            {
                if (succ)
                {
                    _cb(true);
                    if (GameUtils.InBattle)
                    {
                        Observable.NextFrame()
                        .Subscribe( _ =>
                        {
                            GameUtils.GetModule<RoomManager>().Quit();
                        });
                    }
                    GameUtils.Times(1);
                }
                else
                {
                    _cb(false);
                    GameUtils.Times(1);
                }
            },"确定","取消");
    }

    /// <summary>
    /// Same flow as ShowSwitchMapPanel, except that a yes in battle advances TowerSys to the next
    /// game scene on the next frame.
    /// </summary>
    public void ShowNextTower(string _mapId, Action<bool> _cb)
    {
        GameUtils.Times(0);
        GameUtils.ShowConfirmBox("是否进入下一层关卡？",  
            (succ) =>
            {
                if (succ)
                {
                    _cb(true);
                    if (GameUtils.InBattle)
                    {
                        Observable.NextFrame()
                        .Subscribe( _ =>
                        {
                            Singleton<TowerSys>.Instance.UpdateGameScene();
                        });
                    }
                    GameUtils.Times(1);
                }
                else
                {
                    _cb(false);
                    GameUtils.Times(1);
                }
            },"确定","取消");
    }

    public MiniMap GetMiniMap()
    {
        return miniMap;
    }

    /// <summary>
    /// Also broadcasts "EnterBattle" with the opposite value. Showing the map therefore reaches
    /// OnEnterBattle with false, which shows the buttons when in battle.
    /// </summary>
    public void SwitchMiniMapShow(bool isShow)
    {
        if (isShow)
        {
            m_showMap.Play();
        }
        else
        {
            m_hideMap.Play();
        }
        vp_GlobalEvent<bool>.Send("EnterBattle",!isShow);
    }
    //Controll btns active
    public void SwitchBtns(bool _active)
    {
        btnShow.SetSelectedIndex(_active ? 0 : 1);
        arrow.SetSelectedIndex(_active ? 0 : 1);
        
        if (_active)
        {
            GameUtils.PlayUiEffect(ref m_chargeWrapper);
        }   
        else
        {
            m_chargeWrapper.HideEffect();
        }
        InitActBtn(!_active);

    }

    /// <summary>
    /// Returns the screen-space centre of the Bag button: a top-left of (100, 900) and a size of
    /// 80×80 give (140, 940). UpdateBottomMenu must have stored at least four children first.
    /// </summary>
    public Vector2 GetBagBtnPos()
    {
        GObject btn = BottomMenu[3];
        var screenpos = GameUtils.UiPosToScreenPos(btn);
        var collectBtnPos = new Vector2(screenpos.x + btn.width / 2,screenpos.y + btn.height / 2);
        return collectBtnPos;
    }

    public Vector2 GetTxtHolderPos()
    {
        return GameUtils.UiPosToScreenPos(m_txtHolder);
    }

    private void UpAttrDetailUI()
    {
        GameUtils.UiMgr.LoadSubPanel(UiType.PlayerUI,0);
    }

    public void SwitchRainBg(bool _active)
    {
        rainBg.visible = _active;
    }

    /// <summary>
    /// Loads the item's icon and places it over the world object. Unity screen y starts at the
    /// bottom while FairyGUI's starts at the top, so y is flipped (a height of 1080 and y of 200
    /// give 880) before converting to GRoot local space. The icon then tweens to (0,0) in 0.5s, and
    /// a matching 0.5s timer refreshes the currency and hides it.
    /// </summary>
    public void ItemCollectIcoms(int itemId, Transform obj)
    {

        Items.line data = Items.getline(itemId);
        ItemCollectIcom.asLoader.url = IconManager.GetUrlByFairyAtals(data.atlas, data.icon);
        Vector3 screenPos = Camera.main.WorldToScreenPoint(obj.position);
        ItemCollectIcom.visible = true;
        screenPos.y = Screen.height - screenPos.y;
        ItemCollectIcom.position = GRoot.inst.GlobalToLocal(screenPos);
        ItemCollectIcom.TweenMove(Vector2.zero, 0.5f);
        Timer.Instance.Add(0.5f, 1, ()=>
        {
            RefreshCurrency();
            ItemCollectIcom.visible = false;
        
        }); 
    }
    /// <summary>
    /// The title changes only when showing, so hiding keeps the previous text.
    /// </summary>
    public void ShowTask(bool _active, string _txt = null)
    {
        m_taskLab.visible = _active;
        if (_active)
        {
            m_taskLab.title = _txt;
        }
    }

    public void UpdateTask(string _txt)
    {
        m_taskLab.title = _txt;
    }
    /// <summary>
    /// Behaves the same as ShowTask.
    /// </summary>
    public void Show(bool _active, string _txt=null)
    {
        m_taskLab.visible = _active;
        if (_active)
        {
            m_taskLab.title = _txt;
        }
    }

    /// <summary>
    /// _well must be non-null whenever _active is true. A maxed well disables the button. Otherwise
    /// the title shows the count of item 10004, and the button is enabled only when that count is
    /// above zero. The "tween" transition loops while enabled, and onClick.Set replaces any earlier
    /// handler.
    /// </summary>
    public void UpdateWishBtn(bool _active, WishingWell _well=null)
    {
        m_wishBtn.visible = _active;
        if (_active)
        {
            var isMax = _well.IsMax();
            if (isMax)
            {
                m_wishBtn.title = "今日许愿次数已满";
                m_wishBtn.enabled = false;
            }
            else
            {
                var num = GameUtils.ItemMgr.GetItemCount(10004);
                m_wishBtn.title = $"许愿X{num}";
                m_wishBtn.enabled = num > 0;
            }

            if (m_wishBtn.enabled)
            {
                m_wishBtn.GetTransition("tween")
                .Play(-1, 0, null);
            }
            else
            {
                m_wishBtn.GetTransition("tween")
                .Stop();
            }
            
            
            m_wishBtn.onClick.Set(()=>
            {
                _well.DoCoinFly();
            });
        }
        else
        {
            m_wishBtn.onClick.Clear();
        }
    }
    
    /// <summary>
    /// The controller page and clip index both come from the enum's int value. Idle returns early
    /// if the clip is already playing, and otherwise loops, since times 0 means endless in
    /// FairyGUI. KnockDown and Up play once, then their end listener returns to Idle and clears
    /// itself so the listener cannot pile up.
    /// </summary>
    public void PlayHeadAnim(HeadAnim _anim)
    {
        int index = (int)_anim;
        m_headClipCtrl.SetSelectedIndex((int) _anim);
        GMovieClip clip = m_headClips[index].asMovieClip;
        switch (_anim)
        {
            case HeadAnim.Idle:
                if (clip.playing)
                {
                    return;
                }
                clip.SetPlaySettings(0, -1, 0, -1);
                break;
            case HeadAnim.KnockDown:
                clip.SetPlaySettings(0, -1, 1, -1);
                clip.playing = true;
                clip.onPlayEnd.Add(()=>
                {
                    PlayHeadAnim(HeadAnim.Idle);
                    clip.onPlayEnd.Clear();
                });
                break;
            case HeadAnim.Up:
                clip.SetPlaySettings(0, -1, 1, -1);
                clip.playing = true;
                clip.onPlayEnd.Add(()=>
                {
                    PlayHeadAnim(HeadAnim.Idle);
                    clip.onPlayEnd.Clear();
                });
                break;
            default:
                break;
        }
        
    }

    public void DestroyFirstChargeEffect()
    {
        GameUtils.DestroyUiEffect(ref m_firstChargeWrapper, false);
    }

    /// <summary>
    /// Rebuilds TopMenu in child order so the indexes match TopMenuType.
    /// </summary>
    public void UpdateTopMenu()
    {
        TopMenu.Clear();
        for (int i = 0; i < m_TopMenu.numChildren; i++)
        {
            OnTopMenu(i,m_TopMenu.GetChildAt(i));
        }
    }
    /// <summary>
    /// The Daily badge shows when a grade reward or today's sign-in is available; the Shop badge is
    /// always shown, Charge's is always hidden, and Grow's starts hidden and is kept in m_growflag
    /// for GetSignInui.
    /// </summary>
    private void OnTopMenu(int id,GObject go)
    {
        var menu_com = go.asCom;
        GLoader iconLoader = menu_com.GetChild("icon") as GLoader;
        GButton Btn = go.asButton;
        TopMenu.Add(go);
        switch ((TopMenuType)id)
        {
            case TopMenuType.Grow:
                Btn.onClick.Clear();
                Btn.onClick.Add(() =>
                {
                    GameUtils.ShowActUI(ActivitySpace.Activitys.GrowthAward);
                });
                GImage flaggrow = menu_com.GetChild("flag").asImage;
                flaggrow.visible = false;
                m_growflag = flaggrow;
                break;
            case TopMenuType.Daily:
                Btn.onClick.Clear();
                Btn.onClick.Add(() =>
                {
                    GameUtils.ShowActUI(ActivitySpace.Activitys.SignIn);
                });
                GImage flagDaily = menu_com.GetChild("flag").asImage;
                m_activityflag = flagDaily;
                if(GradeFlag() || SigninFlag()){
                    flagDaily.visible = true;
                }else{
                    flagDaily.visible = false;
                }
                break;
            case TopMenuType.Charge:
                Btn.onClick.Clear();
                Btn.onClick.Add(() =>
                {
                    OnClickChargeBtn();
                });
                GImage flagCharge = menu_com.GetChild("flag").asImage;
                flagCharge.visible = false;
                break;
            case TopMenuType.Shop:
                Btn.onClick.Clear();
                Btn.onClick.Add(() =>
                {
                    OnClickShopBtn();
                });
                GImage flagShop = menu_com.GetChild("flag").asImage;
                flagShop.visible = true;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// The threshold depends on max hp: up to 300 gives 0.2, up to 1000 gives 0.15, and anything
    /// higher gives 0.1, so a max hp of 800 gives 0.15. When CurHp is below it, the weakness
    /// overlay shows and the heal-button effect resumes; otherwise both stop.
    /// </summary>
    public void WeaknessAin()
    {
        float HpPercentage = 0.2f;
        float maxHp = (float)_player.GetCurAttr().MaxHp;
        if (maxHp <= 300)
        {
            HpPercentage = 0.2f;
        }
        else if (maxHp <= 1000)
        {
            HpPercentage = 0.15f;
        }
        else
        {
            HpPercentage = 0.1f;
        }
        if ((float)_player.GetCurAttr().CurHp < HpPercentage)
        {
            m_deadBg.visible = true;
            m_weaknessAin.SetAutoPlay(true, -1, 0);
            m_addhpeff.SetPaused(false);
        }
        else
        {
            m_deadBg.visible = false;
            m_weaknessAin.SetAutoPlay(true, -1, 0);
            m_addhpeff.SetPaused(true);
        }
    }

    /// <summary>
    /// Returns true when any level milestone of 5, 10, 15 or 20 has been reached and its save flag
    /// is unset. At level 12 with isFive set and isTen unset, the second check returns true.
    /// </summary>
    public bool GradeFlag()
    {
        if(!m_grade.isFive && m_Level >= 5)
        {
            return true;
        }
        if (!m_grade.isTen && m_Level >= 10)
        {
            return true;
        }
        if (!m_grade.isFifteen && m_Level >= 15)
        {
            return true;
        }
        if (!m_grade.isTwenty && m_Level >= 20)
        {
            return true;
        }

        return false;
    }

    public bool SigninFlag()
    {
        if (m_signin.todayCan)
        {
            return true;
        }
        return false;
    }

    public DateTime GetCutTime()
    {
        return TimeTool.CutTime();
    }

    /// <summary>
    /// Reads the saved vitality directly; at 25 or below the vitality effect plays, and above 25 it
    /// pauses.
    /// </summary>
    private void Refreshvitality(){
        var vitalitySave = VitalityData.Loads();
        if (vitalitySave.vitality <= 25)
        {
            m_vitdetaileff.SetPaused(false);
        }else{
            m_vitdetaileff.SetPaused(true);
        }
    }

    /// <summary>
    /// Ids 1 to 4, 10 and 11 add diamonds; 5 and 9 give commodity 900200, show the one-pay button
    /// again and destroy the first-charge effect if it still has a holder; 6 to 8 give their own
    /// commodities. Any other id does nothing.
    /// </summary>
    public void RepairAwardComplete(int id)
    {
        switch (id)
        {
            case 1:
                GameUtils.SetCurrency(AssetType.DIAMOND,500);
                GameUtils.ShowTips("领取成功");
                break;
            case 2:
                GameUtils.SetCurrency(AssetType.DIAMOND, 1100);
                GameUtils.ShowTips("领取成功");
                break;
            case 3:
                GameUtils.SetCurrency(AssetType.DIAMOND,2400);
                GameUtils.ShowTips("领取成功");
                break;
            case 4:
                GameUtils.SetCurrency(AssetType.DIAMOND, 3900);
                GameUtils.ShowTips("领取成功");
                break;
            case 5:
                var commodity = CommodityBag.CreateCommodity(900200,AssetType.RMB);
                GameUtils.ShowRewardPanel(commodity);
                GameUtils.ShowTips("领取成功");
                onepayBtn.visible = true;
                if (m_firstChargeWrapper.Holder != null) {
                    DestroyFirstChargeEffect();
                }
                break;
            case 6:
                commodity = CommodityBag.CreateCommodity(900401,AssetType.RMB);
                GameUtils.ShowRewardPanel(commodity);
                GameUtils.ShowTips("领取成功");
                break;
            case 7:
                commodity = CommodityBag.CreateCommodity(900402,AssetType.RMB);
                GameUtils.ShowRewardPanel(commodity);
                GameUtils.ShowTips("领取成功");
                break;
            case 8:
                commodity = CommodityBag.CreateCommodity(900403,AssetType.RMB);
                GameUtils.ShowRewardPanel(commodity);
                GameUtils.ShowTips("领取成功");
                break;
            case 9:
                commodity = CommodityBag.CreateCommodity(900200,AssetType.RMB);
                GameUtils.ShowRewardPanel(commodity);
                GameUtils.ShowTips("领取成功");
                onepayBtn.visible = true;
                if (m_firstChargeWrapper.Holder != null) {
                    DestroyFirstChargeEffect();
                }
                break;
            case 10:
                GameUtils.SetCurrency(AssetType.DIAMOND,7000);
                GameUtils.ShowTips("领取成功");
                break;
            case 11:
                GameUtils.SetCurrency(AssetType.DIAMOND,14600);
                GameUtils.ShowTips("领取成功");
                break;
        }
    }

    /// <summary>
    /// Copies the notify state onto the strengthen badge. Nothing happens while m_strengthenflag is
    /// still null, which lasts until UpdateBottomMenu has processed child 0.
    /// </summary>
    public void SetExclamation(bool obj)
    {
        if (obj)
        {
            if (m_strengthenflag != null)
            {
                m_strengthenflag.visible = true;
            }            
        }
        else
        {
            if (m_strengthenflag != null)
            {
                m_strengthenflag.visible = false;
            } 
        }   
    }
}

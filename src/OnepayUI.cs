/*
 * Runs the first-charge panel, a single button that starts a platform payment and, on success,
 * grants the first-charge bag and a sprite and marks the prize claimed. OnGetComp loads OnepaySave
 * into local flags, Init looks up FirstCharageData and sets the button state, and OnePay registers
 * PayComplete on the global OnPayComplete event before calling Pay. PayComplete unregisters itself
 * after any result.
 */
using FairyGUI;
using UnityEngine;
using BayatGames.SaveGamePro;

/// <summary>
/// 首充界面UI
/// </summary>
public class OnepayUI : UIBase
{
    private GButton m_onepayBtn;
    private ActivityManager m_mgr;
    public ActivitySpace.FirstCharageData m_Data;
    ActivitySpace.Activitys activitys = ActivitySpace.Activitys.FirstCharge;
    public OnepaySave m_Save;
    /// <summary>
    /// Local copies of the saved flags; PayComplete updates them and the save together.
    /// </summary>
    bool m_Isonepay;
    bool m_Isonepayprize;
    CommodityBag _commodity;
    FguiWrapper m_zhuWrapper;//活动展示特效
    /// <summary>
    /// Static, so it is shared by all instances; both Pay and the id check in PayComplete use it.
    /// </summary>
    public static int m_payId;
    public override void OnGetComp()
    {
        bool showBottomBar = false;
        bool showTopBar = false;
        var delay = EffectsMgr.ins.UILoadingTime;
        this.SetParameters(true, showBottomBar, showTopBar, _guideNeedUI: delay, _bgType: UiBgType.Act);
        base.OnGetComp();
        m_Save = OnepaySave.Loads();
        m_Isonepay = m_Save.isOnepay;
        m_Isonepayprize = m_Save.isOnepayPrize;
        m_onepayBtn = mainComp.GetChild("onepaybtn").asButton;
        m_zhuWrapper = new FguiWrapper(mainComp.GetChild("zhueff").asGraph, "VFX_UI_FangKuang");
    }

    public override void Init()
    {
        base.Init();
        //播放特效
        GameUtils.PlayUiEffect(ref m_zhuWrapper);
        m_mgr = GameUtils.GetModule<ActivityManager>();
        var data = m_mgr.GetActivityData(activitys);
        if (data != null)
        {
            this.m_Data = data as ActivitySpace.FirstCharageData;
            _commodity = m_Data.m_commodity;
        }


        //检测充值数据
        m_onepayBtn.enabled = !m_Isonepayprize;
        // The paid-but-unclaimed state, as when the bag was full at payment time, shows the claim
        // title.
        if (m_Isonepay && !m_Isonepayprize)
        {
            m_onepayBtn.title = "领取礼包";
        }

    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_onepayBtn.onClick.Add(OnePay);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_onepayBtn.onClick.Clear();
    }

    private void OnePay()
    {
        vp_GlobalEvent<int, bool>.Register("OnPayComplete", PayComplete);
        GameManager.Instance.platformGateway.Pay(m_payId);
    }

    void PayComplete(int _id, bool _status)
    {
        if (_id == m_payId)
        {
            if (_status)
            {
                // Guarded by m_Isonepay, so a second successful payment on a panel that already
                // recorded one grants nothing.
                if (!m_Isonepay)
                {
                    m_Isonepay = true;
                    // The paid flag is saved before the bag check, so a full bag still leaves the
                    // payment recorded and the claim title shown.
                    m_Save.Onepay(m_Isonepay);
                    CommodityIsAcquire isAcquire = m_Data.m_commodity.IsAcquire();
                    if (isAcquire == CommodityIsAcquire.May)
                    {
                        SaveManager.Instance.SaveRmbCount(MathTool.toInt(m_Data.m_commodity.expendNum));
                        GameUtils.ShowRewardPanel(m_Data.m_commodity);//显示要得到物品面板
                        GameUtils.ShowTips("首冲完成");
                        m_Isonepayprize = true;
                        m_Save.Prize(m_Isonepayprize);
                        m_onepayBtn.title = "已领取";

                        GameUtils.BattleUi.ReActBtn();
                        GameUtils.BattleUi.DestroyFirstChargeEffect();
                        GetPig();//发送小猪
                        OnGet();
                    }
                    else
                    {
                        GameUtils.ShowTips("背包装满了！！！");
                        m_onepayBtn.title = "领取礼包";
                    }

                }
            }
            else
            {
                GameUtils.ShowTips("支付失败！！！");
            }
        }

        vp_GlobalEvent<int, bool>.Unregister("OnPayComplete", PayComplete);
    }

    /// <summary>
    /// Gives sprite 10, cancels the fighter returned by GetFightSpriteNum(0) when it is nonzero,
    /// sets sprite 10 to fight and asks SpriteManager to create it.
    /// </summary>
    private void GetPig()
    {
        SaveManager.Instance.GetSprite(10, 1);
        SpriteData spriteData = new SpriteData();
        spriteData.SpriteNum = 10;
        spriteData.Stage = 3;
        //成就监听 
        Singleton<AchievementSys>.Instance.SpriteAchieve(AchievementSys.SpriteTyp.SpriteStage);
        int FightNum = SaveManager.Instance.GetFightSpriteNum(0);
        // A result of zero means there is nothing to cancel.
        if (FightNum != 0)
        {
            SaveManager.Instance.CancelFight(FightNum,0);
        }

        SaveManager.Instance.SetFightSprite(10,0);
        GameUtils.GetModule<SpriteManager>().CreateSprite();
    }

    /// <summary>
    /// Disables the button for this session; FirstCharageData.Get has an empty body.
    /// </summary>
    private void OnGet()
    {
        m_onepayBtn.enabled = false;
        m_Data.Get();
    }
}

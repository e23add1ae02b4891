/*
 * Implements the mail panel, which hands out one timed reward item. On Init it loads the last
 * claim time and any pending mail item from SaveManager. If an item is pending, it shows that item
 * on controller page 0. If none is pending and more than MAIL_CONFIG.RefreshTime hours have
 * passed, it picks a random item and shows it. Otherwise it shows a per-frame countdown on page 1,
 * driven by a UniRx subscription held in m_dispose. Acquire and the doubling flow, paid by video
 * ad or by diamonds, change the shown item and the saved state.
 */
using CSV;
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class MailUI : UIBase
{
    private Controller m_showCtrl;
    private GLoader m_icon;
    private GObject m_num;
    private GObject m_desc;
    private GObject m_name;
    private GObject m_time;
    private GObject m_acquireBtn;
    private GObject m_doubleBtn;

    private MailItemData m_data;

    private DateTime m_lastGetTime;

    private CompositeDisposable m_dispose;

    /// <summary>
    /// Ad slot passed to ShowVideoAd when doubling by ad.
    /// </summary>
    private int m_adId = 2;

    public override void OnGetComp()
    {
        bool isUILoading = EffectsMgr.ins.ShowAnimUI;
        float uiLoadTime = EffectsMgr.ins.UILoadingTime;

        SetParameters(_showAnimUI: isUILoading, _depthOfFieldUI: false, _guideNeedUI: uiLoadTime, _bgType: UiBgType.Big);

        base.OnGetComp();
        m_showCtrl = mainComp.GetController("showCtrl");
        m_icon = mainComp.GetChild("icon").asLoader;
        m_num = mainComp.GetChild("num");
        m_desc = mainComp.GetChild("desc");
        m_name = mainComp.GetChild("name");
        m_time = mainComp.GetChild("time");
        m_acquireBtn = mainComp.GetChild("acquireBtn");
        m_doubleBtn = mainComp.GetChild("doubleBtn");
    }

    public override void Init()
    {
        base.Init();
        InitData();
    }

    public override void Uninit()
    {
        base.Uninit();
        // Stays null when the panel only ever showed an item, so Uninit must check before
        // disposing.
        if (m_dispose != null)
        {
            m_dispose.Dispose();
        }
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_acquireBtn.onClick.Add(Acquire);
        m_doubleBtn.onClick.Add(DoDouble);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_acquireBtn.onClick.Clear();
        m_doubleBtn.onClick.Clear();
    }

    public override UiLayerType GetUiLayer()
    {
        return UiLayerType.MiddleLayer;
    }

    private void InitData()
    {
        m_lastGetTime = Singleton<SaveManager>.Instance.GetMerchantData<DateTime>(SaveManager.MerchantSaveKey.MailTime);
        m_data = Singleton<SaveManager>.Instance.GetMerchantData<MailItemData>(SaveManager.MerchantSaveKey.MailItem);
        //刷新物品
        if (m_data == null)
        {
            // For example, with RefreshTime 24 and a last claim 30 hours ago, 30 > 24 selects a
            // fresh item; after 10 hours the countdown is shown instead.
            if (DateTime.Now.Subtract(m_lastGetTime).TotalHours > CustomVars.Instance.MAIL_CONFIG.RefreshTime)
            {
                RefreshItem();
                ShowItem();
            }
            else
            {
                ShowTime();
            }
        }
        else
        {
            ShowItem();
        }
    }

    private void RefreshItem()
    {
        var ids = new List<int>(GenericDataHolder.MailDic.Keys);
        // The integer Random.Range excludes its maximum, so the index runs from 0 to Count-1; an
        // empty MailDic makes Range return 0 and ids[0] throw.
        int id = ids[UnityEngine.Random.Range(0, ids.Count)];
        m_data = new MailItemData(id, GenericDataHolder.MailDic[id]);
    }

    private void ShowItem()
    {
        m_icon.url = IconManager.GetUrlByFairyAtals(m_data.ItemData.atlas, m_data.ItemData.icon);
        m_num.text = m_data.Num.ToString();
        m_desc.text = m_data.Desc;
        m_name.text = m_data.Name;
        // Once the item has been doubled, the button stays disabled on every later display.
        m_doubleBtn.enabled = !m_data.Doubled;
        // Page 0 is the item view; Acquire uses this index to tell a claim from a close.
        m_showCtrl.SetSelectedIndex(0);
    }

    private void ShowTime()
    {
        m_dispose = new CompositeDisposable();
        // Seconds left until the last claim plus RefreshTime hours; e.g. RefreshTime 4 and a claim
        // 3 hours ago give 3600.
        double countDown = m_lastGetTime.AddHours(CustomVars.Instance.MAIL_CONFIG.RefreshTime).Subtract(DateTime.Now).TotalSeconds;
        m_dispose = new CompositeDisposable();
        // Each LateUpdate subtracts the frame time and shows the truncated seconds; at zero the
        // composite is disposed, which only stops updates and leaves the panel on page 1.
        Observable.EveryLateUpdate().Subscribe(_ =>
        {
            countDown -= Time.deltaTime;
            m_time.text = string.Format("猫头鹰快递员正在赶往的路上 {0} 后可以领取快递", GameUtils.uiToColor(TimeTool.FormatTime((int)countDown), "#22CA2F"));
            if (countDown <= 0)
            {
                m_dispose.Dispose();
            }
        })
        .AddTo(m_dispose);
        m_showCtrl.SetSelectedIndex(1);
    }

    private void Acquire()
    {
        if (m_showCtrl.selectedIndex == 0)
        {
            // The claim time is saved before the item is cleared, so the next InitData takes the
            // countdown branch.
            m_lastGetTime = DateTime.Now;
            Singleton<SaveManager>.Instance.SaveMerchantData(SaveManager.MerchantSaveKey.MailTime, m_lastGetTime);
            GameUtils.ShowRewardPanel(new List<ItemInfo> { new ItemInfo(m_data.ItemId, m_data.Num) });
            // Clearing both the field and the saved key makes the next open treat the mail as
            // empty.
            m_data = null;
            Singleton<SaveManager>.Instance.DeleteMerchantData(SaveManager.MerchantSaveKey.MailItem);
            Singleton<StatisticsMgr>.Instance.AddData(new StatisticsMerchant("Sta_Mer_Ma"));
            ShowTime();
        }
        else
        {
            this.Close(10);
        }
    }

    private void DoDouble()
    {
        // IsAd selects the video-ad route; otherwise doubling costs Mailconst diamonds after a
        // confirm box.
        if (CustomVars.Instance.ISAD_CONFIG.IsAd)
        {
            // The three handlers are registered per click and remove themselves: OnAdPlay on play,
            // OnAdClose removes the complete and close handlers.
            vp_GlobalEvent.Register("OnVideoAdPlay", new vp_GlobalCallback(OnAdPlay));
            vp_GlobalEvent<string>.Register("OnVideoAdComplete", new vp_GlobalCallback<string>(OnAdComplete));
            vp_GlobalEvent<string>.Register("OnVideoAdClose", new vp_GlobalCallback<string>(OnAdClose));

            GameManager.Instance.platformGateway.ShowVideoAd(m_adId);

        }
        else
        {
            GameUtils.ShowConfirmBox(string.Format("是否消耗{0}个{1}使邮件奖励翻倍", CustomVars.Instance.ISAD_CONFIG.Mailconst, IconManager.GetCurrencyRichTextUrl(AssetType.DIAMOND)), (succ =>
            {
                if (succ)
                {
                    int curDiamond = GameUtils.GetCurrency(AssetType.DIAMOND);
                    // The balance is checked again when the box is confirmed, not when it was
                    // opened.
                    if (curDiamond >= CustomVars.Instance.ISAD_CONFIG.Mailconst)
                    {
                        // SetCurrency is given a negative amount to deduct.
                        GameUtils.SetCurrency(AssetType.DIAMOND, -CustomVars.Instance.ISAD_CONFIG.Mailconst);
                        m_data.DoDouble();
                        m_num.text = m_data.Num.ToString();
                        m_doubleBtn.enabled = false;
                    }
                    else
                    {
                        // With too few diamonds, opens shop sub-panel 6 and closes this panel.
                        GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 6);
                        GameUtils.UiMgr.CloseUI<MailUI>(10);
                    }
                }
            }), "确定", "取消");
        }
    }

    private void OnAdPlay()
    {
        // Paired with Times(1) in OnAdClose.
        GameUtils.Times(0);
        vp_GlobalEvent.Unregister("OnVideoAdPlay", OnAdPlay);
    }
    private void OnAdComplete(string reward)
    {
        // Any non-empty reward string counts as a finished ad and doubles the item.
        if (reward != string.Empty)
        {
            m_data.DoDouble();
            m_num.text = m_data.Num.ToString();
            m_doubleBtn.enabled = false;
        }
        vp_GlobalEvent<string>.Unregister("OnVideoAdComplete", OnAdComplete);
    }

    private void OnAdClose(string msg)
    {
        // A "loading" close message shows a tip instead of granting anything.
        if (msg == "loading")
        {
            GameUtils.ShowTips("广告正在加载，请稍后点击");
        }
        GameUtils.Times(1);
        vp_GlobalEvent<string>.Unregister("OnVideoAdComplete", OnAdComplete);
        vp_GlobalEvent<string>.Unregister("OnVideoAdClose", OnAdClose);

    }
}

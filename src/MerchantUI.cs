/*
 * Runs the merchant shop panel on top of MerchantManager. Init fetches the manager, calls OnOpenUI
 * and binds each list child, typed as MerchantItem through the package extension, to Goods at the
 * same index. A UniRx countdown shows the time until the current merchant interval ends. Diamond
 * refreshes and bargains, or ad bargains, update the affected slots and then RefreshBtn, which
 * enables the bargain buttons only while the bargain list is non-empty.
 */
using CSV;
using FairyGUI;
using System;
using UnityEngine;
using UniRx;

public class MerchantUI : UIBase
{
    private GList m_list;
    private GObject m_countDown;
    private GButton m_refreshBtn;
    private GButton m_enBargainBtn;
    private GObject m_adBargainBtn;

    private MerchantManager m_mgr;
    private MerchantItem[] m_items;

    private CompositeDisposable m_dispose;

    private int m_adId = 1;

    public override void SetPackageItemExtension()
    {
        // Registers MerchantItem as the list item class; the cast in RefreshItems depends on it.
        GameUtils.SetPackageItemExtension<MerchantUI, MerchantItem>(this);
    }

    public override void OnGetComp()
    {
        base.OnGetComp();

        m_list = mainComp.GetChild("list").asList;
        m_countDown = mainComp.GetChild("countDown");
        m_refreshBtn = mainComp.GetChild("refreshBtn").asButton;
        m_enBargainBtn = mainComp.GetChild("enBarBtn").asButton;
        m_adBargainBtn = mainComp.GetChild("adBarBtn");
        // Without ads the ad bargain button is hidden; its click handler is still registered.
        m_adBargainBtn.visible = CustomVars.Instance.ISAD_CONFIG.IsAd;
    }


    public override void Init()
    {
        base.Init();
        m_mgr = GameUtils.GetModule<MerchantManager>();
        m_mgr.OnOpenUI();
        // Sized by the list's children; RefreshItems and RefreshGoods assume Goods has at least
        // that many entries.
        m_items = new MerchantItem[m_list.numChildren];

        RefreshData();
    }

    public override void Uninit()
    {
        base.Uninit();
        if (m_dispose != null)
        {
            m_dispose.Dispose();
        }
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();

        m_refreshBtn.onClick.Add(RefreshGoods);
        m_enBargainBtn.onClick.Add(EnergyBargain);
        m_adBargainBtn.onClick.Add(AdBargain);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_refreshBtn.onClick.Clear();
        m_enBargainBtn.onClick.Clear();
        m_adBargainBtn.onClick.Clear();
    }

    public override UiLayerType GetUiLayer()
    {
        return UiLayerType.MiddleLayer;
    }

    private void RefreshData()
    {
        RefreshItems();
        RefreshBtn();
        m_refreshBtn.title = CustomVars.Instance.MERCHANT_CONFIG.RefreshCost.ToString();
        m_enBargainBtn.title = CustomVars.Instance.MERCHANT_CONFIG.BargainCost.ToString();
        // CurInterval is 1-based, so interval 2 reads Times[1].max as the end time.
        DateTime time = TimeTool.IntToDateTime(CustomVars.Instance.MERCHANT_CONFIG.Times[m_mgr.CurInterval - 1].max, false);
        double countDown = time.Subtract(DateTime.Now).TotalSeconds;
        // Each LateUpdate subtracts the frame time; at zero the composite is disposed and the text
        // stops updating.
        m_dispose = new CompositeDisposable();
        Observable.EveryLateUpdate().Subscribe(_ =>
        {
            countDown -= Time.deltaTime;
            m_countDown.text = string.Format("走过路过，不要错过。{0} 后，商人将离去", TimeTool.FormatTime((int)countDown));
            if (countDown <= 0)
            {
                m_dispose.Dispose();
            }
        })
        .AddTo(m_dispose);
    }

    private void RefreshItems()
    {
        for (int i = 0; i < m_list.numChildren; i++)
        {
            m_items[i] = (MerchantItem)m_list.GetChildAt(i);
            // RefreshBtn is the refresh callback, so each purchase re-evaluates the bargain
            // buttons.
            m_items[i].Init(m_mgr.Goods[i], RefreshBtn, (_rewards) => { GameUtils.ShowRewardPanel(_rewards); });
        }
    }

    private void RefreshBtn()
    {
        int curDiamond = GameUtils.GetCurrency(AssetType.DIAMOND); ;
        // Both bargain buttons share this rule; their cost is checked only when clicked.
        m_enBargainBtn.enabled = m_mgr.GetBargainList().Count > 0;
        m_adBargainBtn.enabled = m_mgr.GetBargainList().Count > 0;
    }

    private void RefreshGoods()
    {
        int curDiamond = GameUtils.GetCurrency(AssetType.DIAMOND);
        if (curDiamond >= CustomVars.Instance.MERCHANT_CONFIG.RefreshCost)
        {
            // The purchase is reported before the diamonds are deducted.
            AndroidPlatformGateway.OnPurchase(string.Format("MerShopRefresh"), 1, 2);
            GameUtils.SetCurrency(AssetType.DIAMOND, -CustomVars.Instance.MERCHANT_CONFIG.RefreshCost);
            m_mgr.RefreshGoods();
            RefreshBtn();
            // All slots are moved off and repainted first; the second loop staggers the animations
            // by 0.2 s each, so slot 3 starts at 0.6 s.
            for (int i = 0; i < m_list.numChildren; i++)
            {
                m_items[i].SetFarPos();
                m_items[i].Refresh(m_mgr.Goods[i]);
            }
            for (int i = 0; i < m_list.numChildren; i++)
            {
                m_items[i].PlayAnim(0.2f * i);
            }
        }
        else
        {
            GameUtils.ShowConfirmBox(string.Format("钻石不足，前往获取？"), (succ =>
            {
                if (succ)
                {
                    GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 6);
                    GameUtils.UiMgr.CloseUI<MerchantUI>(10);
                }
            }), "确定", "取消");
        }
    }

    private void EnergyBargain()
    {
        int curDiamond = GameUtils.GetCurrency(AssetType.DIAMOND);
        if (curDiamond >= CustomVars.Instance.MERCHANT_CONFIG.BargainCost)
        {
            AndroidPlatformGateway.OnPurchase(string.Format("MerShopBargain"), 1, 2);
            GameUtils.SetCurrency(AssetType.DIAMOND, -CustomVars.Instance.MERCHANT_CONFIG.BargainCost);
            // Returns the index of the bargained good, or -1 when nothing changed; the diamonds
            // are deducted either way.
            int index = m_mgr.EnergyBargain();
            if (index != -1)
            {
                m_items[index].Refresh(m_mgr.Goods[index]);
            }
            RefreshBtn();
        }
        else
        {
            GameUtils.ShowConfirmBox(string.Format("钻石不足，前往获取？"), (succ =>
            {
                if (succ)
                {
                    GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 6);
                    GameUtils.UiMgr.CloseUI<MerchantUI>(10);
                }
            }), "确定", "取消");
        }
    }

    private void AdBargain()
    {
        // Uses the same self-removing ad handler pattern as the mail doubling flow.
        vp_GlobalEvent.Register("OnVideoAdPlay", new vp_GlobalCallback(OnAdPlay));
        vp_GlobalEvent<string>.Register("OnVideoAdComplete", new vp_GlobalCallback<string>(OnAdComplete));
        vp_GlobalEvent<string>.Register("OnVideoAdClose", new vp_GlobalCallback<string>(OnAdClose));

        GameManager.Instance.platformGateway.ShowVideoAd(m_adId);

    }

    private void OnAdComplete(string reward)
    {
        if (reward != string.Empty)
        {
            // Only a non-empty reward string applies the bargain and repaints that slot.
            int index = m_mgr.AdBargain();
            if (index != -1)
            {
                m_items[index].Refresh(m_mgr.Goods[index]);
            }
            RefreshBtn();
        }
        vp_GlobalEvent<string>.Unregister("OnVideoAdComplete", OnAdComplete);

    }
    private void OnAdPlay()
    {
        GameUtils.Times(0);
        vp_GlobalEvent.Unregister("OnVideoAdPlay", OnAdPlay);
    }

    private void OnAdClose(string msg)
    {
        if (msg == "loading")
        {
            GameUtils.ShowTips("广告正在加载，请稍后点击");
        }
        // Paired with Times(0) in OnAdPlay.
        GameUtils.Times(1);
        vp_GlobalEvent<string>.Unregister("OnVideoAdComplete", OnAdComplete);
        vp_GlobalEvent<string>.Unregister("OnVideoAdClose", OnAdClose);

    }
}

/*
 * Drives one slot of the merchant list. ConstructFromXML caches the controls inside the "content"
 * child. The owner then calls Init with the goods data, a refresh callback and a reward callback.
 * Refresh repaints the slot from MerchantItemData. Buy hands the reward to the callback, deducts
 * the price, marks the data bought, switches to the stock-out page and calls the refresh callback
 * so the owner can re-evaluate its own buttons.
 */
using CSV;
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;


public class MerchantItem : UISubPanel
{
    private Transition m_anim;
    private GComponent m_content;

    private Controller m_stockOutCtrl;
    private Controller m_soldCtrl;
    private Controller m_discountCtrl;

    private GLoader m_icon;
    private GLoader m_quaIcon;
    private GObject m_name;
    private GObject m_num;
    private GButton m_buyBtn;
    private GObject m_infoBtn;

    private MerchantItemData m_data;

    private Action m_refreshCb;

    private Action<List<ItemInfo>> m_rewardCb;

    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);
        m_anim = GetTransition("anim");
        m_content = GetChild("content").asCom;
        m_stockOutCtrl = m_content.GetController("stockOut");
        m_soldCtrl = m_content.GetController("sold");
        m_discountCtrl = m_content.GetController("discount");
        m_icon = m_content.GetChild("icon").asLoader;
        m_quaIcon = m_content.GetChild("quaIcon").asLoader;
        m_name = m_content.GetChild("name");
        m_num = m_content.GetChild("num");
        m_buyBtn = m_content.GetChild("buyBtn").asButton;
        m_infoBtn = m_content.GetChild("infoBtn");
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_buyBtn.onClick.Add(Buy);
        m_infoBtn.onClick.Add(ShowInfo);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_buyBtn.onClick.Clear();
        m_infoBtn.onClick.Clear();
    }

    public void Init(MerchantItemData _data, Action _refreshCb, Action<List<ItemInfo>> _rewardCb)
    {
        // Refresh reads only the data, so it can run before the callbacks are stored.
        Refresh(_data);
        m_refreshCb = _refreshCb;
        m_rewardCb = _rewardCb;
    }

    public void Refresh(MerchantItemData _data)
    {
        m_data = _data;
        m_icon.url = IconManager.GetUrlByFairyAtals(m_data.ItemData.atlas, m_data.ItemData.icon);
        m_quaIcon.url = IconManager.GetQualityFrame((int)m_data.ItemData.level);
        m_name.text = GameUtils.uiToQuaColor(m_data.ItemData.name, (int)m_data.ItemData.level);
        m_num.text = m_data.Num.ToString();
        m_buyBtn.icon = IconManager.GetCurrencyIcon(m_data.Currency);
        m_buyBtn.title = m_data.Price.ToString();
        int curCurrency = GameUtils.GetCurrency(m_data.Currency);
        // For example, a price of 50 with 30 in hand disables the button; this is the only gate on
        // Buy.
        m_buyBtn.enabled = curCurrency >= m_data.Price;
        // The discount value is used as a page name, e.g. Discount 8 selects page "8"; values
        // without a page fall back to index 0.
        string disPage = m_data.Discount.ToString();
        if (m_discountCtrl.HasPage(disPage))
        {
            m_discountCtrl.SetSelectedPage(disPage);
        }
        else
        {
            m_discountCtrl.SetSelectedIndex(0);
        }
        // Sold items show stock-out page 1, unsold ones page 0.
        m_stockOutCtrl.SetSelectedIndex(m_data.Sold ? 1 : 0);
    }

    public void SetFarPos()
    {
        // Moves the content off to (1000,1000); MerchantUI calls this before refreshing and
        // playing the staggered animation.
        m_content.SetXY(1000, 1000);
    }

    public void PlayAnim(float _delay)
    {
        // Plays the transition once after the given delay in seconds.
        m_anim.Play(1, _delay);
    }

    private void Buy()
    {
        if (m_rewardCb != null)
        {
            List<ItemInfo> rewards = new List<ItemInfo>();
            rewards.Add(new ItemInfo(m_data.ItemId, m_data.Num));
            m_rewardCb(rewards);
        }
        GameUtils.SetCurrency(m_data.Currency, -m_data.Price);
        m_data.Buy();
        // Sets the stock-out page directly, without a full Refresh.
        m_stockOutCtrl.SetSelectedIndex(1);
        if (m_refreshCb != null)
            m_refreshCb();
    }

    private void ShowInfo()
    {
        GameUtils.ShowItemInfo(m_data.ItemData);
    }
}

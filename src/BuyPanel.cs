/*
 * A purchase window for one shop entry shows the entry and lets the player change the quantity by
 * holding the minus or add button. On purchase it grants the items, deducts the currency and
 * closes. The constructor supplies the entry and the starting quantity, and OnInit builds the view
 * and computes the price. The show animation ends in OnShown, which wires the buttons, and OnHide
 * unwires them. A held button drives NumChange through a per-frame UniRx subscription kept in
 * m_dispose, which OnReleased tears down.
 */
using System.Collections.Generic;
using FairyGUI;
using UniRx;
using UnityEngine;

public class BuyPanel : Window
{
    private GObject m_bg;
    private Controller m_addCtrl;
    private GLoader m_icon;
    private GLoader m_curIcon;
    private GObject m_name;
    private GObject m_num;
    private GObject m_selectNum;
    private GObject m_price;
    private GObject m_desc;
    private GObject m_buyBtn;
    private GButton m_minusBtn;
    private GButton m_addBtn;

    private ShopItemData m_data;
    private int m_curNum;
    private int m_curPrice;
    /// <summary>
    /// Balance of the entry's currency, read once in OnInit and not refreshed while the window is
    /// open.
    /// </summary>
    private int m_money;

    private CompositeDisposable m_dispose;

    public BuyPanel(ShopItemData _item, int _num)
    {
        m_data = _item;
        m_curNum = _num;
    }

    protected override void OnInit()
    {
        contentPane = UIPackage.CreateObject("Common", "BuyPanel").asCom;
        Center();

        m_bg = contentPane.GetChild("bg");
        m_addCtrl = contentPane.GetController("addCtrl");
        m_icon = contentPane.GetChild("icon").asLoader;
        m_curIcon = contentPane.GetChild("currency").asLoader;
        m_name = contentPane.GetChild("name");
        m_num = contentPane.GetChild("num");
        m_selectNum = contentPane.GetChild("selectNum");
        m_price = contentPane.GetChild("price");
        m_desc = contentPane.GetChild("desc");
        m_buyBtn = contentPane.GetChild("buyBtn");
        m_minusBtn = contentPane.GetChild("minusBtn").asButton;
        m_addBtn = contentPane.GetChild("addBtn").asButton;

        // The price is quantity × unit price × discount, truncated toward zero: 3 × 10 × 0.85 =
        // 25.5 gives 25. NumChange repeats the same formula.
        m_curPrice = (int)(m_curNum * m_data.Price * (float)m_data.CsvData.discount);
        m_money = GameUtils.GetCurrency(m_data.Currency);

        m_icon.url = IconManager.GetUrlByFairyAtals(m_data.Atlas, m_data.Icon);
        m_curIcon.url = IconManager.GetCurrencyIcon(m_data.Currency);
        m_name.text = m_data.Name;
        m_num.text = string.Format("数量:{0}", m_curNum);
        m_selectNum.text = string.Format("数量:{0}", m_curNum);
        m_price.text = m_curPrice.ToString();
        m_desc.text = m_data.Desc;

        BtnAnalyze();
    }

    protected override void DoShowAnimation()
    {
        // The background stays hidden during the scale-up from 0.1 to 1 over 0.3 s and is shown
        // again in OnShown.
        m_bg.visible = false;

        SetScale(0.1f, 0.1f);
        SetPivot(0.5f, 0.5f);
        TweenScale(new Vector2(1f, 1f), 0.3f).OnComplete(OnShown);
    }

    protected override void DoHideAnimation()
    {
        m_bg.visible = false;

        TweenScale(new Vector2(0.1f, 0.1f), 0.3f).OnComplete(HideImmediately);
    }

    protected override void OnShown()
    {
        m_bg.visible = true;

        // Handlers are added only after the show animation finishes and are cleared in OnHide, so
        // input during the tween does nothing.
        m_buyBtn.onClick.Add(OnBuy);

        m_minusBtn.onTouchBegin.Add(() => { OnPressed(false); });

        m_addBtn.onTouchBegin.Add(() => { OnPressed(true); });

        m_minusBtn.onTouchEnd.Add(() => OnReleased());

        m_addBtn.onTouchEnd.Add(() => OnReleased());
    }

    protected override void OnHide()
    {
        m_buyBtn.onClick.Clear();
        m_minusBtn.onTouchBegin.Clear();
        m_addBtn.onTouchBegin.Clear();
        m_minusBtn.onTouchEnd.Clear();
        m_addBtn.onTouchEnd.Clear();

        OnReleased();
    }

    private void OnPressed(bool _add)
    {
        // Ends any previous hold first, so only one repeat subscription runs at a time.
        OnReleased();
        m_dispose = new CompositeDisposable();

        // Because the timer starts at the interval, the first frame changes the quantity
        // immediately; later steps come every 0.5 s of scaled time while the button is held.
        var timer = 0.5f;
        var addTimer = 0.5f;
        Observable.EveryUpdate().Subscribe(_ =>
        {
            timer += Time.deltaTime;
            
            if (timer >= addTimer)
            {
                NumChange(_add);
                timer = 0f;
            }
        }).AddTo(m_dispose);
    }

    private void OnReleased()
    {
        if (m_dispose != null)
        {
            m_dispose.Dispose();
        }
    }

    private void NumChange(bool _add)
    {
        m_curNum += _add ? 1 : -1;
        // The quantity cannot drop below 1, and reaching that floor also stops the hold repeat. No
        // upper limit is applied here.
        if (m_curNum < 1)
        {
            m_curNum = 1;

            OnReleased();

            return;
        }

        m_curPrice = (int)(m_curNum * m_data.Price * (float)m_data.CsvData.discount);
        m_selectNum.text = string.Format("数量:{0}", m_curNum);
        m_price.text = m_curPrice.ToString();

        BtnAnalyze();
    }

    private void BtnAnalyze()
    {
        // Buy is enabled only when the balance read at init covers the current price.
        m_buyBtn.enabled = m_money >= m_curPrice;

        // Controller pages are 2 for fixed-quantity entries, 1 when the quantity is at its minimum
        // of 1, and 0 otherwise.
        if (m_data.IsFixNum)
        {
            m_addCtrl.SetSelectedIndex(2);
        }
        else
        {
            if (m_curNum <= 1)
            {
                m_addCtrl.SetSelectedIndex(1);
            }
            else
            {
                m_addCtrl.SetSelectedIndex(0);
            }
        }
    }

    private void OnBuy()
    {
        var items = new List<ItemInfo>();

        if (m_data.IsBundle)
        {
            for (int i = 0; i < m_data.Bundle.Items.Count; i++)
            {
                // Bundle items and their counts are paired by index, so Nums must be at least as
                // long as Items.
                items.Add(new ItemInfo(m_data.Bundle.Items[i], m_data.Bundle.Nums[i]));
            }
        }
        else
        {
            if (m_data.IsFixNum)
            {
                items.Add(new ItemInfo(m_data.ItemId, m_data.Num));
            }
            else
            {
                items.Add(new ItemInfo(m_data.ItemId, m_curNum));
            }
        }

        GameUtils.ShowRewardPanel(items);
        
        // Charges by passing the negated current price, including for bundles and fixed-quantity
        // entries, whose granted amounts come from the entry data.
        GameUtils.SetCurrency(m_data.Currency, -m_curPrice);

        m_data.Buy();

        OnReleased();
        Dispose();
    }
}

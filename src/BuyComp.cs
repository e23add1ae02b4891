/*
 * Runs a shop purchase sub-panel. Init stores the shop item, a starting quantity and a close
 * callback, then computes the price, the most the player can afford, the labels and the stepper
 * state. Holding minus or add starts a per-frame UniRx subscription that steps the quantity until
 * release clears it, and NumChange and ShowMax keep m_curNum, m_curPrice and the button controller
 * in step. OnBuy either starts a platform payment for real-money items, with the result handled
 * later by PayComplete through the OnPayComplete event, or deducts in-game currency and grants
 * rewards directly. Successful purchases end in DoClose.
 */
using System.Collections.Generic;
using System;
using FairyGUI;
using UniRx;
using DG.Tweening;
using FairyGUI.Utils;
using CodeStage.AntiCheat.ObscuredTypes;
using GuideSpace;

public class BuyComp : UISubPanel
{
    ShopItem m_item;
    Controller m_addCtrl;
    GObject m_selectNum, m_desc, m_buyBtn, m_maxBtn;
    GButton m_minusBtn, m_addBtn;

    ShopItemData m_data;
    /// <summary>
    /// Selected quantity; NumChange keeps it between 1 and m_maxNum.
    /// </summary>
    int m_curNum;
    /// <summary>
    /// m_curPrice is the discounted total for m_curNum, truncated to int; m_money is the balance
    /// read once in Init and not re-read afterwards.
    /// </summary>
    int m_curPrice, m_money;
    /// <summary>
    /// Set by MaxAnalyze. For fixed-quantity items MaxAnalyze returns early, so these keep their
    /// earlier values (0 on a fresh instance).
    /// </summary>
    int m_maxNum, m_maxPrice;
    /// <summary>
    /// Holds the long-press subscriptions. It is created in Init, emptied on release and disposed
    /// in UnregisterAllMessages, so Init must run before any press adds to it.
    /// </summary>
    CompositeDisposable m_dispose;
    Action m_closeCb;
    int m_payId;

    /// <summary>
    /// Children are looked up by name, and the "item" child is cast to ShopItem, so the layout must
    /// supply that type under that name.
    /// </summary>
    public override void ConstructFromXML(XML cxml)
    {
        base.ConstructFromXML(cxml);

        m_addCtrl = GetController("addCtrl");
        m_item = (ShopItem)GetChild("item");
        m_selectNum = GetChild("selectNum");
        m_desc = GetChild("desc");
        m_buyBtn = GetChild("buyBtn");
        m_maxBtn = GetChild("maxBtn");
        m_minusBtn = GetChild("minusBtn").asButton;
        m_addBtn = GetChild("addBtn").asButton;
    }

    /// <summary>
    /// Touch-begin starts repeated stepping and touch-end stops it. Both buttons share OnReleased,
    /// which stops every running repeat.
    /// </summary>
    public override void RegisterAllMessages()
    {
        m_buyBtn.onClick.Add(OnBuy);
        m_maxBtn.onClick.Add(ShowMax);
        closeBtn.onClick.Add(DoClose);
        m_minusBtn.onTouchBegin.Add(() => { OnPressed(false); });
        m_addBtn.onTouchBegin.Add(() => { OnPressed(true); });
        m_minusBtn.onTouchEnd.Add(OnReleased);
        m_addBtn.onTouchEnd.Add(OnReleased);
    }

    public override void UnregisterAllMessages()
    {
        m_buyBtn.onClick.Clear();
        m_maxBtn.onClick.Clear();
        closeBtn.onClick.Clear();
        m_minusBtn.onTouchBegin.Clear();
        m_addBtn.onTouchBegin.Clear();
        m_minusBtn.onTouchEnd.Clear();
        m_addBtn.onTouchEnd.Clear();

        // Stays null when Init never ran on this instance.
        if (m_dispose != null)
        {
            m_dispose.Dispose();
        }
    }

    public void Init(ShopItemData _item, int _num, Action _closeCb)
    {
        m_data = _item;
        m_curNum = _num;
        m_closeCb = _closeCb;

        m_dispose = new CompositeDisposable();
        // Example: quantity 3, Price 33 and discount 0.9 give 89.1, which the cast truncates to
        // 89.
        m_curPrice = (int)(m_curNum * m_data.Price * m_data.CsvData.discount);
        m_money = GameUtils.GetCurrency(m_data.Currency);
        m_item.Refresh(_item);
        m_selectNum.text = string.Format("数量:{0}", m_curNum);
        m_desc.text = m_data.Desc;
        // MaxAnalyze runs first because BtnAnalyze compares m_curNum with the m_maxNum it sets.
        MaxAnalyze();
        BtnAnalyze();
    }

    void OnPressed(bool _add)
    {
        //长按
        float timer = 0.5f, addTimer = 0.5f;
        // timer starts equal to addTimer, so the first frame's deltaTime already crosses the
        // threshold and a step happens at once; after that, a step follows every 0.5 s of
        // accumulated frame time. Each press adds its own subscription to m_dispose.
        Observable.EveryUpdate().Subscribe(_ =>
        {
            timer += UnityEngine.Time.deltaTime;
            if (timer >= addTimer)
            {
                NumChange(_add);
                // The reset makes the next step wait another full 0.5 s of frame time.
                timer = 0f;
            }
        }).AddTo(m_dispose);
    }

    void OnReleased()
    {
        // Clear disposes the subscriptions but leaves the composite usable for the next press,
        // unlike Dispose.
        if (m_dispose != null)
        {
            m_dispose.Clear();
        }
    }

    /// <summary>
    /// Out-of-range steps are clamped and also end the long press. Price and label are left alone
    /// because the value returns to the one already shown. Example: with m_maxNum 4 and m_curNum 4,
    /// add gives 5, which is clamped back to 4 and stops the repeat.
    /// </summary>
    void NumChange(bool _add)
    {
        m_curNum += _add ? 1 : -1;
        if (m_curNum < 1)
        {
            m_curNum = 1;
            OnReleased();
            BtnAnalyze();
            return;
        }

        if (m_curNum > m_maxNum)
        {
            m_curNum = m_maxNum;
            OnReleased();
            BtnAnalyze();
            return;
        }

        m_curPrice = (int)(m_curNum * m_data.Price * m_data.CsvData.discount);
        m_selectNum.text = string.Format("数量:{0}", m_curNum);
        m_item.SetPrice(m_curPrice.ToString());
        BtnAnalyze();
    }

    void BtnAnalyze()
    {
        // The max button is hidden for fixed-quantity items and disabled once m_curNum reaches
        // m_maxNum.
        m_maxBtn.visible = !m_data.IsFixNum;
        m_maxBtn.enabled = !m_data.IsFixNum && m_curNum < m_maxNum;
        if (m_data.IsFixNum)
        {
            m_addCtrl.SetSelectedIndex(4);//不变只有左边
            return;
        }
        // Example: with m_curNum 1 and m_maxNum 1 both ends are reached, so the controller goes to
        // page 3; with m_curNum 2 and m_maxNum 5 it goes to page 0.
        if (m_curNum <= 1)
        {
            if (m_curNum >= m_maxNum)
            {
                m_addCtrl.SetSelectedIndex(3);//两边都灰
            }
            else
            {
                m_addCtrl.SetSelectedIndex(1);//左灰
            }
        }
        else
        {
            if (m_curNum >= m_maxNum)
            {
                m_addCtrl.SetSelectedIndex(2);//右灰
            }
            else
            {
                m_addCtrl.SetSelectedIndex(0);//都亮
            }
        }
    }

    void MaxAnalyze()
    {
        if (m_data.IsFixNum)
        {
            return;
        }

        // Unit price after the discount, truncated. Example: balance 250 and unit price 80 give
        // m_maxNum 3 and m_maxPrice 240.
        int price = (int)(m_data.Price * m_data.CsvData.discount);
        // A player who cannot afford even one still gets a maximum of 1, so the quantity stays
        // valid and OnBuy takes the insufficient-funds branch.
        if (m_money < price)
        {
            m_maxNum = 1;
            m_maxPrice = price;
        }
        else
        {
            m_maxNum = m_money / price;
            m_maxPrice = m_maxNum * price;
        }
    }

    void OnBuy()
    {
        // Real-money items go to EventRegist with the shop table's charge point. Other currencies
        // are checked against the balance snapshot from Init.
        if (m_data.Currency == AssetType.RMB)
        {
            EventRegist((int)CSV.Shop.getline(m_data.Id).ChargePoint);//购买钻石
        }
        else if (m_money >= m_curPrice)
        {
            if (m_data.Label == ShopLabel.Vitality)
            {
                List<ItemInfo> rewards = new List<ItemInfo>();
                // Bundle.Items and Bundle.Nums are read as parallel lists with the same index.
                // Fixed items grant Num, and the others grant the chosen quantity.
                if (m_data.IsBundle)
                {
                    for (int i = 0; i < m_data.Bundle.Items.Count; i++)
                    {
                        rewards.Add(new ItemInfo(m_data.Bundle.Items[i], m_data.Bundle.Nums[i]));
                    }
                }
                else if (m_data.IsFixNum)
                {
                    rewards.Add(new ItemInfo(m_data.ItemId, m_data.Num));
                }
                else
                {
                    rewards.Add(new ItemInfo(m_data.ItemId, m_curNum));
                }

                // The purchase is reported under "Shop" plus the item id, with quantity 1 and the
                // currency code, before the currency change and the close.
                AndroidPlatformGateway.OnPurchase(
                "Shop" + StringTool.toString(m_data.Id),
                1,
                (int)m_data.Currency);
                GameUtils.ShowRewardPanel(rewards);
                GameUtils.SetCurrency(m_data.Currency, -m_curPrice);
                m_data.Buy();
                DoClose();
                // The shop texts are refreshed after the panel closes, so its new balance is
                // shown.
                GameUtils.UiMgr.GetUI<ShopUI>().RefreshText();
            }
            else//购买皮肤盒子
            {
                // A nonzero first entry in the SkinBox column marks a skin box; a zero first entry
                // falls through to ordinary item rewards. The list is indexed at 0, so it must not
                // be empty.
                List<int> skinGroups = CSV.Shop.getline(m_data.Id).SkinBox.toList();
                if (skinGroups[0] != 0)//判断是否为皮肤
                {
                    for (int i = 0; i < skinGroups.Count; i++)
                    {
                        // Each listed skin not yet owned is granted in turn. Reaching an owned
                        // skin shows a tip and returns before the currency is charged.
                        if (!SkinSave.Loads().GetSkinHave(skinGroups[i]))
                        {
                            // The tower guide is sent only while Tower_1_1 is still locked; the
                            // unlock flags set just below keep it from being sent again.
                            if (!GuideSpace.GuideSave.Loads().GetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1))
                            {
                                vp_GlobalEvent.Send("PlayTowerGuide");
                                GameUtils.UiMgr.CloseUI<ShopUI>();
                            }
                            SkinSave.Loads().SetSkinHave(skinGroups[i], true);
                            GuideSpace.GuideSave.Loads().SetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1);
                            GuideSpace.GuideSave.Loads().SetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_4);
                            GameUtils.ShowTips("购买成功");
                        }
                        else
                        {
                            GameUtils.ShowTips("该道具已拥有");
                            return;
                        }
                    }
                }
                else
                {
                    List<ItemInfo> rewards = new List<ItemInfo>();
                    if (m_data.IsBundle)
                    {
                        for (int i = 0; i < m_data.Bundle.Items.Count; i++)
                        {
                            rewards.Add(new ItemInfo(m_data.Bundle.Items[i], m_data.Bundle.Nums[i]));
                        }
                    }
                    else if (m_data.IsFixNum)
                    {
                        rewards.Add(new ItemInfo(m_data.ItemId, m_data.Num));
                    }
                    else
                    {
                        rewards.Add(new ItemInfo(m_data.ItemId, m_curNum));
                    }
                    GameUtils.ShowRewardPanel(rewards);
                }

                AndroidPlatformGateway.OnPurchase(
                "Shop" + StringTool.toString(m_data.Id),
                1,
                (int)m_data.Currency);
                GameUtils.SetCurrency(m_data.Currency, -m_curPrice);
                m_data.Buy();
                DoClose();
                GameUtils.UiMgr.GetUI<ShopUI>().RefreshText();
            }
        }
        else
        {
            // Only ENEGY and DIAMOND get a prompt, and any other currency does nothing here.
            // Confirming loads the matching shop sub-panel page and closes this panel.
            if (m_data.Currency == AssetType.ENEGY)
            {
                GameUtils.ShowConfirmBox(string.Format("魂力不足，前往获取？"), (bool succ) =>
                {
                    if (succ)
                    {
                        GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 5);
                        DoClose();
                    }
                }, "确定", "取消");
            }
            if (m_data.Currency == AssetType.DIAMOND)
            {
                GameUtils.ShowConfirmBox(string.Format("钻石不足，前往获取？"), (bool succ) =>
                {
                    if (succ)
                    {
                        GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 6);
                        DoClose();
                    }
                }, "确定", "取消");
            }
        }
    }

    /// <summary>
    /// Acts only when the id matches this item's charge point and the status is true. The final
    /// line unregisters the handler in every case, so each registration from EventRegist receives
    /// at most one result.
    /// </summary>
    void PayComplete(int _id, bool _status)
    {
        if (_id == (int)CSV.Shop.getline(m_data.Id).ChargePoint && _status)
        {
            if (m_data.Label == ShopLabel.SkinBox)
            {
                // For this item id only the guide flags are set and no skins are granted; other
                // skin boxes grant every listed skin.
                if (m_data.Id == 80104)
                {
                    if (!GuideSpace.GuideSave.Loads().GetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1))
                    {
                        vp_GlobalEvent.Send("PlayTowerGuide");
                        GameUtils.UiMgr.CloseUI<ShopUI>();
                    }
                    GuideSpace.GuideSave.Loads().SetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1);
                    GuideSpace.GuideSave.Loads().SetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_4);
                }
                else
                {
                    if (!GuideSpace.GuideSave.Loads().GetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1))
                    {
                        vp_GlobalEvent.Send("PlayTowerGuide");
                        GameUtils.UiMgr.CloseUI<ShopUI>();
                    }

                    List<int> skinGroups = CSV.Shop.getline(m_data.Id).SkinBox.toList();
                    for (int i = 0; i < skinGroups.Count; i++)
                    {
                        SkinSave.Loads().SetSkinHave(skinGroups[i], true);
                    }
                    GuideSpace.GuideSave.Loads().SetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1);
                    GuideSpace.GuideSave.Loads().SetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_4);
                }
                GameUtils.ShowTips("购买成功");
                // Skin boxes record Price as the spent amount, while the other branch records
                // m_curPrice.
                Singleton<SaveManager>.Instance.SaveRmbCount((int)m_data.Price);
                DoClose();
            }
            else
            {
                // Non-skin items are rewarded like the in-game path: bundle entries, the fixed
                // Num, or the chosen quantity.
                List<ItemInfo> rewards = new List<ItemInfo>();
                if (m_data.IsBundle)
                {
                    for (int i = 0; i < m_data.Bundle.Items.Count; i++)
                    {
                        rewards.Add(new ItemInfo(m_data.Bundle.Items[i], m_data.Bundle.Nums[i]));
                    }
                }
                else if (m_data.IsFixNum)
                {
                    rewards.Add(new ItemInfo(m_data.ItemId, m_data.Num));
                }
                else
                {
                    rewards.Add(new ItemInfo(m_data.ItemId, m_curNum));
                }
                GameUtils.ShowRewardPanel(rewards);
                GameUtils.SetCurrency(m_data.Currency, -m_curPrice);
                Singleton<SaveManager>.Instance.SaveRmbCount(m_curPrice);
                m_data.Buy();
                DoClose();
                GameUtils.UiMgr.GetUI<ShopUI>().RefreshText();
            }
        }
        vp_GlobalEvent<int, bool>.Unregister("OnPayComplete", PayComplete);
    }

    void ShowMax()
    {
        // Jumps to the affordable maximum, reusing the total MaxAnalyze computed instead of
        // recomputing it.
        m_curNum = m_maxNum;
        m_curPrice = m_maxPrice;
        m_selectNum.text = string.Format("数量:{0}", m_curNum);
        m_item.SetPrice(m_curPrice.ToString());
        BtnAnalyze();
    }

    void DoClose()
    {
        // The panel does not close itself; closing is left to whatever callback Init received.
        if (m_closeCb != null)
        {
            m_closeCb.Invoke();
        }
    }

    /// <summary>
    /// The parameter m_payId hides the field of the same name, so every use inside this method
    /// refers to the argument.
    /// </summary>
    public void EventRegist(int m_payId)
    {
        debug.log(m_payId);
        // A skin box starts payment only if at least one listed skin is unowned; when every skin
        // is owned, the tip is shown and no payment starts.
        List<int> skinGroups = CSV.Shop.getline(m_data.Id).SkinBox.toList();//判断购买皮肤自选礼包是否全部都获取
        if (skinGroups[0] != 0)
        {
            for (int i = 0; i < skinGroups.Count; i++)
            {
                if (!SkinSave.Loads().GetSkinHave(skinGroups[i]))
                {
                    // The handler is registered before Pay so that a listener exists when the
                    // result event fires.
                    vp_GlobalEvent<int, bool>.Register("OnPayComplete", PayComplete);
                    GameManager.Instance.platformGateway.Pay(m_payId);
                    return;
                }
            }
            GameUtils.ShowTips("该道具已拥有");
        }
        else if (m_payId == 15)
        {
            // For this pay id, payment starts only while Tower_1_4 is locked; otherwise the item
            // counts as owned.
            if (!GuideSpace.GuideSave.Loads().GetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_4))
            {
                vp_GlobalEvent<int, bool>.Register("OnPayComplete", PayComplete);
                GameManager.Instance.platformGateway.Pay(m_payId);
            }
            else
            {
                GameUtils.ShowTips("该道具已拥有");
            }
        }
        else
        {
            vp_GlobalEvent<int, bool>.Register("OnPayComplete", PayComplete);
            GameManager.Instance.platformGateway.Pay(m_payId);
        }

    }
}

/*
 * A larger shop row used when the shop's current tab is at position 2. It shows icon, currency,
 * name, count and price. Its count is always 1, so the price is just unit price times discount.
 * Unlike ShopItem, a click highlights the row even when no callback was given, and then reports
 * the item, the count and the row index.
 */
using FairyGUI;
using FairyGUI.Utils;
using System;
using UnityEngine;

public class ShopItemBig : UISubPanel
{
  private GLoader m_icon;
  private GLoader m_curIcon;
  private GObject m_name;
  private GObject m_num;
  private GObject m_price;
  private Controller m_selCtrl;
  private ShopItemData m_data;
  private int m_index;
  private int m_curNum;
  /// <summary>
  /// Receives item, count (always 1 here) and row index.
  /// </summary>
  private Action<ShopItemData, int, int> m_cb;

  public override void ConstructFromXML(XML cxml)
  {
    base.ConstructFromXML(cxml);
    this.m_selCtrl = this.GetController("selectCtrl");
    this.m_icon = this.GetChild("icon").asLoader;
    this.m_curIcon = this.GetChild("currency").asLoader;
    this.m_name = this.GetChild("name");
    this.m_num = this.GetChild("num");
    this.m_price = this.GetChild("price");
  }

  public override void RegisterAllMessages()
  {
    base.RegisterAllMessages();
    this.onClick.Add(new EventCallback0(this.OnClickItem));
  }

  public override void UnregisterAllMessages()
  {
    base.UnregisterAllMessages();
    this.onClick.Clear();
  }

  public void Refresh(ShopItemData _data, int _index, Action<ShopItemData, int, int> _cb)
  {
    this.m_data = _data;
    this.m_index = _index;
    this.m_cb = _cb;
    // The count is fixed at 1, so the price below is Price × discount; Price 50 with discount 0.9
    // gives 45.
    this.m_curNum = 1;
    this.m_icon.url = IconManager.GetUrlByFairyAtals(this.m_data.Atlas, this.m_data.Icon);
    this.m_curIcon.url = IconManager.GetCurrencyIcon(this.m_data.Currency);
    this.m_price.text = ((int) (this.m_curNum * this.m_data.Price * (float) this.m_data.CsvData.discount)).ToString();
    if (this.m_data.SubLabel == 0)
    {
      this.m_name.text = this.m_data.Name;
      this.m_num.text = string.Format("数量:{0}", (object) this.m_curNum);
    }
    else
    {
      this.m_name.text = this.m_data.Name;
      this.m_num.text = string.Format("数量:{0}", (object) this.m_curNum);
    }
    // Clears any highlight left from an earlier render of this row.
    this.SetSelect(false);
  }

  private void OnClickItem()
  {
    // Highlights before the null check, so the row lights up even with no callback.
    this.SetSelect(true);
    if (this.m_cb == null)
      return;
    this.m_cb(this.m_data, this.m_curNum, this.m_index);
  }

  public void SetSelect(bool _active) => this.m_selCtrl.SetSelectedIndex(_active ? 1 : 0);
}

/*
 * A standard shop row that shows one ShopItemData: its icon, quality frame, currency icon,
 * quality-coloured name, count and total price. ShopUI calls Refresh for each row and passes a
 * callback. On a click, the row highlights itself through the selectCtrl controller and reports
 * the item, its count and its row index. The owner then clears the highlight on the previously
 * chosen row.
 */
using FairyGUI;
using FairyGUI.Utils;
using System;
using UnityEngine;

public class ShopItem : UISubPanel
{
  private GLoader m_icon;
  private GLoader m_quaIcon;
  private GLoader m_curIcon;
  private GObject m_name;
  private GObject m_num;
  private GObject m_price;
  private GObject m_days;
  private Controller m_selCtrl;
  private ShopItemData m_data;
  private int m_index;
  private int m_curNum;
  /// <summary>
  /// Called with the item, its count and the row index; while it is null, clicks do nothing at all.
  /// </summary>
  private Action<ShopItemData, int, int> m_cb;

  public override void ConstructFromXML(XML cxml)
  {
    base.ConstructFromXML(cxml);
    this.m_selCtrl = this.GetController("selectCtrl");
    this.m_icon = this.GetChild("icon").asLoader;
    this.m_quaIcon = this.GetChild("iconQua").asLoader;
    this.m_curIcon = this.GetChild("currency").asLoader;
    this.m_name = this.GetChild("name");
    this.m_num = this.GetChild("num");
    this.m_price = this.GetChild("price");
    this.m_days = this.GetChild("days");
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

  public void Refresh(
    ShopItemData _data,
    int _index = 0,
    Action<ShopItemData, int, int> _cb = null,
    bool _showNum = true)
  {
    this.m_data = _data;
    this.m_index = _index;
    this.m_cb = _cb;
    this.m_curNum = _data.Num;
    this.m_icon.url = IconManager.GetUrlByFairyAtals(this.m_data.Atlas, this.m_data.Icon);
    this.m_quaIcon.url = IconManager.GetQualityFrame(this.m_data.Quality);
    this.m_curIcon.url = IconManager.GetCurrencyIcon(this.m_data.Currency);
    // Total is count times unit price times the CSV discount, truncated to int: Num 2, Price 100,
    // discount 0.8 gives 160; 3 × 99 × 0.5 = 148.5 gives 148.
    this.m_price.text = ((int) (this.m_curNum * this.m_data.Price * (float) this.m_data.CsvData.discount)).ToString();
    this.m_name.text = GameUtils.uiToQuaColor(this.m_data.Name, this.m_data.Quality);
    // With _showNum false the count label is blanked rather than hidden.
    this.m_num.text = _showNum ? string.Format("数量:{0}", (object) this.m_curNum) : string.Empty;
    // A re-rendered row always starts unhighlighted, whatever it showed before.
    this.SetSelect(false);
  }

  private void OnClickItem()
  {
    // Without a callback the row is not highlighted either.
    if (this.m_cb == null)
      return;
    this.SetSelect(true);
    this.m_cb(this.m_data, this.m_curNum, this.m_index);
  }

  /// <summary>
  /// Controller page 1 is the selected look and page 0 the normal one.
  /// </summary>
  public void SetSelect(bool _active) => this.m_selCtrl.SetSelectedIndex(_active ? 1 : 0);

  /// <summary>
  /// Overwrites the price computed in Refresh until the next Refresh.
  /// </summary>
  public void SetPrice(string _num) => this.m_price.text = _num.ToString();
}

/*
 * A compact shop row that shows only an item's icon and name. On a click it highlights itself and
 * reports the item and its row index, without any count. If no callback is set, clicks are ignored
 * and the row is not highlighted.
 */
using FairyGUI;
using FairyGUI.Utils;
using System;
using UnityEngine;

public class ShopItemMid : UISubPanel
{
  private GLoader m_icon;
  private GObject m_name;
  private Controller m_selCtrl;
  private ShopItemData m_data;
  private int m_index;
  /// <summary>
  /// Takes item and row index only; these rows carry no quantity.
  /// </summary>
  private Action<ShopItemData, int> m_cb;

  public override void ConstructFromXML(XML cxml)
  {
    base.ConstructFromXML(cxml);
    this.m_selCtrl = this.GetController("selectCtrl");
    this.m_icon = this.GetChild("icon").asLoader;
    this.m_name = this.GetChild("name");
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

  public void Refresh(ShopItemData _data, int _index, Action<ShopItemData, int> _cb)
  {
    this.m_data = _data;
    this.m_index = _index;
    this.m_cb = _cb;
    this.m_icon.url = IconManager.GetUrlByFairyAtals(this.m_data.Atlas, this.m_data.Icon);
    this.m_name.text = this.m_data.Name;
    // A re-rendered row starts unselected.
    this.SetSelect(false);
  }

  private void OnClickItem()
  {
    if (this.m_cb == null)
      return;
    this.SetSelect(true);
    this.m_cb(this.m_data, this.m_index);
  }

  public void SetSelect(bool _active) => this.m_selCtrl.SetSelectedIndex(_active ? 1 : 0);
}

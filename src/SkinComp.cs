/*
 * A skin-detail sub-panel opened by ShopUI when it switches to the Skin overlay. Built from its
 * XML, it looks up three controllers (btnCtrl, listCtrl, txtCtrl) and the name, icon, list, list
 * button, buy button and selected-item children. ShopUI passes Init the item, a close callback and
 * a buy callback.
 */
using FairyGUI;
using FairyGUI.Utils;
using System;
using UnityEngine;

public class SkinComp : UISubPanel
{
  private GObject m_name;
  private GLoader m_icon;
  private GList m_list;
  private GObject m_listBtn;
  private GObject m_buyBtn;
  private GComponent m_selectedItem;
  private Controller m_btnCtrl;
  private Controller m_listCtrl;
  private Controller m_txtCtrl;
  private ShopItemData m_data;
  private int m_curSelIndex;
  private AssetType m_currency;
  private int m_curPrice;
  /// <summary>
  /// Given by ShopUI to return the shop to no overlay.
  /// </summary>
  private Action m_closeCb;
  /// <summary>
  /// Given by ShopUI; the int is forwarded as the amount when the Acquire overlay opens.
  /// </summary>
  private Action<int> m_buyCb;

  public override void ConstructFromXML(XML cxml)
  {
    base.ConstructFromXML(cxml);
    this.m_btnCtrl = this.GetController("btnCtrl");
    this.m_listCtrl = this.GetController("listCtrl");
    this.m_txtCtrl = this.GetController("txtCtrl");
    this.m_name = this.GetChild("name");
    this.m_icon = this.GetChild("icon").asLoader;
    this.m_list = this.GetChild("list").asList;
    this.m_listBtn = this.GetChild("listBtn");
    this.m_buyBtn = this.GetChild("buyBtn");
    this.m_selectedItem = this.GetChild("selectedItem").asCom;
  }

  public override void RegisterAllMessages()
  {
  }

  public override void UnregisterAllMessages()
  {
  }

  public void Init(ShopItemData _item, Action _closeCb, Action<int> _buyCb)
  {
  }
}

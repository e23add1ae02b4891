/*
 * Shows granted rewards in a list with an effect and an intro transition. For an ItemInfo list,
 * the row renderer credits each item through ItemMgr as its row renders and calls
 * GameUtils.Times(0f); Close calls Times(1f) before closing. For a CommodityBag, rows are filled
 * by SetItemRahmen, and GetCommodityItem is called once after the row count is set.
 */
using DG.Tweening;
using FairyGUI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RewardPanel : UIBase {
    List<ItemInfo> m_rewards = new List<ItemInfo>();
    FairyGUI.GList m_list;
    FairyGUI.Transition m_Inin;
    FairyGUI.GGraph m_Eff;
    public string m_eff = "VFX_ui_JieSuan";
    FairyGUI.GoWrapper m_EffGw;
    CommodityBag _CommodityBag = null;
    public override void OnGetComp()
    {
        SetParameters(true, false, false, false, false, false, false, 0f, UiBgType.Big);

        base.OnGetComp();
        m_list = mainComp.GetChild("list").asList;
        m_Inin = mainComp.GetTransition("InitShow");
        m_Eff = mainComp.GetChild("eff").asGraph;
    }
    public override UiLayerType GetUiLayer()
    {
        return UiLayerType.TopLayer;
    }
    public void Show(List<ItemInfo> _rewards)
    {
        GameUtils.PlayUiEffect(ref m_EffGw, m_Eff, m_eff);
        m_Inin.Play();
        m_rewards.Clear();
        // The panel keeps a reference to the caller's list rather than a copy of it.
        m_rewards = _rewards;
        // The renderer must be assigned before numItems, because setting numItems makes FairyGUI
        // render the rows.
        m_list.itemRenderer = RenderListItems;
        m_list.numItems = m_rewards.Count;
    }
    void RenderListItems(int index, GObject obj)
    {
        List<ItemInfo> item = m_rewards.ToList();
        var bag = obj.asLabel;
        CSV.Items.line t_item = CSV.Items.getline(StringTool.toString(item[index].itemId));
        bag.GetChild("num").text = ObscuredTool.toString(item[index].count);
        bag.title = t_item.name;
        bag.icon = IconManager.GetUrlByFairyAtals(t_item.atlas, t_item.icon);
        bag.GetChild("iconQua").asLoader.url = IconManager.GetQualityFrame((int)t_item.level);
        // The inventory is credited inside the renderer, so granting depends on each row being
        // rendered.
        GameUtils.ItemMgr.AddItem(item[index].itemId, (int)item[index].count);
        GameUtils.Times(0f);
    }

    public void Show(CommodityBag _rewards)
    {
        GameUtils.PlayUiEffect(ref m_EffGw, m_Eff, m_eff);
        m_Inin.Play();
        _CommodityBag = _rewards;
        m_list.itemRenderer = RenderListCommodity;
        m_list.numItems = _CommodityBag.commodityItems.Count;
        _CommodityBag.GetCommodityItem();
    }
    void RenderListCommodity(int index, GObject obj)
    {
        var bag = obj.asLabel;
        CommodityItemBag item = _CommodityBag.commodityItems[index];
        GameUtils.SetItemRahmen(bag, item);
    }
    public override void Close(float time = 10)
    {
        GameUtils.Times(1f);
        base.Close(time);
    }
}

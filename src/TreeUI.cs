/*
 * Shows the tree activity panel: rule text built from the tree config, a preview of the reward
 * item, and a three-state reward controller. Init sets the controller to 2 if the tree is already
 * looted, to 1 if its growth has reached the maximum, and otherwise to 0. The single button then
 * either guides the player to the tree and closes the activity UI (state 0), or loots the tree and
 * switches to state 2.
 */
using FairyGUI;
using UnityEngine;

public class TreeUI : UIBase
{
    private Controller m_rewardCtrl;
    private GObject m_waterTxt;
    private GObject m_fertilizeTxt;
    private GLabel m_label;
    private GObject m_btn;
    private NewYearTree m_tree;
    private TreeCongfig m_config;
    public override void OnGetComp()
    {
        SetParameters(true, false, false, false, false, false, false, EffectsMgr.ins.UILoadingTime, UiBgType.Big);

        base.OnGetComp();

        m_rewardCtrl = mainComp.GetController("rewardCtrl");
        m_waterTxt = mainComp.GetChild("waterTxt");
        m_fertilizeTxt = mainComp.GetChild("fertilizeTxt");
        m_label = mainComp.GetChild("label").asLabel;
        m_btn = mainComp.GetChild("btn");

        // The config is read once here, and Init builds its text and reward preview from it.
        m_config = CustomVars.Instance.TREE_CONFIG;
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_btn.onClick.Add(DoAction);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_btn.onClick.Clear();
    }

    public override void Init()
    {
        base.Init();
        m_waterTxt.text = $"每天可获得{GameUtils.uiToColor(StringTool.toString(m_config.DailyWaterAdd), "#22CA2F")}点浇水值，每次使用获得{GameUtils.uiToColor(StringTool.toString(m_config.WaterDiamond), "#22CA2F")}颗钻石，第二天是不能累计的哦。";
        m_fertilizeTxt.text = $"{GameUtils.uiToColor(StringTool.toString(m_config.FertilizeDeduct), "#22CA2F")}钻石可施肥{GameUtils.uiToColor("1", "#22CA2F")}次，每次获得{GameUtils.uiToColor(StringTool.toString(m_config.FertilizeGrowth), "#22CA2F")}点成长奖励！";
        CommodityBag com = CommodityBag.CreateCommodity(m_config.AwardID, AssetType.RMB);
        // The preview shows only the first item in the award bag, and is skipped when the bag is
        // empty.
        if (com.commodityItems.Count > 0)
        {
            GameUtils.SetItemRahmen(m_label, com.commodityItems[0]);
        }
        // May be null, for example when nothing answers the event; both Init and DoAction check
        // for null before using the tree.
        m_tree = vp_GlobalEventReturn<NewYearTree>.Send("GetNewYearTree");
        if (m_tree != null)
        {
            if (m_tree.Looted)
            {
                m_rewardCtrl.SetSelectedIndex(2);
            }
            else if (m_tree.Growth >= m_config.MaxGrowth)
            {
                m_rewardCtrl.SetSelectedIndex(1);
            }
            else
            {
                m_rewardCtrl.SetSelectedIndex(0);
            }
        }
        else
        {
            m_rewardCtrl.SetSelectedIndex(0);
        }
    }

    private void DoAction()
    {
        if (m_rewardCtrl.selectedIndex == 0)
        {
            if (m_tree != null)
            {
                // Guides the player toward the tree's scene object by its name before the activity
                // UI closes.
                GameUtils.UiMgr.GetUI<GuideUI>().Direction(m_tree.name, Vector3.zero);
            }
            GameUtils.UiMgr.CloseUI<ActBaseUI>(10f);
        }
        else
        {
            // Any state other than 0 takes this branch; without a tree, the UI just closes instead
            // of looting.
            if (m_tree != null)
            {
                m_tree.Loot();
                m_rewardCtrl.SetSelectedIndex(2);
            }
            else
            {
                GameUtils.UiMgr.CloseUI<ActBaseUI>(10f);
            }
        }
        
    }

}

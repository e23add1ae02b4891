/*
 * Shows a panel of five cumulative-recharge reward tiers, each claimable once, plus a button that
 * opens the shop. Init loads the save, rebuilds the per-tier "reached" flags from the player's
 * recharge total, and then fills the list. RenderItem uses each tier's claimed flag from the save
 * and its reached flag in `state` to pick one of three outcomes: already claimed, claimable with
 * an effect, or not yet reached with a tip. GetAward grants the tier's reward bag and records the
 * claim in the save, so the tier renders as claimed on later opens.
 */
using System.Collections.Generic;
using FairyGUI;

public class TotalChargeUI : UIBase
{
    public GObject m_goChargeBtn;
    public GList m_list;
    /// <summary>
    /// Tier index (0–4) mapped to whether the recharge total meets that tier's threshold; rebuilt
    /// on each Init and read by RenderItem.
    /// </summary>
    private Dictionary<int, bool> state = new Dictionary<int, bool>();
    public TotalChargeSave m_save;
    public override void OnGetComp()
    {
        SetParameters(true, false, false, false, false, false, false, EffectsMgr.ins.UILoadingTime, UiBgType.Big);

        base.OnGetComp();

        m_goChargeBtn = mainComp.GetChild("n0").asButton;
        m_list = mainComp.GetChild("list").asList;
    }
    public override void Init()
    {
        base.Init();
        m_save = TotalChargeSave.Loads();
        // Stage uses Dictionary.Add, which throws on an existing key, so the flags must be cleared
        // before Init runs a second time.
        state.Clear();
        // Must run before ReFreshList, because RenderItem indexes `state[index]` and would throw
        // on a missing key.
        ChargeStage();
        ReFreshList();
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_goChargeBtn.onClick.Add(GoCharge);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_goChargeBtn.onClick.Clear();
    }

    public void ReFreshList()
    {
        m_list.itemRenderer = RenderItem;
        // Setting numItems makes the list call RenderItem for indexes 0–4, matching the five tiers
        // that Stage fills.
        m_list.numItems = 5;
    }

    public void RenderItem(int index, GObject obj)
    {
        GButton btn = obj.asButton;
        GLabel icon = btn.GetChild("ico").asLabel;
        // The controller comes from the panel's main component, not from the list item, and is
        // named per tier (ctrl0…ctrl4); selected index 1 shows the claimed look.
        Controller ctrl = mainComp.GetController($"ctrl{index}");
        // Drops handlers from an earlier render so that re-rendering the same item doesn't stack
        // click handlers.
        btn.onClick.Clear();

        // The saved claim takes priority: a claimed tier is disabled and shown as claimed even if
        // its threshold is met.
        if (m_save.GetState(index))
        {
            btn.enabled = false;
            ctrl.SetSelectedIndex(1);
            return;
        }
            
        if (state[index] == true)
        {
            // The wrapper is captured by the click handler so GetAward can destroy the same effect
            // once the reward is taken.
            FguiWrapper m_zhuWrapper = new FguiWrapper(btn.GetChild("zhueff").asGraph, "VFX_UI_FangKuang");
            GameUtils.PlayUiEffect(ref m_zhuWrapper);
            btn.onClick.Add(() => {
                GetAward(index, btn, m_zhuWrapper, ctrl);
            });
        }
        else
        {
            btn.onClick.Add(() => { GameUtils.ShowTips($"累冲尚未达标，少侠还需努力哦"); });
        }
    }

    /// <summary>
    /// Each case grants its own reward bag, disables the button, switches the tier's controller to
    /// claimed, removes the effect and stores the claim; `id` is the list index, so only 0–4 do
    /// anything.
    /// </summary>
    public void GetAward(int id, GObject button,FguiWrapper m_zhuWrapper, Controller ctrl)
    {
        switch (id)
        {
            case 0:
                CommodityBag com = CommodityBag.CreateCommodity(940001, AssetType.RMB);
                GameUtils.ShowRewardPanel(com);
                button.enabled = false;
                ctrl.SetSelectedIndex(1);
                GameUtils.DestroyUiEffect(ref m_zhuWrapper);
                m_save.SetState(id, true);
                break;
            case 1:
                com = CommodityBag.CreateCommodity(940002, AssetType.RMB);
                GameUtils.ShowRewardPanel(com);
                button.enabled = false;
                ctrl.SetSelectedIndex(1);
                GameUtils.DestroyUiEffect(ref m_zhuWrapper);
                m_save.SetState(id, true);
                break;
            case 2:
                com = CommodityBag.CreateCommodity(940003, AssetType.RMB);
                GameUtils.ShowRewardPanel(com);
                button.enabled = false;
                ctrl.SetSelectedIndex(1);
                GameUtils.DestroyUiEffect(ref m_zhuWrapper);
                m_save.SetState(id, true);
                break;
            case 3:
                com = CommodityBag.CreateCommodity(940004, AssetType.RMB);
                GameUtils.ShowRewardPanel(com);
                button.enabled = false;
                ctrl.SetSelectedIndex(1);
                GameUtils.DestroyUiEffect(ref m_zhuWrapper);
                m_save.SetState(id, true);
                break;
            case 4:
                com = CommodityBag.CreateCommodity(940005, AssetType.RMB);
                // Only the last tier checks whether the reward can be received; if not, a tip is
                // shown and nothing is saved, so the player can tap again later.
                CommodityIsAcquire go= com.IsAcquire();
                if (go == CommodityIsAcquire.May)
                {
                    GameUtils.ShowRewardPanel(com);
                    button.enabled = false;
                    ctrl.SetSelectedIndex(1);
                    GameUtils.DestroyUiEffect(ref m_zhuWrapper);
                    m_save.SetState(id, true);
                }
                else {
                    GameUtils.ShowTips($"背包装满了！！！");
                }
               
                break;
        }
    }



    public void GoCharge()
    {
        GameUtils.UiMgr.CloseUI<ActBaseUI>(0.0f);
        GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 6);
    }
    public void ChargeStage()
    {
        for (int i = 0; i < 5; i++)
        {
            Stage(i);
        }
    }
    public void Stage(int num)
    {
        // Reloads the recharge total on every call, so all five tiers are compared against the
        // same current value.
        m_save.ChargeCount = Singleton<SaveManager>.Instance.GetRmbCount();
        // Thresholds are 8, 18, 38, 58 and 98; for example, a total of 40 marks tiers 0–2 as
        // reached and tiers 3–4 as not.
        switch (num)
        {
            case 0:
                if (m_save.ChargeCount >= 8)
                {
                    state.Add(num, true);
                }
                else
                {
                    state.Add(num, false);
                }
                break;
                case 1:
                if (m_save.ChargeCount >= 18)
                {
                    state.Add(num, true);
                }
                else
                {
                    state.Add(num, false);
                }
                break;
                case 2:
                if (m_save.ChargeCount >= 38)
                {
                    state.Add(num, true);
                }
                else
                {
                    state.Add(num, false);
                }
                break;
                case 3:
                if (m_save.ChargeCount >= 58)
                {
                    state.Add(num, true);
                }
                else
                {
                    state.Add(num, false);
                }
                break;
                case 4:
                if (m_save.ChargeCount >= 98)
                {
                    state.Add(num, true);
                }
                else
                {
                    state.Add(num, false);
                }
                break;
        }
    }
}

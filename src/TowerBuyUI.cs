/*
 * Shows a purchase screen over a tower background: opening it calls GameUtils.Times(0) and closing
 * calls Times(1) before the base close. The buy button opens the shop sub-panel with argument 8;
 * its click handler is added on register and cleared on unregister.
 */
using CSV;
using FairyGUI;
using UnityEngine;

public class TowerBuyUI : UIBase
{
    private GObject m_buyBtn;

    public override void OnGetComp()
    {
        SetParameters(true, true, true, false, true, false, false, 0f, UiBgType.Custom, "FairyGUI/Bg/towerBg");
        base.OnGetComp();
        m_buyBtn = mainComp.GetChild("buyBtn").asButton;
    }
    
    public override void Init()
    {
        base.Init();
        GameUtils.Times(0);
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_buyBtn.onClick.Add(OnBuy);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_buyBtn.onClick.Clear();
    }
    
    void OnBuy()
    {
        GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI,8);
    }

    public override void Close(float time = 10)
    {
        GameUtils.Times(1);
        base.Close(time);
    }
}

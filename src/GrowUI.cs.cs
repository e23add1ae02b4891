/*
 * Drives a panel with three purchasable reward tiers, capped at 50, 20 and 10 purchases and
 * counted per tier in GrowSave. OnGetComp loads the save and looks up every child and controller,
 * RegisterAllMessages binds the clicks, and Init fetches the GrowthAwardData bags and disables
 * tiers already at their cap. Clicking a tier opens a confirm view. Confirming registers that
 * tier's handler on the global OnPayComplete event and starts payment with the tier's pay id. The
 * handler grants the bag, raises and saves the counter, then unregisters itself. The three bg
 * buttons toggle one detail message at a time.
 */
using FairyGUI;
using UnityEngine;
using BayatGames.SaveGamePro;

/// <summary>
/// @堆成长基金
/// </summary>
public class GrowUI : UIBase
{
    //按钮
    private GObject m_oneAwardbtn;
    private GObject m_threeAwardbtn;
    private GObject m_sixAwardbtn;
    private GObject m_oneAwardleft;
    private GObject m_threeAwardleft;
    private GObject m_sixAwardleft;
    private GObject m_oneAwardright;
    private GObject m_threeAwardright;
    private GObject m_sixAwardright;
    private GrowSave m_Save;
    private ActivitySpace.GrowthAwardData m_Data;
    private ActivityManager m_mgr;
    /// <summary>
    /// c1, c2 and c3 each hold 0 or 1; the bg handlers keep at most one of them at 1, matching the
    /// single detail message left visible.
    /// </summary>
    private Controller c1;
    private Controller c2;
    private Controller c3;
    /// <summary>
    /// For each tier, index 1 shows its confirm view and index 0 hides it.
    /// </summary>
    private Controller oneshow;
    private Controller threeshow;
    private Controller sixshow;
    /// <summary>
    /// Set to 1 by any bg button and back to 0 by Onall.
    /// </summary>
    private Controller all;
    //判断
    private GComponent m_message1;
    private GComponent m_message2;
    private GComponent m_message3;


    //按钮
    private GObject m_onebgbtn;
    private GObject m_threebgbtn;
    private GObject m_sixbgbtn;
    private GObject m_oneyesbtn;
    private GObject m_threeyesbtn;
    private GObject m_sixyesbtn;
    private GObject m_onenobtn;
    private GObject m_threenobtn;
    private GObject m_sixnobtn;
    
    private GObject m_allbtn;
    private ActivitySpace.Activitys activitys = ActivitySpace.Activitys.GrowthAward;
    /// <summary>
    /// Pay ids passed to platformGateway.Pay and compared with the id in each OnPayComplete result;
    /// each tier's handler acts only on its own id.
    /// </summary>
    private int m_oneId = 6;
    private int m_threeId = 7;
    private int m_sixId = 8;
    public override void OnGetComp()
    {
        bool showBottomBar = false;
        bool showTopBar = false;
        var delay = EffectsMgr.ins.UILoadingTime;
        this.SetParameters(true, showBottomBar, showTopBar, _guideNeedUI: delay, _bgType: UiBgType.Big);
        base.OnGetComp();
        // Init reads these counters and the components found here, so OnGetComp has to run before
        // it.
        m_Save = GrowSave.Loads();
        // Each named child must exist in mainComp; its button or text field is stored as a plain
        // GObject.
        m_oneAwardbtn = mainComp.GetChild("oneawardbtn").asButton;
        m_threeAwardbtn = mainComp.GetChild("threeawardbtn").asButton;
        m_sixAwardbtn = mainComp.GetChild("sixawardbtn").asButton;
        m_oneAwardleft=mainComp.GetChild("oneawardleft").asTextField;
        m_threeAwardleft=mainComp.GetChild("threeawardleft").asTextField;
        m_sixAwardleft=mainComp.GetChild("sixawardleft").asTextField;
        m_oneAwardright=mainComp.GetChild("oneawardright").asTextField;
        m_threeAwardright=mainComp.GetChild("threeawardright").asTextField;
        m_sixAwardright=mainComp.GetChild("sixawardright").asTextField;
        
        
        // These limits must agree with the caps 50, 20 and 10 used in the pay handlers, in Init
        // and in the progress labels.
        m_oneAwardleft.text="只能购买50次";
        m_threeAwardleft.text="只能购买20次";
        m_sixAwardleft.text="只能购买10次";

        m_onebgbtn = mainComp.GetChild("onebgbtn").asButton;
        m_threebgbtn = mainComp.GetChild("threebgbtn").asButton;
        m_sixbgbtn = mainComp.GetChild("sixbgbtn").asButton;
        c1 = mainComp.GetController("c1");
        c2 = mainComp.GetController("c2");
        c3 = mainComp.GetController("c3");
        all = mainComp.GetController("all");
        oneshow = mainComp.GetController("oneshow");
        threeshow = mainComp.GetController("threeshow");
        sixshow = mainComp.GetController("sixshow");
        m_message1 = mainComp.GetChild("message1").asCom;
        m_message2 = mainComp.GetChild("message2").asCom;
        m_message3 = mainComp.GetChild("message3").asCom;
        m_oneyesbtn = mainComp.GetChild("oneyesbtn").asButton;
        m_threeyesbtn = mainComp.GetChild("threeyesbtn").asButton;
        m_sixyesbtn = mainComp.GetChild("sixyesbtn").asButton;
        m_onenobtn = mainComp.GetChild("onenobtn").asButton;
        m_threenobtn = mainComp.GetChild("threenobtn").asButton;
        m_sixnobtn = mainComp.GetChild("sixnobtn").asButton;
        m_allbtn = mainComp.GetChild("allbtn").asButton;

    }

    /// <summary>
    /// Each button gets one handler here, and UnregisterAllMessages clears the listeners on the
    /// same thirteen buttons.
    /// </summary>
    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_oneAwardbtn.onClick.Add(OneAward);
        m_threeAwardbtn.onClick.Add(ThreeAward);
        m_sixAwardbtn.onClick.Add(SixAward);
        m_onebgbtn.onClick.Add(Ononebg);
        m_threebgbtn.onClick.Add(Onthreebg);
        m_sixbgbtn.onClick.Add(Onsixbg);
        m_oneyesbtn.onClick.Add(Ononeyes);
        m_threeyesbtn.onClick.Add(Onthreeyes);
        m_sixyesbtn.onClick.Add(Onsixyes);
        m_onenobtn.onClick.Add(Ononeno);
        m_threenobtn.onClick.Add(Onthreeno);
        m_sixnobtn.onClick.Add(Onsixno);
        m_allbtn.onClick.Add(Onall);
        
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_oneAwardbtn.onClick.Clear();
        m_threeAwardbtn.onClick.Clear();
        m_sixAwardbtn.onClick.Clear();
        m_onebgbtn.onClick.Clear();
        m_threebgbtn.onClick.Clear();
        m_sixbgbtn.onClick.Clear();
        m_oneyesbtn.onClick.Clear();
        m_threeyesbtn.onClick.Clear();
        m_sixyesbtn.onClick.Clear();
        m_onenobtn.onClick.Clear();
        m_threenobtn.onClick.Clear();
        m_sixnobtn.onClick.Clear();
        m_allbtn.onClick.Clear();
    }

    /// <summary>
    /// Result handler for the first tier. Only a successful result for m_oneId counts. If IsAcquire
    /// returns May, the counter rises and the reward is shown; otherwise a bag-full tip appears and
    /// the counter stays.
    /// </summary>
    private void OnePayComplete(int _id, bool _status)
    {
        if (_id == m_oneId && _status)
        {
            CommodityIsAcquire isAcquire = m_Data.m_onecommodityBag.IsAcquire();
            if (isAcquire == CommodityIsAcquire.May)
            {
                // Trace: at 48 a purchase makes 49 and takes the first branch, which shows
                // "(49/50)" and closes the confirm view; at 49 it makes 50, skips that branch and
                // takes the one below, which disables the button.
                m_Save.oneNum += 1;
                if (m_Save.oneNum < 50)
                {
                    SaveManager.Instance.SaveRmbCount(MathTool.toInt(m_Data.m_onecommodityBag.expendNum));
                    m_oneAwardright.text = "(" + m_Save.oneNum + "/50)";
                    m_Save.Save();
                    GameUtils.ShowRewardPanel(m_Data.m_onecommodityBag);
                    oneshow.SetSelectedIndex(0);
                }

                // A separate if, not else, so the purchase that reaches exactly 50 locks the
                // button with the middleBtn3 icon; Init uses >= to lock it again on later opens.
                if (m_Save.oneNum == 50)
                {
                    m_oneAwardright.text = "(" + m_Save.oneNum + "/50)";
                    m_Save.Save();
                    GameUtils.ShowRewardPanel(m_Data.m_onecommodityBag);
                    m_oneAwardbtn.icon = "ui://GrowUI/middleBtn3";
                    m_oneAwardbtn.enabled = false;
                }
            }
            else
            {
                GameUtils.ShowTips("背包装满了！！！");
            }

        }

        // Reached for every OnPayComplete, whatever its id or status, so one confirm click serves
        // at most one result.
        vp_GlobalEvent<int, bool>.Unregister("OnPayComplete", OnePayComplete);
    }

    /// <summary>
    /// Same flow as OnePayComplete for the second tier, with m_threeId and a cap of 20: a count of
    /// 19 becomes 20, shows "(20/20)" and disables the button.
    /// </summary>
    private void threePayComplete(int _id, bool _status)
    {
        if (_id == m_threeId && _status)
        {
            CommodityIsAcquire isAcquire = m_Data.m_threecommodityBag.IsAcquire();
            if (isAcquire == CommodityIsAcquire.May)
            {
                m_Save.threeNum += 1;
                if (m_Save.threeNum < 20)
                {
                    SaveManager.Instance.SaveRmbCount(MathTool.toInt(m_Data.m_threecommodityBag.expendNum));
                    m_threeAwardright.text = "(" + m_Save.threeNum + "/20)";
                    m_Save.Save();
                    GameUtils.ShowRewardPanel(m_Data.m_threecommodityBag);
                    threeshow.SetSelectedIndex(0);
                }

                if (m_Save.threeNum == 20)
                {
                    m_threeAwardright.text = "(" + m_Save.threeNum + "/20)";
                    m_Save.Save();
                    GameUtils.ShowRewardPanel(m_Data.m_threecommodityBag);
                    m_threeAwardbtn.icon = "ui://GrowUI/middleBtn3";
                    m_threeAwardbtn.enabled = false;
                }
            }
            else
            {
                GameUtils.ShowTips("背包装满了！！！");
            }

        }

        vp_GlobalEvent<int, bool>.Unregister("OnPayComplete", threePayComplete);
    }
    /// <summary>
    /// Same flow for the third tier, with m_sixId and a cap of 10.
    /// </summary>
    private void sixPayComplete(int _id, bool _status)
    {
        if (_id == m_sixId && _status)
        {
            CommodityIsAcquire isAcquire = m_Data.m_sixcommodityBag.IsAcquire();
            if (isAcquire == CommodityIsAcquire.May)
            {
                m_Save.sixNum += 1;
                if (m_Save.sixNum < 10)
                {
                    SaveManager.Instance.SaveRmbCount(MathTool.toInt(m_Data.m_sixcommodityBag.expendNum));
                    m_sixAwardright.text = "(" + m_Save.sixNum + "/10)";
                    m_Save.Save();
                    GameUtils.ShowRewardPanel(m_Data.m_sixcommodityBag);
                    sixshow.SetSelectedIndex(0);
                }

                if (m_Save.sixNum == 10)
                {
                    m_sixAwardright.text = "(" + m_Save.sixNum + "/10)";
                    m_Save.Save();
                    GameUtils.ShowRewardPanel(m_Data.m_sixcommodityBag);
                    m_sixAwardbtn.icon = "ui://GrowUI/middleBtn3";
                    m_sixAwardbtn.enabled = false;
                }
            }
            else
            {
                GameUtils.ShowTips("背包装满了！！！");
            }

        }

        vp_GlobalEvent<int, bool>.Unregister("OnPayComplete", sixPayComplete);
    }

    public override void Init()
    {
        base.Init();
        // m_Data stays null if the manager returns nothing or data of another type; the pay
        // handlers read its bags, so they need this lookup to succeed.
        m_mgr = GameUtils.GetModule<ActivityManager>();
        var data = m_mgr.GetActivityData(activitys);
        if (data != null)
        {
            this.m_Data = data as ActivitySpace.GrowthAwardData;
        }

        // Using >= keeps a tier locked even when its saved count is already past the cap.
        if (m_Save.oneNum >= 50)
        {
            m_oneAwardbtn.icon = "ui://GrowUI/middleBtn3";
            m_oneAwardbtn.enabled = false;
        }

        if (m_Save.threeNum >= 20)
        {
            m_threeAwardbtn.icon = "ui://GrowUI/middleBtn3";
            m_threeAwardbtn.enabled = false;
        }

        if (m_Save.sixNum >= 10)
        {
            m_sixAwardbtn.icon = "ui://GrowUI/middleBtn3";
            m_sixAwardbtn.enabled = false;
        }

        // Progress labels show the count over the cap, e.g. "(12/50)".
        m_oneAwardright.text = "(" + m_Save.oneNum + "/50)";
        m_threeAwardright.text = "(" + m_Save.threeNum + "/20)";
        m_sixAwardright.text = "(" + m_Save.sixNum + "/10)";
        m_oneyesbtn.text="确定";
        m_threeyesbtn.text="确定";
        m_sixyesbtn.text="确定";
        m_onenobtn.text="取消";
        m_threenobtn.text="取消";
        m_sixnobtn.text="取消";
    }

    /// <summary>
    /// Only opens the confirm view; payment starts from Ononeyes.
    /// </summary>
    private void OneAward()
    {
        oneshow.SetSelectedIndex(1);
       
    }

    private void Ononeyes()
    {
        // Registered before Pay, so the handler is in place for any result raised during or after
        // the call.
        vp_GlobalEvent<int, bool>.Register("OnPayComplete", OnePayComplete);
        GameManager.Instance.platformGateway.Pay(m_oneId);
        
    }

    /// <summary>
    /// Closes the confirm view without paying.
    /// </summary>
    private void Ononeno()
    {
        oneshow.SetSelectedIndex(0);
    }

    private void ThreeAward()
    {
        threeshow.SetSelectedIndex(1);
    }

    private void Onthreeyes()
    {
        // Second-tier counterpart of Ononeyes, using threePayComplete and m_threeId.
        vp_GlobalEvent<int, bool>.Register("OnPayComplete", threePayComplete);
        GameManager.Instance.platformGateway.Pay(m_threeId);
    }

    private void Onthreeno()
    {
        threeshow.SetSelectedIndex(0);
    }

    private void SixAward()
    {
        sixshow.SetSelectedIndex(1);
    }

    private void Onsixyes()
    {
        vp_GlobalEvent<int, bool>.Register("OnPayComplete", sixPayComplete);
        GameManager.Instance.platformGateway.Pay(m_sixId);
    }

    private void Onsixno()
    {
        sixshow.SetSelectedIndex(0);
    }
    /// <summary>
    /// Toggles the first detail message. If c1 is 0, this message becomes the only one shown and c2
    /// and c3 are reset; if c1 is 1, the message is hidden. This button's icon is highlighted
    /// either way.
    /// </summary>
    private void Ononebg()
    {
        all.SetSelectedIndex(1);
        m_onebgbtn.icon = "ui://FudaiUI/底图选中";
        m_threebgbtn.icon = "ui://FudaiUI/底";
        m_sixbgbtn.icon = "ui://FudaiUI/底";
        if (c1.selectedIndex == 0)
        {
            c1.selectedIndex = 1;
            c2.selectedIndex = 0;
            c3.selectedIndex = 0;
            m_message1.visible = true;
            m_message2.visible = false;
            m_message3.visible = false;
            
        }
        else
        {
            c1.selectedIndex = 0;
            m_message1.visible = false;
        }
    }
    /// <summary>
    /// Mirror of Ononebg for the second message, keyed on c2.
    /// </summary>
    private void Onthreebg()
    {
        all.SetSelectedIndex(1);
        m_onebgbtn.icon = "ui://FudaiUI/底";
        m_threebgbtn.icon = "ui://FudaiUI/底图选中";
        m_sixbgbtn.icon = "ui://FudaiUI/底";
        if (c2.selectedIndex == 0)
        {
            c1.selectedIndex = 0;
            c2.selectedIndex = 1;
            c3.selectedIndex = 0;
            m_message1.visible = false;
            m_message2.visible = true;
            m_message3.visible = false;
        }
        else
        {
            c2.selectedIndex = 0;
            m_message2.visible = false;
        }
    }

    /// <summary>
    /// Mirror of Ononebg for the third message, keyed on c3.
    /// </summary>
    private void Onsixbg()
    {
        all.SetSelectedIndex(1);
        m_onebgbtn.icon = "ui://FudaiUI/底";
        m_threebgbtn.icon = "ui://FudaiUI/底";
        m_sixbgbtn.icon = "ui://FudaiUI/底图选中";
        if (c3.selectedIndex == 0)
        {
            c1.selectedIndex = 0;
            c2.selectedIndex = 0;
            c3.selectedIndex = 1;
            m_message1.visible = false;
            m_message2.visible = false;
            m_message3.visible = true;
        }
        else
        {
            c3.selectedIndex = 0;
            m_message3.visible = false;
        }
    }

    private void Onall()
    {
        // Resets all four controllers to 0; the message components' visible flags are not changed
        // here.
        all.SetSelectedIndex(0);
        c1.SetSelectedIndex(0);
        c2.SetSelectedIndex(0);
        c3.SetSelectedIndex(0);
    }
}

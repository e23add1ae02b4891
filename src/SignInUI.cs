/*
 * Drives the sign-in activity window: a list of daily sign-in rows plus one extra bag reward taken
 * from the table's last row. OnGetComp loads the save and finds the widgets. Init closes the
 * window if the activity is absent, then works out today's position and fills both lists. The bag
 * can be claimed once per day in a lunch window or an evening window. Inter picks the window from
 * the device clock, and OnTime checks the claim against network time before granting it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using ActivitySpace;
using HutongGames.PlayMaker;

public class SignInUI : UIBase
{
    public GList m_SingnInlist;
    public GList m_ShowList;
    public GObject m_GetBtn;
    /// <summary>
    /// When true, the save's SignInNum is used as today's position instead of the date-based
    /// position.
    /// </summary>
    public static bool debuger = false;
    public SignInSave m_Save = null;
    public Controller m_GetBtnStr;
    public List<CSV.SignIns.line> SignInInfo = null;
    private GObject m_explain = null;
    public CSV.SignIns.line ShowInfo = null;
    /// <summary>
    /// Index of today's row in SignInInfo. RenderListItem compares each row index against it.
    /// </summary>
    public int CurPos = 0;
    public SignInData m_Data = null;
    public CommodityBag m_CommData = null;
    public Controller m_timesign;

    public override void SetPackageItemExtension()
    {
        GameUtils.SetPackageItemExtension<SignInUI, SignInItem>(this);
    }

    public override void OnGetComp()
    {
        bool IsAutoGC = false;
        bool IsGameMode = false;
        float LoadingTime = EffectsMgr.ins.UILoadingTime;
        // Passes the UI settings positionally. Their meaning is defined by UIBase.
        SetParameters(
            true,
            IsAutoGC,
            IsGameMode,
            false,
            false,
            false,
            true,
            LoadingTime,
            UiBgType.Big,
            string.Empty);
        base.OnGetComp();
        // The save is loaded here so it exists before Init uses it.
        m_Save = SignInSave.Loads();
        m_SingnInlist = mainComp.GetChild("SingnInlist").asList;
        m_ShowList = mainComp.GetChild("ShowList").asList;
        m_GetBtnStr = mainComp.GetController("getBtnStr");
        m_GetBtn = mainComp.GetChild("GetBtn");
        m_explain = mainComp.GetChild("explain");
        m_timesign = mainComp.GetController("timesign");
    }

    public override void Init()
    {
        base.Init();
        // FirstTime is given the cut time before GetSignInPos reads a position based on that same
        // time.
        m_Save.FirstTime(GetCutTime());
        ActivityDataBase data = GameUtils.GetModule<ActivityManager>().GetActivityData(Activitys.SignIn);
        if (data == null)
        {
            debug.log("活动过期", 0);
            Close(10);
            return;
        }
        if (debuger)
        {
            CurPos = m_Save.SignInNum;
        }
        else
        {
            CurPos = m_Save.GetSignInPos(GetCutTime());
        }

        // InitInfo must run before numItems is set, because setting numItems calls the renderers,
        // which index SignInInfo and m_CommData.
        m_Data = data as SignInData;
        InitInfo();
        m_SingnInlist.itemRenderer = RenderListItem;
        m_SingnInlist.numItems = SignInInfo.Count;
        m_ShowList.itemRenderer = ShowListItem;
        m_ShowList.numItems = m_CommData.commodityItems.Count;
        m_timesign.SetSelectedIndex(Inter());
        // Saves when SignInNum has reached the bag row's day minus one and monthOverBag is 2.
        // UpSignInList applies the same test but also resets the value to 0.
        if (m_Save.SignInNum >= ShowInfo.day - 1 && m_Save.monthOverBag == 2)
        {
            m_Save.Save();
        }
    }

    /// <summary>
    /// Every table row except the last becomes a daily entry. The last row becomes ShowInfo and
    /// defines the bag. With N rows the list shows N−1 days, and an empty table leaves ShowInfo
    /// null.
    /// </summary>
    public void InitInfo()
    {
        SignInInfo = new List<CSV.SignIns.line>();
        int rowCount = CSV.SignIns.Instance().num();
        for (int i = 0; i < rowCount; ++i)
        {
            string col = CSV.SignIns.Instance().get(i, "ID");
            CSV.SignIns.line data = CSV.SignIns.getline(col);
            if (i == rowCount - 1)
            {
                ShowInfo = data;
                m_CommData = CommodityBag.CreateCommodity((int)ShowInfo.CommdityID, AssetType.RMB);
                continue;
            }
            SignInInfo.Add(data);
        }
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_GetBtn.onClick.Add(OverBag);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_GetBtn.onClick.Clear();
    }

    public void OverBag()
    {
        TimeTool.NetTime(OnTime);
    }

    /// <summary>
    /// Needs a successful network time. Page 1 of timesign uses the evening record and page 0 the
    /// lunch record. A claim goes through only if the network date is a new day compared with the
    /// stored claim time and the device clock is inside the window. It sets monthOverBag to 1 and
    /// stores the network time so a second claim that day is refused.
    /// </summary>
    void OnTime(NetTimeBag obj)
    {
        if (obj._netState == NetState.Succeed)
        {
            if (m_timesign.selectedIndex == 1)
            {
                DateTime time = TimeTool.GetDate(m_Save.NightTime);
                if (TimeTool.isNewDay(obj._dateTime, time))
                {
                    if (IsNight())
                    {
                        GameUtils.ShowRewardPanel(m_CommData);
                        m_Save.monthOverBag = 1;
                        m_Save.NightTime = TimeTool.GetNow(obj._dateTime);
                        m_Save.Save();
                    }
                    else
                    {
                        GameUtils.ShowTips("本时间段不能领取哦");
                    }
                }
                else
                {
                    GameUtils.ShowTips("当前精力已领取过");
                }
            }
            else
            {
                DateTime time = TimeTool.GetDate(m_Save.LunchTime);
                if (TimeTool.isNewDay(obj._dateTime, time))
                {
                    if (IsLunch())
                    {
                        GameUtils.ShowRewardPanel(m_CommData);
                        m_Save.monthOverBag = 1;
                        m_Save.LunchTime = TimeTool.GetNow(obj._dateTime);
                        m_Save.Save();
                    }
                    else
                    {
                        GameUtils.ShowTips("本时间段不能领取哦");
                    }
                }
                else
                {
                    GameUtils.ShowTips("当前精力已领取过");
                }
            }
        }
        else
        {
            GameUtils.ShowTips("网络连接错误!" + obj._netState.ToString());
        }
    }

    /// <summary>
    /// Compares only hours and minutes of the device clock. If IntToDateTime gives 18:00 and 20:00,
    /// then 19:59 passes the first test, 20:00 passes the second, and 20:01 fails.
    /// </summary>
    public bool IsNight()//18:00 至20:00
    {
        DateTime time = DateTime.Now;
        DateTime start = TimeTool.IntToDateTime(1800, true);
        DateTime end = TimeTool.IntToDateTime(2000, false);
        if (time.Hour >= start.Hour && time.Hour < end.Hour)
            return true;
        else if (time.Hour == end.Hour && time.Minute <= end.Minute)
            return true;

        return false;
    }

    public bool IsLunch()//12:00 至 13:00
    {
        DateTime time = DateTime.Now;
        DateTime start = TimeTool.IntToDateTime(1200, true);
        DateTime end = TimeTool.IntToDateTime(1300, false);
        if (time.Hour >= start.Hour && time.Hour < end.Hour)
            return true;
        else if (time.Hour == end.Hour && time.Minute <= end.Minute)
            return true;

        return false;
    }

    /// <summary>
    /// Returns 1 for device-clock hours 13 to 19 (the evening page) and 0 otherwise. Minutes are
    /// ignored, so 19:59 gives 1 and 20:00 gives 0.
    /// </summary>
    public int Inter()
    {
        DateTime time = DateTime.Now;
        DateTime start = TimeTool.IntToDateTime(1300, true);
        DateTime end = TimeTool.IntToDateTime(2000, true);
        if (time.Hour >= start.Hour && time.Hour < end.Hour)
        {
            return 1;
        }
        return 0;
    }

    public override UiLayerType GetUiLayer()
    {
        return UiLayerType.MiddleLayer;
    }

   public void UpSignInList()
    {
        m_SingnInlist.numItems = SignInInfo.Count;
        if (m_Save.SignInNum >= ShowInfo.day - 1 && m_Save.monthOverBag == 2)
        {
            m_Save.monthOverBag = 0;
            m_Save.Save();
        }

    }

    /// <summary>
    /// Row state comes from the row's offset to today. For today (offset 0), a saved value of 1
    /// gives state 2 and a saved value of 3 gives state 3. For past rows only a saved 3 gives state
    /// 3, and any other value stays 0. Future rows always get state 1. Example: with CurPos 3, row
    /// 1 is past and row 5 is future.
    /// </summary>
    void RenderListItem(int id, GObject obj)
    {
        SignInItem item = obj as SignInItem;
        int state = 0;
        int SignInDay = (int)SignInInfo[id].ID;
        int QAalId = CurPos - id;
        if (QAalId == 0)
        {
            if (m_Save.SignInState[SignInDay] == 1)
                state = 2;
            else if (m_Save.SignInState[SignInDay] == 3)
                state = 3;
        }
        else if (QAalId >= 1)
        {
            if (m_Save.SignInState[SignInDay] == 3)
                state = 3;
        }
        else if (QAalId <= -1)
        {
            state = 1;
        }
        item.SetData(this, SignInDay, m_Save, state, id);
    }

    void ShowListItem(int id, GObject obj)
    {
        CommodityItemBag commitem = m_CommData.commodityItems[id];
        GameUtils.SetItemRahmen(obj.asLabel, commitem, false, true);
    }

    public DateTime GetCutTime()
    {
        return TimeTool.CutTime();
    }

}

/*
 * Opens a tabbed activity window. Show picks a group of activity sub-panels from the requested
 * activity and drops any that UiAddable rejects. It reuses an already loaded panel of the same
 * type or loads a new one into mainComp, then lists the group's panels as label tabs. m_subPanels
 * keeps every loaded panel across Show calls, while m_list holds only the current group in tab
 * order. Refresh makes the selected tab's panel visible and picks the background page and dragon
 * boat flag. OnGetComp has to run before Init and Show, because it creates the lists, flag images,
 * saves and controller they use.
 */
using System;
using System.Collections.Generic;
using ActivitySpace;
using FairyGUI;
using UniRx;
using UnityEngine;

public class ActBaseUI : UIBase
{
    GList m_labelList;
    /// <summary>
    /// Position in m_list of the panel whose type equals m_showType, or -1 when no added panel
    /// matches.
    /// </summary>
    int m_showIndex;
    Activitys m_showType;
    /// <summary>
    /// Every panel this window has loaded, kept across Show calls so a later Show can reuse a panel
    /// of the same type; force-closed and cleared in OnRemoved.
    /// </summary>
    List<UIBase> m_subPanels;
    /// <summary>
    /// Current group in tab order; an index here is the same as the label list item index and the
    /// argument to Refresh.
    /// </summary>
    protected List<UniRx.Tuple<Activitys, UIBase>> m_list;
    /// <summary>
    /// Static, so each OnGetComp call overwrites these with the newest window's images.
    /// </summary>
    public static GImage m_signinflag;
    public static GImage m_gradeflag;
    public static GImage m_dragonBoatflag;
    GradebagSave m_grade;
    int m_Level;
    SignInSave m_signin;
    Controller m_bgCtrl;
    GLoader m_bgLoader1;
    GLoader m_bgLoader2;

    public ActBaseUI() : base()
    {
    }

    public override void OnGetComp()
    {
        bool showAnimUi = EffectsMgr.ins.ShowAnimUI;
        float loadingTime = EffectsMgr.ins.UILoadingTime;
        SetParameters(true, true, true, false, showAnimUi, false, false, loadingTime, UiBgType.Act, string.Empty);
        base.OnGetComp();
        m_labelList = mainComp.GetChild("labelList").asList;

        m_subPanels = new List<UIBase>();
        m_list = new List<UniRx.Tuple<Activitys, UIBase>>();
        m_signinflag = mainComp.GetChild("signinflag").asImage;
        m_gradeflag = mainComp.GetChild("gradeflag").asImage;
        m_dragonBoatflag = mainComp.GetChild("dragonBoatflag").asImage;
        // Hidden until Refresh or Show decides the current group should show it.
        m_dragonBoatflag.visible = false;

        m_grade = GradebagSave.Loads();
        m_signin = SignInSave.Loads();
        // Level is read only here, so GradeFlag compares against the level at the time of
        // OnGetComp, not the live value.
        m_Level = (GameUtils.Hero.m_AttrStrategy.m_AttrBuilder.m_RoleAttr as PlayerAttr).m_Level;
        // Called with TimeTool.CutTime() before Init reads todayCan through SigninFlag.
        m_signin.ReToday(GetCutTime());

        m_bgCtrl = mainComp.GetController("bgCtrl");
        m_bgLoader1 = mainComp.GetChild("bgLoader1").asLoader;
        m_bgLoader2 = mainComp.GetChild("bgLoader2").asLoader;
    }
    public override void Init()
    {
        base.Init();
        m_bgLoader1.url = "FairyGUI/Bg/BgLoader1";
        m_bgLoader2.url = "FairyGUI/Bg/BgLoader2";
        Flag(GradeFlag(), SigninFlag());
    }

    public override void Close(float time = 0.2f)
    {
        base.Close();
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        // Set replaces any earlier handler, so registering twice does not make a click fire
        // OnSwitchLab twice.
        m_labelList.onClickItem.Set(OnSwitchLab);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_labelList.onClickItem.Clear();
    }

    public override void OnRemoved()
    {
        base.OnRemoved();
        // Loaded sub-panels belong to this window, so they are force-closed with it and the list
        // emptied; the next Show then loads fresh panels.
        for (int index = 0; index < m_subPanels.Count; index++)
        {
            m_subPanels[index].ForceClose();
        }

        m_subPanels.Clear();
    }

    void OnSwitchLab(FairyGUI.EventContext context)
    {
        // context.data is the clicked list item; anything that is not a button is ignored.
        var btn = (context.data as GObject).asButton;
        if (btn == null)
            return;

        // The list's selectedIndex lines up with m_list because RenderLabel drew the items in
        // m_list order.
        Refresh(m_labelList.selectedIndex);
    }

    /// <summary>
    /// _index is a position in m_list; -1 or an out-of-range value hides every panel. Background
    /// page comes from the opened group (m_showType), not the clicked tab's type. Example: sign-in
    /// group gives SignIn, LevelAward, MorrowAward, so tab 2 selects page 1. The growth group gives
    /// GrowthAward, Fudai, TotalCharge, DragonBoat, so tab 3 selects page 2. Every other case uses
    /// page 0.
    /// </summary>
    public void Refresh(int _index)
    {
        for (int index = 0; index < m_list.Count; index++)
        {
            if (index == _index)
            {
                if (m_list[index].Item2.mainComp.visible == false)
                {
                    m_list[index].Item2.mainComp.visible = true;
                }
            }
            else
            {
                if (m_list[index].Item2.mainComp.visible == true)
                {
                    m_list[index].Item2.mainComp.visible = false;
                }
            }
        }


        if (_index == 2)
        {
            if (m_showType == Activitys.SignIn
            || m_showType == Activitys.LevelAward
            || m_showType == Activitys.MorrowAward)
            {
                m_bgCtrl.SetSelectedIndex(1);
            }
            else
            {
                m_bgCtrl.SetSelectedIndex(0);
            }
        }
        else if (_index == 3)
        {
            if (m_showType == Activitys.Fudai
            || m_showType == Activitys.GrowthAward
            || m_showType == Activitys.DragonBoat
            || m_showType == Activitys.TotalCharge)
            {
                m_bgCtrl.SetSelectedIndex(2);
            }
            else
            {
                m_bgCtrl.SetSelectedIndex(0);
            }
        }
        else
        {
            m_bgCtrl.SetSelectedIndex(0);
        }


        // Flag shows only when dragon boat activity data exists and the window was opened on the
        // growth group.
        if (GameUtils.GetModule<ActivityManager>().GetActivityData(Activitys.DragonBoat) != null)
        {
            if (m_showType == Activitys.Fudai
            || m_showType == Activitys.GrowthAward
            || m_showType == Activitys.DragonBoat
            || m_showType == Activitys.TotalCharge)
            {
                m_dragonBoatflag.visible = true;
            }
            else
            {
                m_dragonBoatflag.visible = false;
            }
        }
        else
        {
            m_dragonBoatflag.visible = false;
        }
    }

    public void Show(Activitys _actType)
    {
        // Stays -1 unless AddSubPanels adds a panel of the requested type.
        m_showIndex = -1;
        m_showType = _actType;
        // Only the tab list is reset; m_subPanels is kept so AddSubPanels can reuse loaded panels.
        m_list.Clear();
        // New instances act as type templates; when a panel of the same type is already loaded,
        // GetUI returns it and the new instance is not used.
        List<UniRx.Tuple<Activitys, UIBase>> _panels = new List<UniRx.Tuple<Activitys, UIBase>>();
        // Types outside these cases add nothing, so m_list stays empty and AddSubPanels is
        // skipped, which also leaves loaded panels in place.
        switch (_actType)
        {
            case Activitys.FirstCharge:
                m_gradeflag.alpha = 0;
                m_signinflag.alpha = 0;
                _panels.Add(new UniRx.Tuple<Activitys, UIBase>(Activitys.FirstCharge, new OnepayUI()));
                break;
            case Activitys.Fudai:
            case Activitys.GrowthAward:
            case Activitys.TotalCharge:
            case Activitys.DragonBoat:
                m_gradeflag.alpha = 0;
                m_signinflag.alpha = 0;
                // Add order is tab order, so GrowthAward is tab 0 even when Show is called with
                // Fudai.
                _panels.Add(new UniRx.Tuple<Activitys, UIBase>(Activitys.GrowthAward, new GrowUI()));
                _panels.Add(new UniRx.Tuple<Activitys, UIBase>(Activitys.Fudai, new FudaiUI()));
                _panels.Add(new UniRx.Tuple<Activitys, UIBase>(Activitys.TotalCharge, new TotalChargeUI()));
                _panels.Add(new UniRx.Tuple<Activitys, UIBase>(Activitys.DragonBoat, new DragonBoatUI()));                
                break;
            case Activitys.SignIn:
            case Activitys.LevelAward:
            case Activitys.MorrowAward:
                m_gradeflag.alpha = 1;
                m_signinflag.alpha = 1;
                _panels.Add(new UniRx.Tuple<Activitys, UIBase>(Activitys.SignIn, new SignInUI()));
                _panels.Add(new UniRx.Tuple<Activitys, UIBase>(Activitys.LevelAward, new GradebagUI()));
                _panels.Add(new UniRx.Tuple<Activitys, UIBase>(Activitys.MorrowAward, new MorrowAwardUI()));
                break;
        }
        if (_panels.Count > 0)
            AddSubPanels(_panels);

        // Tabs appear only for two or more panels; with one panel the list is emptied and Refresh
        // is not called.
        if (m_list.Count > 1)
        {
            m_labelList.itemRenderer = RenderLabel;
            m_labelList.numItems = m_list.Count;
            m_labelList.selectedIndex = m_showIndex;
            Refresh(m_showIndex);
        }
        else
        {
            m_labelList.numItems = 0;
        }

        // Runs after Refresh and overrides its background choice for these two types, whichever
        // tab was selected.
        if (m_showType == Activitys.MorrowAward)
        {
            m_bgCtrl.SetSelectedIndex(1);
            m_dragonBoatflag.visible = false;
        }
        else if (m_showType == Activitys.DragonBoat)
        {
            m_bgCtrl.SetSelectedIndex(2);
            m_dragonBoatflag.visible = true;
        }
    }

    /// <summary>
    /// Icon names come from the enum name: SignIn gives "SignIn_dark" for iconUp and "SignIn_light"
    /// for iconDown.
    /// </summary>
    private void RenderLabel(int index, GObject obj)
    {
        GButton item = obj.asButton;
        GLoader icon1 = item.GetChild("iconUp").asLoader;
        GLoader icon2 = item.GetChild("iconDown").asLoader;
        string url = m_list[index].Item1.ToString();
        icon1.url = IconManager.GetUrlByFairyAtals(uiName, string.Format("{0}_dark", url));
        icon2.url = IconManager.GetUrlByFairyAtals(uiName, string.Format("{0}_light", url));
    }

    /// <summary>
    /// FirstCharge, Fudai, GrowthAward and unlisted types such as TotalCharge are always allowed.
    /// SignIn, LevelAward and MorrowAward need activity data that does not report Over. DragonBoat
    /// needs only its data, and TreeAward needs the saved TreeLooted flag to be false.
    /// </summary>
    bool UiAddable(Activitys _type)
    {
        var activityMgr = GameUtils.GetModule<ActivityManager>();
        switch (_type)
        {
            case Activitys.FirstCharge:
                return true;
            case Activitys.Fudai:
                return true;
            case Activitys.GrowthAward:
                return true;
            case Activitys.SignIn:
                var data = activityMgr.GetActivityData(Activitys.SignIn);
                if (data == null) return false;
                var signInData = data as SignInData;
                if (!signInData.Over()) return true;
                return false;
            case Activitys.LevelAward:
                var data1 = activityMgr.GetActivityData(Activitys.LevelAward);
                if (data1 == null) return false;
                var data2 = data1 as LevelAwardData;
                if (data2.Over()) return false;
                return true;
            case Activitys.TreeAward:
                var _bool = Singleton<SaveManager>.Instance.GetData<bool>(SaveManager.GenericSave.TreeLooted);
                return !_bool;
            case Activitys.MorrowAward:
                var data3 = activityMgr.GetActivityData(Activitys.MorrowAward);
                if (data3 == null) return false;
                if (((MorrowAwardData)data3).Over()) return false;
                return true;
            case Activitys.DragonBoat:
                var data4 = activityMgr.GetActivityData(Activitys.DragonBoat);
                if (data4 == null)
                    return false;
                return true;
            default:
                return true;
        }
    }

    /// <summary>
    /// For each allowed entry, reuses the loaded panel of that type or loads and tracks a new one,
    /// then appends it to m_list.
    /// </summary>
    void AddSubPanels(List<UniRx.Tuple<Activitys, UIBase>> _panels)
    {
        for (int i = 0; i < _panels.Count; i++)
        {
            if (UiAddable(_panels[i].Item1))
            {
                var ui = GetUI(_panels[i].Item2);
                if (ui == null)
                {
                    ui = GameUtils.UiMgr.LoadUI(_panels[i].Item2, mainComp);
                    m_subPanels.Add(ui);

                }
                else
                {

                    // A reused panel is re-initialised instead of loaded again.
                    ui.Init();
                }
                m_list.Add(new UniRx.Tuple<Activitys, UIBase>(_panels[i].Item1, ui));
                // Index is taken in m_list, not _panels, so skipped entries shift it. Example:
                // Show(DragonBoat) with all four allowed gives 3; with no dragon boat data that
                // entry is skipped and the index stays -1.
                if (m_showType == _panels[i].Item1)
                    m_showIndex = m_list.Count - 1;
            }
        }
        // Runs after m_list is complete, so only panels outside the new group are closed.
        RemoveRedundantPanels();
    }

    /// <summary>
    /// Matches by runtime type only, returning the first loaded panel of that type or null.
    /// </summary>
    UIBase GetUI(UIBase _base)
    {
        UIBase _ui = m_subPanels.Find(p => p.GetType() == _base.GetType());
        if (_ui != null) { return _ui; }
        return null;
    }

    /// <summary>
    /// Force-closes and forgets every loaded panel whose type is not in the current group.
    /// </summary>
    void RemoveRedundantPanels()
    {
        List<UIBase> _lsPanel = new List<UIBase>();
        for (int i = 0; i < m_list.Count; i++)
        {
            _lsPanel.Add(m_list[i].Item2);
        }

        List<int> deleteUIs = new List<int>();
        for (int index = 0; index < m_subPanels.Count; index++)
        {
            var ui = _lsPanel.Find(p => p.GetType() == m_subPanels[index].GetType());
            if (ui == null)
                deleteUIs.Add(index);
        }

        // Walks the collected indexes from last to first, so removing a higher index never shifts
        // a lower one still waiting to be read.
        for (int i = deleteUIs.Count - 1; i >= 0; i--)
        {
            var ui = m_subPanels[deleteUIs[i]];
            ui.ForceClose();
            m_subPanels.Remove(ui);
        }
    }

    public void Close(ActivitySpace.Activitys _type)
    {
    }

    /// <summary>
    /// Show sets these images' alpha per group, so a dot appears only when this makes it visible
    /// and the current group set alpha to 1.
    /// </summary>
    public void Flag(bool isCangrade = false, bool isCansignin = false)
    {
        m_gradeflag.visible = isCangrade;
        m_signinflag.visible = isCansignin;
    }

    /// <summary>
    /// True when any level milestone of 5, 10, 15 or 20 is reached but not yet marked claimed.
    /// Example: level 12 with isFive true and isTen false returns true at the second check.
    /// </summary>
    public bool GradeFlag()
    {
        if (m_grade.isFive == false && m_Level >= 5)
        {
            return true;
        }
        if (m_grade.isTen == false && m_Level >= 10)
        {
            return true;
        }
        if (m_grade.isFifteen == false && m_Level >= 15)
        {
            return true;
        }
        if (m_grade.isTwenty == false && m_Level >= 20)
        {
            return true;
        }
        return false;
    }

    public bool SigninFlag()
    {
        if (m_signin.todayCan)
        {
            return true;
        }
        return false;
    }

    public DateTime GetCutTime()
    {
        return TimeTool.CutTime();
    }
}

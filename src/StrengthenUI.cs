/*
 * Hosts three tabbed sub-panels (strengthen, level awards and achievements), whose array index
 * matches the page index of the Panel controller. Opening a page initializes its panel the first
 * time and resets it on later visits. A three-button list supplies two flag images that mark the
 * level-award and achievement tabs. Those flags are driven by saved achievement states and by a
 * notify callback.
 */
using UnityEngine;
using FairyGUI;
using DG.Tweening;

public class StrengthenUI : UIBase
{
    static EventCallback0 atc;

    Controller PanelController;
    StrengthenPanel Strengthenpanel;
    LevelAwardPanel LevelAwardpanel;
    AchievementPanel Achievementpanel;
    UISubPanel[] Panels;
    //control
    GList m_list;

    public GImage m_levelAwardflag;
    public GImage m_achieveflag;
    public override void SetPackageItemExtension()
    {
        // Registers the sub-panel classes so that the GetChild casts in OnGetComp return those
        // types.
        GameUtils.SetPackageItemExtension<StrengthenUI, StrengthenPanel>(this);
        GameUtils.SetPackageItemExtension<StrengthenUI, LevelAwardPanel>(this);
        GameUtils.SetPackageItemExtension<StrengthenUI, AchievementPanel>(this);
    }

    public override void OnGetComp()
    {
        bool value = EffectsMgr.ins.ShowAnimUI;
        float time = EffectsMgr.ins.UILoadingTime;
        this.SetParameters(true, true, true, false, value, false, false, time, UiBgType.Big, string.Empty);

        base.OnGetComp();
        this.PanelController = this.mainComp.GetController("Panel");
        m_list = mainComp.GetChild("btnlist").asList;

        this.Strengthenpanel = (StrengthenPanel)this.mainComp.GetChild("StrengthenPanel");
        this.LevelAwardpanel = (LevelAwardPanel)this.mainComp.GetChild("LevelAwardPanel");
        this.Achievementpanel = (AchievementPanel)this.mainComp.GetChild("AchievementPanel");

        // The order here must follow the controller's page order, because DoRefresh indexes this
        // array by page.
        this.Panels = new UISubPanel[3];
        this.Panels[0] = this.Strengthenpanel;
        this.Panels[1] = this.LevelAwardpanel;
        this.Panels[2] = this.Achievementpanel;

    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        this.closeBtn.onClick.Add(() =>
        {
            // Closing the window sets the static DeadUI.stop flag.
            DeadUI.stop = true;
        });
        this.PanelController.onChanged.Add(OnPanelRefresh);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        this.closeBtn.onClick.Clear();
        this.PanelController.onChanged.Clear();
    }

    /// <summary>
    /// Limits the notify registration in Init to one per instance, however often Init runs.
    /// </summary>
    bool isOn = false;
    public override void Init()
    {
        base.Init();
        FlagReFresh();
        AchievementSave data = AchievementSave.Loads();


        foreach (var item in data.AchieveState)
        {
            // Any achievement in state 2 shows the flag, and nothing here hides it again.
            if (item.Value == 2)
            {
                m_achieveflag.visible = true;
            }
        }
        if (!isOn)
        {
            Singleton<NotifyMgr>.Instance.Register(NotifyMgr.Nodes(91, false, false, SetExclamation));
            isOn = true;
        }
    }

    public override void Close(float time = 0)
    {
        base.Close(0);
    }

    public override void LoadSubPanel(int _index)
    {
        base.LoadSubPanel(_index);
        // DoRefresh is called directly here, while OnPanelRefresh covers page changes raised
        // through the controller's onChanged event.
        this.PanelController.SetSelectedIndex(_index);
        this.DoRefresh(_index);
    }

    void DoRefresh(int _type)
    {
        // The first visit calls Init with this window as parent, and later visits call Reset.
        if (!this.Panels[_type].Initialized)
        {
            this.Panels[_type].Init(this);
        }
        else
        {
            this.Panels[_type].Reset();
        }
    }
    void OnPanelRefresh()
    {
        this.DoRefresh(this.PanelController.selectedIndex);
    }
    void FlagReFresh()
    {
        m_list.itemRenderer = RenderItem;
        // There are always three buttons. RenderItem keeps the flag images of buttons 1 and 2, and
        // button 0 has none.
        m_list.numItems = 3;
    }

    void RenderItem(int index, GObject obj)
    {
        switch (index)
        {
            case 0:

                break;
            case 1:
                m_levelAwardflag = obj.asButton.GetChild("flag").asImage;
                break;
            case 2:
                m_achieveflag = obj.asButton.GetChild("flag").asImage;
                break;
        }
    }

    public void SetExclamation(bool obj)
    {
        if (obj)
        {
            // The flag stays null until RenderItem has run for button 1, so the callback changes
            // nothing before then.
            if (m_levelAwardflag != null)
                m_levelAwardflag.visible = true;
        }
        else if (m_levelAwardflag != null)
            m_levelAwardflag.visible = false;
    }

}

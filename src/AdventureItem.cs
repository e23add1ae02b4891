/*
 * Shows one adventure mission card and persists that mission's progress. AdventureData stores each
 * field in SaveGame under a key built from the field name plus the mission ID. AdventureItem reads
 * those fields in SetData to draw either the idle card or a running countdown. Countdowns run in a
 * per-frame UniRx subscription, which RefreshTime rebuilds after a time reduction is bought. The
 * accept, claim and speed-up buttons hand work to AdventurePanel, SaveManager, the reward panel
 * and the video-ad events. SetData must run before the buttons are used, because it supplies the
 * panel and the mission ID.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using BayatGames.SaveGamePro;
using UniRx;
using System;
using UnityEngine.UI;
/// <summary>
/// Per-mission saved state with no fields cached in memory. Every getter reads SaveGame and every
/// setter writes it, so two instances with the same missionID see the same values. missionID must
/// be set before any other member is touched, because every key depends on it.
/// </summary>
public class AdventureData
{
    public int missionID;
    private CSV.SpriteMission.line mission;
    public string Name
    {
        get
        {
            // Re-reads the mission row on every access rather than caching it, so it always
            // follows the current missionID.
            mission = CSV.SpriteMission.getline(missionID);
            return mission.name;
        }
    }
    public int AwardCount
    {
        set
        {
            // For mission 12 the key is "AwardCount12". SetData, DoAdven and GetMissionAward treat
            // a value of 2 as having a second reward; any other value shows only the first.
            string key = string.Format("AwardCount{0}", missionID.ToString());
            SaveGame.Save(key, value);
        }
        get
        {
            string key = string.Format("AwardCount{0}", missionID.ToString());
            if (SaveGame.Exists(key))
            {
                return SaveGame.Load<int>(key);
            }
            // A mission that has never been saved reports 0, so unsaved missions read as
            // one-reward missions.
            return 0;
        }
    }

    public int Award1ID
    {
        set
        {
            string key = string.Format("Award1ID{0}", missionID.ToString());
            SaveGame.Save(key, value);
        }
        get
        {
            string key = string.Format("Award1ID{0}", missionID.ToString());
            if (SaveGame.Exists(key))
            {
                return SaveGame.Load<int>(key);
            }
            return 0;
        }
    }

    public int Award2ID
    {
        set
        {
            string key = string.Format("Award2ID{0}", missionID.ToString());
            SaveGame.Save(key, value);
        }
        get
        {
            string key = string.Format("Award2ID{0}", missionID.ToString());
            if (SaveGame.Exists(key))
            {
                return SaveGame.Load<int>(key);
            }
            return 0;
        }
    }

    public int AwardTime
    {
        set
        {
            string key = string.Format("AwardTime{0}", missionID.ToString());
            SaveGame.Save(key, value);
        }
        get
        {
            string key = string.Format("AwardTime{0}", missionID.ToString());
            if (SaveGame.Exists(key))
            {
                return SaveGame.Load<int>(key);
            }
            return 0;
        }
    }

    /// <summary>
    /// Kept as a string and turned into a DateTime by TimeNet.ins.Analysis when the remaining time
    /// is computed. An unsaved mission yields an empty string.
    /// </summary>
    public string StartTime
    {
        set
        {
            string key = string.Format("StartTime{0}", missionID.ToString());
            SaveGame.Save(key, value);
        }
        get
        {
            string key = string.Format("StartTime{0}", missionID.ToString());
            if (SaveGame.Exists(key))
            {
                return SaveGame.Load<string>(key);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Read by SetData to choose between the running and idle card. It is reset only by Clear.
    /// </summary>
    public bool IsDoingAdven
    {
        set
        {
            string key = string.Format("IsDoingAdven{0}", missionID.ToString());
            SaveGame.Save(key, value);
        }
        get
        {
            string key = string.Format("IsDoingAdven{0}", missionID.ToString());
            if (SaveGame.Exists(key))
            {
                return SaveGame.Load<bool>(key);
            }
            return false;
        }
    }

    public int AdvenSprite1Num
    {
        set
        {
            string key = string.Format("AdvenSprite1Num{0}", missionID.ToString());
            SaveGame.Save(key, value);
        }
        get
        {
            string key = string.Format("AdvenSprite1Num{0}", missionID.ToString());
            if (SaveGame.Exists(key))
            {
                return SaveGame.Load<int>(key);
            }
            return 0;
        }
    }

    public int AdvenSprite2Num
    {
        set
        {
            string key = string.Format("AdvenSprite2Num{0}", missionID.ToString());
            SaveGame.Save(key, value);
        }
        get
        {
            string key = string.Format("AdvenSprite2Num{0}", missionID.ToString());
            if (SaveGame.Exists(key))
            {
                return SaveGame.Load<int>(key);
            }
            return 0;
        }
    }

    /// <summary>
    /// Resets the rewards, start time and running flag. AwardTime, both sprite numbers and
    /// missionID are left as they are, so the caller can still use missionID after clearing.
    /// </summary>
    public void Clear()
    {
        Award1ID = 0;
        Award2ID = 0;
        AwardCount = 0;
        StartTime = string.Empty;
        IsDoingAdven = false;
    }
}
/// <summary>
/// One mission card. It is bound through SetData and shows either the idle state or a live
/// countdown.
/// </summary>
public class AdventureItem : UISubPanel
{
    /// <summary>
    /// Row for the bound mission, loaded in SetData. DoAdven parses its icon string as an integer.
    /// </summary>
    private CSV.SpriteMission.line mission;
    private CSV.SpriteMissionAward.line awardData;
    /// <summary>
    /// Created with the item, then rebound to a mission on each SetData call.
    /// </summary>
    public AdventureData advenData = new AdventureData();

    GObject missionName;
    GObject surplusTime;
    GObject needTime;
    GObject Award1Group;
    GObject Award2Group;
    GObject Award1Count;
    GObject Award2Count;
    GObject AcceptBtn;
    GObject finisgBtn;
    GObject MinBtn;
    GLoader AwardIcon1;
    GLoader AwardIcon2;
    GLoader AdvenIcon;

    GLoader AdevnIcon1;
    GLoader AdevnIcon2;

    AdventurePanel adventurePanel;
    public Controller missionStateController;
    private Controller AdvenSpriteController;
    private Controller bgController;
    private Controller Award1QuiltyCon;
    private Controller Award2QuiltyCon;
    private Controller AwardCountCon;
    private Transition trans1;
    private Transition trans2;
    private Transition trans3;
    /// <summary>
    /// Holds the active countdown subscription. It is replaced each time DoAdven or RefreshTime
    /// starts a new countdown.
    /// </summary>
    private CompositeDisposable m_dispose;
    /// <summary>
    /// Static, so all cards share it. It holds whatever the most recent DoAdven call computed.
    /// </summary>
    public static float surplus;
    /// <summary>
    /// Set once by DoAdven and never cleared here, so each card instance starts its countdown setup
    /// at most once.
    /// </summary>
    private bool isDoing;
    /// <summary>
    /// Resolves the children, controllers and transitions by their names in the FairyGUI package. A
    /// name missing from the package leaves the field null, and later member access on it would
    /// throw.
    /// </summary>
    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);
        missionName = GetChild("MissionName");
        surplusTime = GetChild("time");
        needTime = GetChild("needtime");
        Award1Group = GetChild("Award1");
        Award2Group = GetChild("Award2");
        Award1Count = GetChild("award1count");
        Award2Count = GetChild("award2count");
        AcceptBtn = GetChild("AcceptBtn");
        finisgBtn = GetChild("finisgBtn");
        MinBtn = GetChild("MinBtn");
        AwardIcon1 = GetChild("AwardIcon1").asLoader;
        AwardIcon2 = GetChild("AwardIcon2").asLoader;
        AdvenIcon = GetChild("MissionImg").asLoader;
        AdevnIcon1 = GetChild("AdvenIcon1").asLoader;
        AdevnIcon2 = GetChild("AdvenIcon2").asLoader;
        missionStateController = GetController("ms");
        AdvenSpriteController = GetController("c1");
        bgController = GetController("bgc");
        AwardCountCon = GetController("c2");
        Award1QuiltyCon = GetController("c3");
        Award2QuiltyCon = GetController("c4");
        trans1 = GetTransition("1");
        trans2 = GetTransition("2");
        trans3 = GetTransition("3");
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        // Each button gets exactly one handler. UnregisterAllMessages clears all three lists, so a
        // register/unregister pair does not stack handlers.
        AcceptBtn.onClick.Add(OnClick);
        finisgBtn.onClick.Add(GetMissionAward);
        MinBtn.onClick.Add(MinBtnClick);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        AcceptBtn.onClick.Clear();
        finisgBtn.onClick.Clear();
        MinBtn.onClick.Clear();

    }

    /// <summary>
    /// Ad callback: a non-empty reward string grants the 15-minute reduction. The handler then
    /// unregisters itself. A new delegate wrapping the same method on the same instance compares
    /// equal, so Unregister removes the one added in MinBtnClick.
    /// </summary>
    private void AdComplete(string reward)
    {
        if (reward != string.Empty)
        {
            MinTime();
        }
        vp_GlobalEvent<string>.Unregister("OnVideoAdComplete", new vp_GlobalCallback<string>(AdComplete));
    }
    /// <summary>
    /// Sets GameUtils.Times to 0 when the video starts, then drops this one-shot registration.
    /// </summary>
    private void AdPlay()
    {
        GameUtils.Times(0f);
        vp_GlobalEvent.Unregister("OnVideoAdPlay", new vp_GlobalCallback(AdPlay));
    }
    /// <summary>
    /// On close, a "loading" message shows a retry tip. GameUtils.Times is always restored to 1,
    /// and the complete and close handlers are removed. The play handler is removed only in AdPlay.
    /// </summary>
    private void AdClose(string msg)
    {

        if (msg == "loading")
        {
            GameUtils.ShowTips("广告正在加载，请稍后点击");
        }
        GameUtils.Times(1f);
        vp_GlobalEvent<string>.Unregister("OnVideoAdComplete", new vp_GlobalCallback<string>(AdComplete));
        vp_GlobalEvent<string>.Unregister("OnVideoAdClose", new vp_GlobalCallback<string>(AdClose));
    }
    /// <summary>
    /// Ad slot ID passed to ShowVideoAd.
    /// </summary>
    int m_adId = 6;

    public override void Init(object _obj)
    {
        base.Init(null);
    }

    /// <summary>
    /// Binds the card to a mission. The order matters: missionID must be set before Name and the
    /// other AdventureData members are read, and mission must be loaded before DoAdven parses its
    /// icon. A running mission goes through DoAdven; otherwise the card shows state 2 with the
    /// needed hours. The first reward is always drawn, and the second only when AwardCount is 2.
    /// </summary>
    public void SetData(AdventurePanel adventurePanel, int missionID)
    {
        this.adventurePanel = adventurePanel;
        advenData.missionID = missionID;
        missionName.text = advenData.Name;
        mission = CSV.SpriteMission.getline(missionID);
        AdvenIcon.url = IconManager.GetUrlByFairyAtals(mission.atlas, mission.icon);
        if (advenData.IsDoingAdven)
        {
            DoAdven();
        }
        else
        {
            missionStateController.SetSelectedIndex(2);
            AdvenSpriteController.SetSelectedIndex(0);
            // AwardTime is shown as whole hours, e.g. 2 gives "2小时".
            needTime.text = string.Format("冒险时间：{0}小时", advenData.AwardTime);
            bgController.SetSelectedIndex(0);            //初始化图片
            AdvenIcon.visible = true;
        }
        awardData = CSV.SpriteMissionAward.getline(advenData.Award1ID);
        Award1Count.text = awardData.count.ToString();
        AwardIcon1.url = IconManager.GetUrlByFairyAtals(awardData.atlas, awardData.icon);
        // The reward row's quilty value picks the quality controller page directly, so it must
        // fall within that controller's page count.
        Award1QuiltyCon.SetSelectedIndex((int)awardData.quilty);

        if (advenData.AwardCount == 2)
        {
            awardData = CSV.SpriteMissionAward.getline(advenData.Award2ID);
            Award2Count.text = awardData.count.ToString();
            AwardIcon2.url = IconManager.GetUrlByFairyAtals(awardData.atlas, awardData.icon);
            Award2QuiltyCon.SetSelectedIndex((int)awardData.quilty);
            AwardCountCon.SetSelectedIndex(1);
        }
        else
        {
            Award2Group.visible = false;
            AwardCountCon.SetSelectedIndex(0);
        }
     }
    /// <summary>
    /// Starts the running view and countdown. mission.icon must parse as an integer: it picks both
    /// the background page and which of trans1–trans3 plays, and values outside 1–3 play none. A
    /// non-numeric icon makes int.Parse throw.
    /// </summary>
    public void DoAdven()
    {
        if (isDoing)
        {
            return;
        }
        isDoing = true;
        missionStateController.SetSelectedIndex(0);
        bgController.SetSelectedIndex(int.Parse(mission.icon));
        AdvenIcon.visible = false;
        switch (int.Parse(mission.icon))
        {
            case 1:
                trans1.Play();
                break;
            case 2:
                trans2.Play();
                break;
            case 3:
                trans3.Play();
                break;
        }
        // Remaining seconds = AwardTime×3600, minus the time from StartTime to SaveManager's saved
        // time, minus the purchased minutes×60. Example: 2 hours with 30 minutes elapsed and 15
        // minutes bought gives 7200 − 1800 − 900 = 4500 seconds.
        int missionTime = (int)(advenData.AwardTime * 3600);
        DateTime startTime = TimeNet.ins.Analysis( advenData.StartTime);
        DateTime now = TimeNet.ins.Analysis( Singleton<SaveManager>.Instance.GetSaveTime());
        surplus = missionTime - (float)now.Subtract(startTime).TotalSeconds;
        surplus -= Singleton<SaveManager>.Instance.GetMinTime(advenData.missionID) * 60;
        m_dispose = new CompositeDisposable();
        // Ticks down every frame using Time.deltaTime. At zero it switches the card to state 1,
        // shows the alert markers on the panel and the sprite UI, and disposes itself so the
        // finish state is applied once.
        Observable.EveryUpdate()
            .Subscribe(_ =>
            {
                surplus -= Time.deltaTime;
                surplusTime.text = TimeTool.FormatTime((int)surplus);
                if (surplus <= 0)
                {
                    missionStateController.SetSelectedIndex(1);
                    adventurePanel.TanHao.visible = true;
                    GameUtils.SpriteUi.advenflag.visible = true;
                    m_dispose.Dispose();
                }
            }).AddTo(m_dispose);

        // A scratch SpriteData is pointed at the saved sprite number, and its SpriteID selects the
        // portrait from SpriteInfo. The same object is reused for the second sprite.
        SpriteData spriteData = new SpriteData();
        spriteData.SpriteNum = advenData.AdvenSprite1Num;
        CSV.SpriteInfo.line spriteInfo = CSV.SpriteInfo.getline(spriteData.SpriteID);
        AdevnIcon1.url = IconManager.GetUrlByFairyAtals(spriteInfo.atlas, spriteInfo.icon);
        AdevnIcon1.scale = new Vector2(1.7f, 1.7f);
        AdevnIcon1.position = new Vector3(13f, 167f, 0f);
        AdvenSpriteController.SetSelectedIndex(1);
        if (advenData.AwardCount == 2)
        {
            spriteData.SpriteNum = advenData.AdvenSprite2Num;
            spriteInfo = CSV.SpriteInfo.getline(spriteData.SpriteID);
            AdevnIcon2.url = IconManager.GetUrlByFairyAtals(spriteInfo.atlas, spriteInfo.icon);
            AdevnIcon2.scale = new Vector2(1.7f, 1.7f);
            AdevnIcon2.position = new Vector3(75f, 167f, 0f);
            // Controller page 1 shows one sprite icon and page 2 shows two, matching AwardCount.
            AdvenSpriteController.SetSelectedIndex(2);
        }

        // RefreshTime disposes the subscription just created and starts its own, so the countdown
        // running afterwards is the one from RefreshTime.
        RefreshTime();
    }

    void OnClick()
    {
        // At most three adventures can be under way. With three already listed, accepting another
        // only shows a tip.
        if(adventurePanel.AlreadyAdventrueList.numItems >= 3)
        {
            GameUtils.ShowTips("冒险任务已经满啦");
            return;
        }
        adventurePanel.SetPanelData(advenData.missionID);
    }

    /// <summary>
    /// Claims the finished mission. It shows the reward panel with one or two items, then frees
    /// every sprite slot from 1 to 10 bound to this mission. Next it removes the mission from the
    /// first of SaveManager's three mission slots that holds it, along with its purchased minutes.
    /// Finally it clears the saved data and rebuilds the panel's lists. RemoveFightListItem runs
    /// after Clear, which works because Clear keeps missionID.
    /// </summary>
    void GetMissionAward()
    {
        List<ItemInfo> itemList = new List<ItemInfo>();
        awardData = CSV.SpriteMissionAward.getline(advenData.Award1ID);
        SpriteData spriteData = new SpriteData();
        itemList.Add(new ItemInfo(advenData.Award1ID, (int)awardData.count));
        if (advenData.AwardCount == 2)
        {
            awardData = CSV.SpriteMissionAward.getline(advenData.Award2ID);
            itemList.Add(new ItemInfo(advenData.Award2ID, (int)awardData.count));
        }
        GameUtils.ShowRewardPanel(itemList);

        for (int i = 1; i <= 10; i++)
        {
            spriteData.SpriteNum = i;
            // Writing GetMissionID = 0 unbinds the sprite before SaveManager cancels its adventure
            // slot.
            if (spriteData.GetMissionID == advenData.missionID)
            {
                spriteData.GetMissionID = 0;
                Singleton<SaveManager>.Instance.CancelAdven(i);
            }
        }
        for (int i = 0; i < 3; i++)
        {
            int missionID = Singleton<SaveManager>.Instance.GetMissionId(i);
            if (advenData.missionID == missionID)
            {
                Singleton<SaveManager>.Instance.RemoveMissionId(i);
                Singleton<SaveManager>.Instance.RemoveMinTime(missionID);
                break;
            }
        }
        advenData.Clear();
        adventurePanel.RemoveFightListItem(advenData.missionID);
        adventurePanel.InitAdventrueList();
        adventurePanel.InitList();
        adventurePanel.RefreshText();
        adventurePanel.RefreshGanTanHao();
    }

    /// <summary>
    /// The speed-up costs either a rewarded video or energy, depending on the ad config. In the ad
    /// branch the three ad events are registered only after the player confirms. In the energy
    /// branch the player must hold strictly more than the Spritetask cost: with a cost of 10,
    /// holding exactly 10 opens shop page 5 and closes SpriteUI without charging.
    /// </summary>
    void MinBtnClick()
    {
        if(CustomVars.Instance.ISAD_CONFIG.IsAd)
        {
            GameUtils.ShowConfirmBox("是否看广告减15分钟？",
                (succ) =>
                {
                    if (succ)
                    {
                        MonoSingleton<GameManager>.Instance.platformGateway.ShowVideoAd(m_adId);
                        vp_GlobalEvent.Register("OnVideoAdPlay", new vp_GlobalCallback(AdPlay));
                        vp_GlobalEvent<string>.Register("OnVideoAdComplete", new vp_GlobalCallback<string>(AdComplete));
                        vp_GlobalEvent<string>.Register("OnVideoAdClose", new vp_GlobalCallback<string>(AdClose));
                    }
                }
                , "确定", "取消");
        }
        else
        {
            GameUtils.ShowConfirmBox(string.Format("是否消耗{0}个{1}减15分钟", CustomVars.Instance.ISAD_CONFIG.Spritetask,IconManager.GetCurrencyRichTextUrl(AssetType.ENEGY)),
                (succ) =>
                {
                    if (succ)
                    {
                        int num = GameUtils.GetCurrency(AssetType.ENEGY);
                        if (num > CustomVars.Instance.ISAD_CONFIG.Spritetask)
                        {
                            // SetCurrency is given a negative amount here, so it adds the delta to
                            // the balance.
                            GameUtils.SetCurrency(AssetType.ENEGY, -CustomVars.Instance.ISAD_CONFIG.Spritetask);
                            MinTime();
                        }
                        else
                        {
                            GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 5);
                            GameUtils.UiMgr.CloseUI<SpriteUI>(0);
                        }
                    }
                }, "确定", "取消");
        }
    }

    /// <summary>
    /// Stores 15 for this mission with SaveManager. DoAdven and RefreshTime read this back through
    /// GetMinTime and multiply it by 60 to get seconds, then restart the countdown.
    /// </summary>
    void MinTime()
    {
        Singleton<SaveManager>.Instance.SaveMinTime(advenData.missionID, 15);
        RefreshTime();
    }

    /// <summary>
    /// Recomputes the remaining time with the same formula as DoAdven, but into a local variable
    /// rather than the static surplus. It expects m_dispose to exist already, which DoAdven ensures
    /// before calling it.
    /// </summary>
    void RefreshTime()
    {
        m_dispose.Dispose();
        int missionTime = (int)(advenData.AwardTime * 3600);
        DateTime startTime = TimeNet.ins.Analysis( advenData.StartTime);
        DateTime now = TimeNet.ins.Analysis( Singleton<SaveManager>.Instance.GetSaveTime());
        float surplus = missionTime - (float)now.Subtract(startTime).TotalSeconds;
        surplus -= Singleton<SaveManager>.Instance.GetMinTime(advenData.missionID) * 60;
        m_dispose = new CompositeDisposable();
        Observable.EveryUpdate()
            .Subscribe(_ =>
            {
                surplus -= Time.deltaTime;
                surplusTime.text = TimeTool.FormatTime((int)surplus);
                if (surplus <= 0)
                {
                    missionStateController.SetSelectedIndex(1);
                    adventurePanel.TanHao.visible = true;
                    GameUtils.SpriteUi.advenflag.visible = true;
                    m_dispose.Dispose();
                }
            }).AddTo(m_dispose);
    }

}

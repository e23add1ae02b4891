// Camp screens III: sign-in, tasks, mail, ranking, settings and the activity screens.
using System;
using System.Linq;
using ActivitySpace;
using BayatGames.SaveGamePro;
using FairyGUI;
using GuideSpace;
using Servers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CampScreens3Tests : GameTest
{
    /// <summary>A new player's way to the camp; the login pop-up (activity screen) closed as the player does.</summary>
    static new void Camp()
    {
        BootToCamp();
        Click("ActBaseUI/closeBtn");
        Assert.NotNull(UITree.Find("BattleUI/TopMenu"));
    }

    /// <summary>On show: found and visible (a closed screen stays hidden in its layer for a while).</summary>
    static bool Shown(string path) { GObject o = UITree.Find(path); return o != null && o.visible; }

    static string Tip() { return UITree.Find("TipsUI/title")?.text; }
    static int Diamonds() { return GameUtils.GetCurrency(AssetType.DIAMOND); }

    /// <summary>The chapter door and ChapterUI's enter button: the first room of chapter 1.</summary>
    static void EnterChapter()
    {
        Assert.True(GameHost.Touch("ChapterDoor_1(Clone)"));
        EngineLoop.RunFor(1f);
        Click("ChapterUI/enterBtn");
        EngineLoop.RunFor(5f);
        Assert.True(GameUtils.InBattle);
    }

    /// <summary>A preset hit (as a trap deals it) that takes all the monster's health.</summary>
    static void Kill(Monster m)
    {
        var skill = ScriptableObject.CreateInstance<AttackSkill>();
        var args = new AttackArgs { damage = 10000000 };
        skill.attacks = new[] { args };
        int damage = args.damage;
        bool crit = false, block = false;
        BattleAttack.GetDamages(ref damage, ref crit, m.battleObj, null, skill, args, ref block, 0f);
    }

    // the day's cell of the sign-in grid is claimed by the time server's answer
    [Fact]
    public void SignInClaimsTodaysCell()
    {
        using (GameServers.Start())
        {
            Camp();
            int coin = GameUtils.GetCurrency(AssetType.COIN);
            Click("BattleUI/TopMenu/1");
            Click("ActBaseUI/SignInUI/SingnInlist/0/GetBtn");
            Assert.True(EngineLoop.RunUntil(() => SignInSave.Loads().SignInNum == 1, 300));
            Assert.Equal(3, SignInSave.Loads().SignInState[1]);
            Assert.Equal(coin + 500, GameUtils.GetCurrency(AssetType.COIN));
            Assert.False(SignInSave.Loads().todayCan);
        }
    }

    // day 1 was claimed yesterday (device clock); the next cell pays only when the server's day is a new one
    [Theory]
    [InlineData(0, true)]
    [InlineData(-1, false)]
    public void SignInNextCellNeedsANewServerDay(int serverDays, bool claimed)
    {
        using (GameServers servers = GameServers.Start())
        {
            Camp();
            SignInSave save = SignInSave.Loads();
            save.Prize(1, TimeTool.GetNow(DateTime.Now.AddDays(-1)));
            servers.Time.Clock = () => DateTimeOffset.UtcNow.AddDays(serverDays);
            Click("BattleUI/TopMenu/1");
            Click("ActBaseUI/SignInUI/SingnInlist/1/GetBtn");
            EngineLoop.RunFor(2f);
            Assert.Equal(claimed ? 2 : 1, SignInSave.Loads().SignInNum);
            Assert.Equal(claimed ? 3 : 1, SignInSave.Loads().SignInState[2]);
        }
    }

    // with no network time nothing is claimed and the failure is told
    [Fact]
    public void SignInWithoutNetworkTimeClaimsNothing()
    {
        Camp();
        Click("BattleUI/TopMenu/1");
        Click("ActBaseUI/SignInUI/SingnInlist/0/GetBtn");
        EngineLoop.RunFor(15f);
        Assert.Equal(0, SignInSave.Loads().SignInNum);
        Assert.StartsWith("网络连接失败!", Tip());
    }

    // the stamina bag pays at lunch (12:00-13:00) or in the evening (18:00-20:00) by the device clock, once a day
    [Fact]
    public void SignInStaminaBagOnlyInsideItsTimeWindow()
    {
        using (GameServers.Start())
        {
            Camp();
            Click("BattleUI/TopMenu/1");
            int hour = DateTime.Now.Hour;
            bool open = hour == 12 || hour == 18 || hour == 19;
            Click("ActBaseUI/SignInUI/GetBtn");
            EngineLoop.RunFor(2f);
            SignInSave save = SignInSave.Loads();
            Assert.Equal(open, save.LunchTime != 0 || save.NightTime != 0);
            if (!open) Assert.Equal("本时间段不能领取哦", Tip());
        }
    }

    /// <summary>The task board (the notice-board NPC's task button opens it with LoadSubPanel(TaskUI, 0)).</summary>
    /// <summary>
    /// The board's slots draw their first quests one refresh interval after the 06:00 reset, so a new save opened
    /// just after 06:00 shows them empty; the last refresh is set back an hour so the test does not rest on the clock.
    /// </summary>
    internal static void TasksDue()
    {
        foreach (TaskPool pool in GameUtils.GetModule<TaskManager>().PoolTasks)
            pool.LastSaveTime = DateTime.Now.AddHours(-1);
    }

    static TaskManager TaskBoard()
    {
        GameUtils.UiMgr.LoadSubPanel(UiType.TaskUI, 0);
        EngineLoop.RunFor(1f);
        return GameUtils.GetModule<TaskManager>();
    }

    // a kill task acquired and tracked on the board counts the kills of a chapter run
    [Fact]
    public void TaskAcquiredAndTrackedCountsKillsInALevel()
    {
        Camp();
        TasksDue();
        TaskManager mgr = TaskBoard();
        // task 3001: defeat 5 monsters of spawn group 1 with any weapon
        int slot = mgr.PoolTasks.FindIndex(p => p.Data?.Id == "3001");
        for (int i = 0; slot < 0 && i < 100; i++)
        {
            Click($"TaskUI/list/{i % 3}/refreshBtn");
            slot = mgr.PoolTasks.FindIndex(p => p.Data?.Id == "3001");
        }
        Click($"TaskUI/list/{slot}/acquireBtn");
        Click($"TaskUI/list/{slot}/trackBtn");
        TaskItemData task = mgr.PoolTasks[slot].Data;
        Assert.True(task.Acquired && task.Tracked);
        Assert.StartsWith(task.CsvData.Desc, UITree.Find("BattleUI/task").text);
        Click("TaskUI/closeBtn");

        EnterChapter();
        // the room's monsters die in one frame (as to area damage): each one of the task's spawn group counts
        Monster[] killed = Singleton<EnemyMgr>.Instance.CurMonstersInfo.ToArray();
        foreach (Monster m in killed)
            Kill(m);
        EngineLoop.RunFor(4f);
        int counted = killed.Count(m => (int)m.monsterData.SpawnGroup == task.CsvData.ConArg[2]);
        Assert.True(counted > 1);
        Assert.Equal(Math.Min(counted, task.MaxCount), task.Count);
        Assert.Equal($"{task.CsvData.Desc} {task.Count}/{task.MaxCount}", UITree.Find("BattleUI/task").text);
    }

    // a finished task's reward empties the slot into a countdown; the speed-up halves the interval; refresh draws anew
    [Fact]
    public void TaskRewardCountdownAccelerateAndRefresh()
    {
        Camp();
        TasksDue();
        TaskManager mgr = TaskBoard();
        string before = mgr.PoolTasks[1].Data.Id;
        Click("TaskUI/list/1/refreshBtn");
        Assert.NotEqual(before, mgr.PoolTasks[1].Data.Id);

        Click("TaskUI/list/0/acquireBtn");
        Assert.False(UITree.Click("TaskUI/list/0/rewardBtn"));   // not finished
        TaskItemData task = mgr.PoolTasks[0].Data;
        task.Finish();
        Click("TaskUI/closeBtn"); // reopened, the board shows the finished task's reward button
        TaskBoard();
        int owned = GameUtils.ItemMgr.GetItemCount(task.Reward.itemId);
        Click("TaskUI/list/0/rewardBtn");
        Assert.True(GameUtils.ItemMgr.GetItemCount(task.Reward.itemId) > owned);
        TaskPool pool = mgr.PoolTasks[0];
        Assert.Empty(mgr.AcquiredTasks);
        // the first finish of the day was earned by the elapsed interval: a new task at once
        Assert.NotNull(pool.Data);
        Assert.Equal(1, pool.FinishCount);
        Click("TaskUI/list/0/acquireBtn");
        pool.Data.Finish();
        Click("TaskUI/closeBtn");
        TaskBoard();
        Click("TaskUI/list/0/rewardBtn");
        // the next one waits RefreshTime * (finishes + 1) = 1200 s; the speed-up takes half of it off
        Assert.Null(pool.Data);
        Assert.True(pool.CanCountDown);
        Assert.InRange(pool.CountDownTimer, 1190, 1200);
        Click("TaskUI/list/0/acceBtn");
        Assert.InRange(pool.CountDownTimer, 590, 600);
        Assert.Equal(0, pool.AcceCount);
    }

    // the mail gift is rolled and saved; claiming grants it, saves the time and leaves a countdown
    [Fact]
    public void MailGiftClaimedThenCountdown()
    {
        Camp();
        GameUtils.UiMgr.LoadSubPanel(UiType.MailUI, 0);
        EngineLoop.RunFor(1f);
        MailItemData gift = Singleton<SaveManager>.Instance.GetMerchantData<MailItemData>(SaveManager.MerchantSaveKey.MailItem);
        Assert.NotNull(gift);
        int owned = GameUtils.ItemMgr.GetItemCount(gift.ItemId);
        Click("MailUI/acquireBtn");
        Assert.Equal(owned + gift.Num, GameUtils.ItemMgr.GetItemCount(gift.ItemId));
        Assert.Null(Singleton<SaveManager>.Instance.GetMerchantData<MailItemData>(SaveManager.MerchantSaveKey.MailItem));
        DateTime got = Singleton<SaveManager>.Instance.GetMerchantData<DateTime>(SaveManager.MerchantSaveKey.MailTime);
        Assert.True((DateTime.Now - got).TotalMinutes < 1);
        Assert.Equal(1, UITree.Find("MailUI").asCom.GetController("showCtrl").selectedIndex);
    }

    // doubling costs Mailconst (20) diamonds, short of them the shop opens (the rewarded ad: PlatformTests)
    [Theory]
    [InlineData(100, false, true)]
    [InlineData(5, false, false)]
    public void MailDoubleByDiamondsOrAd(int diamonds, bool ad, bool doubled)
    {
        Camp();
        GameUtils.SetCurrency(AssetType.DIAMOND, diamonds - Diamonds());
        CustomVars.Instance.ISAD_CONFIG.IsAd = ad;
        AndroidNative.NativeSide.Rewarded = ad;
        GameUtils.UiMgr.LoadSubPanel(UiType.MailUI, 0);
        EngineLoop.RunFor(1f);
        int num = Singleton<SaveManager>.Instance.GetMerchantData<MailItemData>(SaveManager.MerchantSaveKey.MailItem).Num;
        Click("MailUI/doubleBtn");
        if (!ad) Click("ConfirmBox/yesBtn");
        MailItemData gift = Singleton<SaveManager>.Instance.GetMerchantData<MailItemData>(SaveManager.MerchantSaveKey.MailItem);
        Assert.Equal(doubled ? num * 2 : num, gift.Num);
        Assert.Equal(doubled && !ad ? diamonds - 20 : diamonds, Diamonds());
        Assert.Equal(!doubled, Shown("ShopUI"));
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>The camp's tower door, open (Tower_1_1), touched by the hero.</summary>
    static void TowerDoor()
    {
        GuideSave.Loads().SetUnlock(GuideSave.Unlock.Tower_1_1);
        Assert.True(GameHost.Touch("TowerDoor(Clone)"));
        EngineLoop.RunFor(2f);
    }

    // TowerUI fetches the rank server's top list on the day's first visit; its rank button shows it
    [Fact]
    public void RankingShowsTheRankServersTopList()
    {
        using (GameServers servers = GameServers.Start())
        {
            Camp();
            Singleton<NestManager>.Instance.updateRankData(new Info { id = "other", name = "Climber", layer = 7, time = "03:10" });
            Assert.True(EngineLoop.RunUntil(() => servers.Rank.Top().Count == 1, 300));
            TowerDoor();
            Assert.True(EngineLoop.RunUntil(() => RankSave.Loads().rankdata.Count == 1, 600));
            Click("TowerUI/rankBtn");
            Assert.Equal("Climber", UITree.Find("RankingUI/list/0/name").text);
            Assert.Equal("7", UITree.Find("RankingUI/list/0/layer").text);
            Click("RankingUI/closeBtn");
            Assert.True(Shown("TowerUI"));
        }
    }

    // the floors of a tower run cleared one day upload their total time (the sum of the saved floors' times) to
    // the rank server, which keeps it: the next day's launch shows it on the ranking
    [Fact]
    public void TowerRunShowsOnTheNextDaysRankingWithItsTotalTime()
    {
        using (GameServers servers = GameServers.Start())
        {
            TowerGuideTests.ToCamp();
            GuideSave.Loads().SetUnlock(GuideSave.Unlock.Tower_1_1);
            TowerGuideTests.TouchTowerDoor();
            Click("TowerUI/challengeBtn");
            foreach (string next in new[] { "TowerLayerAward/nexBtn", "TowerLayerAward/reBtn" })
            {
                EngineLoop.RunUntil(() => UITree.Find("TowerPanel") != null && UnityEngine.Object.FindObjectOfType<Monster>() != null, 600);
                foreach (Monster m in UnityEngine.Object.FindObjectsOfType<Monster>())
                    HeroFightTests.Kill(m);
                Assert.True(EngineLoop.RunUntil(() => Shown("TowerLayerAward"), 300));
                Click(next);
                EngineLoop.RunFor(5f);
            }
        }
        string total = TimeTool.FormatTime(TowerSave.Loads().totaltime);
        using (GameServers servers = GameServers.Start())
        {
            servers.Time.Clock = () => DateTimeOffset.UtcNow.AddDays(1);
            Relaunch(3f);
            Click("InitialScreen/EnterBtn");
            EngineLoop.RunFor(5f);
            UITree.Click("ActBaseUI/closeBtn");
            TowerGuideTests.TouchTowerDoor();
            Assert.True(EngineLoop.RunUntil(() => RankSave.Loads().rankdata.Count == 1, 600));
            Click("TowerUI/rankBtn");
            Assert.Equal("00:" + total, UITree.Find("RankingUI/list/0/time").text);
            Assert.Equal("2", UITree.Find("RankingUI/list/0/layer").text);
        }
    }

    // a tower floor clear uploads the rank; a rename uploads the new name, a banned word is refused
    [Theory]
    [InlineData("Brave", "Brave")]
    [InlineData("superadmin", null)]
    [InlineData("ggm", null)] // "gm" right after a partial match on its first letter
    public void TowerClearAndRenameUploadTheRank(string typed, string saved)
    {
        using (GameServers servers = GameServers.Start())
        {
            Camp();
            string before = SaveManager.Instance.GetName();
            GuideSave.Loads().SetUnlock(GuideSave.Unlock.Tower_1_4);
            TowerDoor();
            Click("TowerUI/challengeBtn");
            EngineLoop.RunUntil(() => UITree.Find("TowerPanel") != null, 600);
            GameUtils.Scene.TowerSuccess();
            Assert.True(EngineLoop.RunUntil(() => servers.Rank.Top().Count == 1, 300));
            Assert.Equal(1, servers.Rank.Top()[0].layer);
            Assert.True(EngineLoop.RunUntil(() => Shown("TowerLayerAward"), 300));
            Click("TowerLayerAward/nexBtn"); // up to floor 2, where the settings are at hand again
            EngineLoop.RunFor(5f);

            Click("BattleUI/settingBtn");
            UITree.Find("SettingUI/name").text = typed;
            Click("SettingUI/modbtn");
            Assert.Equal(saved ?? before, SaveManager.Instance.GetName());
            EngineLoop.RunFor(1f);
            Assert.Equal(saved ?? before, servers.Rank.Top()[0].name);
            if (saved == null) Assert.Equal("昵称暂不可用", Tip());
        }
    }

    // the music toggle (a check button) mutes and is saved, so the next launch plays no music; the joystick mode
    // follows the panel's page
    [Fact]
    public void SettingMusicAndJoystick()
    {
        Camp();
        Click("BattleUI/settingBtn");
        Assert.True(((GButton)UITree.Find("SettingUI/musicBtn")).selected);
        Click("SettingUI/musicBtn");
        Assert.False(SaveGame.Load<bool>("Audio_Volume"));
        Assert.Equal(0f, GameManager.Instance.audioInstance.volume);
        UITree.Find("SettingUI").asCom.GetController("joyStick").selectedIndex = 1; // the art's "flexible" tab
        Assert.True(Joystick.isFlexible);
        Relaunch(3f);                                                               // music stays off
        Assert.False(GameManager.Instance.audioInstance.isPlaying);
    }

    // a redeem code is refused by the native side; the feedback box shows the device id
    [Fact]
    public void SettingRedeemCodeRefusedAndFeedbackBox()
    {
        Camp();
        Click("BattleUI/settingBtn");
        UITree.Find("SettingUI").asCom.GetController("panel").selectedIndex = 1;
        Assert.True(UITree.Type("SettingUI/exchangePanel/codeTxt", "ABCD1234"));
        Click("SettingUI/exchangePanel/finishBtn");
        Assert.Equal("兑换码不存在", Tip());
        Click("SettingUI/extraBtn");
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, UITree.Find("ConfirmBox/CodeTxt").text);
        Assert.False(Shown("SettingUI"));
    }

    // in a chapter, back-to-camp (confirmed) leaves the run for the camp; continue closes and resumes
    [Theory]
    [InlineData("returnBtn")]
    [InlineData("continueBtn")]
    public void SettingBackToCampOrContinue(string button)
    {
        Camp();
        EnterChapter();
        GameUtils.Hero.avatar.Play("stand", true); // what the hero's FSM (an asset) does on the entry's "Stand" event
        Click("BattleUI/settingBtn");
        Assert.Equal(0f, Time.timeScale);
        Click("SettingUI/" + button);
        if (button == "returnBtn")
        {
            Click("ConfirmBox/yesBtn");
            EngineLoop.RunFor(6f);
            Assert.Equal("Camp", SceneManager.LoadHistory.Last());
            Assert.False(GameUtils.InBattle);
        }
        else
        {
            Assert.True(GameUtils.InBattle);
        }
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("SettingUI"));
    }

    // permanent activities at once; the timed one and the login count only after network time
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TimedActivityNeedsNetworkTime(bool network)
    {
        GameServers servers = network ? GameServers.Start() : null;
        try
        {
            Camp();
            Click("BattleUI/TopMenu/0");
            GList tabs = UITree.Find("ActBaseUI/labelList").asList;
            Assert.Equal(network ? 4 : 3, tabs.numChildren);
            Click("ActBaseUI/labelList/1");
            Assert.True(Shown("ActBaseUI/FudaiUI"));
            Assert.False(UITree.Find("ActBaseUI/GrowUI").visible);
            Click("ActBaseUI/closeBtn");
            Click("BattleUI/TopMenu/1");
            EngineLoop.RunFor(network ? 2f : 15f);
            Assert.Equal(network ? 1 : 0, MorrowAwardSave.Loads().LoginNum);
            if (!network) Assert.StartsWith("网络连接失败!", Tip());
        }
        finally { servers?.Dispose(); }
    }

    // the first-charge button pays through the native side: paid gives the pack, the pig sprite and the charge count
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FirstChargeGrantsOnlyWhenPaid(bool paid)
    {
        Camp();
        AndroidNative.NativeSide.Paid = paid;
        int diamonds = Diamonds();
        Click("BattleUI/onepayBtn");
        Click("ActBaseUI/OnepayUI/onepaybtn");
        Assert.Equal(paid, OnepaySave.Loads().isOnepay);
        Assert.Equal(paid ? 10 : 0, SaveManager.Instance.GetFightSpriteNum(0));
        Assert.Equal(paid ? 6 : 0, SaveManager.Instance.GetRmbCount());
        Assert.Equal(paid ? diamonds + 100 : diamonds, Diamonds());
        Assert.Equal(paid ? "首冲完成" : "支付失败！！！", Tip());
    }

    // a growth-fund tier counts and pays only when paid
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void GrowthFundCountsOnlyPaidTiers(bool paid)
    {
        Camp();
        AndroidNative.NativeSide.Paid = paid;
        int diamonds = Diamonds();
        Click("BattleUI/TopMenu/0");
        Click("ActBaseUI/GrowUI/oneawardbtn");
        Click("ActBaseUI/GrowUI/oneyesbtn");
        Assert.Equal(paid ? 1 : 0, GrowSave.Loads().oneNum);
        Assert.Equal(paid ? 6 : 0, SaveManager.Instance.GetRmbCount());
        Assert.Equal(paid ? diamonds + 60 : diamonds, Diamonds());
    }

    // a lucky bag costs its diamonds and pays its goods; short of diamonds it offers the shop
    [Theory]
    [InlineData(100)]
    [InlineData(10)]
    public void LuckyBagSpendsDiamonds(int diamonds)
    {
        Camp();
        GameUtils.SetCurrency(AssetType.DIAMOND, diamonds - Diamonds());
        int ore = GameUtils.ItemMgr.GetItemCount(10006);
        Click("BattleUI/TopMenu/0");
        Click("ActBaseUI/labelList/1");
        Click("ActBaseUI/FudaiUI/materialbtn");
        Click("ActBaseUI/FudaiUI/materialyesbtn");
        bool bought = diamonds >= 50;
        Assert.Equal(bought ? diamonds - 50 : diamonds, Diamonds());
        Assert.Equal(bought ? ore + 5 : ore, GameUtils.ItemMgr.GetItemCount(10006));
        if (!bought) Assert.True(Shown("ConfirmBox"));
    }

    // a reached total-charge tier is claimed once; a tier not reached tells so
    [Fact]
    public void TotalChargeTierClaimedOnce()
    {
        Camp();
        SaveManager.Instance.SaveRmbCount(12);
        int diamonds = Diamonds();
        Click("BattleUI/TopMenu/0");
        Click("ActBaseUI/labelList/2");
        Click("ActBaseUI/TotalChargeUI/list/0");
        Assert.Equal(diamonds + 80, Diamonds());
        Assert.True(TotalChargeSave.Loads().GetState(0));
        Assert.False(UITree.Click("ActBaseUI/TotalChargeUI/list/0"));
        Click("ActBaseUI/TotalChargeUI/list/1");
        Assert.Equal("累冲尚未达标，少侠还需努力哦", Tip());
    }

    // the event pop-up's go button points the hero's path at the boat (the dummy's drops: MonstersTests)
    [Fact]
    public void DragonBoatGoPointsAtTheBoat()
    {
        using (GameServers.Start())
        {
            BootToCamp();
            Click("ActBaseUI/DragonBoatUI/goBtn");
            Assert.False(Shown("ActBaseUI"));
            EngineLoop.RunFor(0.5f);
            LineRenderer path = GameUtils.Hero.PathEffect.Line;
            Assert.True(path.enabled);
            Assert.Equal(2, path.positionCount);
        }
    }

    // a login on a new server day counts; day 2 and day 7 pay their packs, day 7 ends the activity
    [Theory]
    [InlineData(1, 50, false)]
    [InlineData(6, 100, true)]
    public void MorrowAwardPaysOnLoginDays(int before, int diamondsGained, bool over)
    {
        using (GameServers.Start())
        {
            Camp();
            MorrowAwardSave save = MorrowAwardSave.Loads();
            save.LoginNum = before;
            save.LoginTime = TimeTool.GetNow(DateTime.Now.AddDays(-1));
            int diamonds = Diamonds();
            Click("BattleUI/TopMenu/1");
            EngineLoop.RunFor(2f);
            Assert.Equal(before + 1, MorrowAwardSave.Loads().LoginNum);
            Assert.Equal(diamonds + diamondsGained, Diamonds());
            Assert.Equal(over, MorrowAwardSave.Loads().IsOver);
            Assert.True(Shown("SpriteUI"));
        }
    }

    // the hero's experience reaching level 9's threshold gives level 9; reaching the cap gives the last level (10)
    [Fact]
    public void ExperienceCapReachesTheLastLevel()
    {
        Camp();
        var attr = (PlayerAttr)GameUtils.Hero.m_AttrStrategy.m_AttrBuilder.m_RoleAttr;
        GameUtils.Hero.AddExp(CSV.RoleAttrs.getline(9).Exp - attr.m_Exp);
        Assert.Equal(9, attr.m_Level);
        GameUtils.Hero.AddExp(CSV.RoleAttrs.getline(10).Exp - attr.m_Exp);
        Assert.Equal(10, attr.m_Level);
        Assert.Equal(attr.m_MaxLv, attr.m_Level);
    }

    // a grade pack is claimed once the hero reaches its level; below it there is no button
    [Theory]
    [InlineData(1)]
    [InlineData(5)]
    public void GradePackClaimedAtItsLevel(int level)
    {
        Camp();
        var attr = (PlayerAttr)GameUtils.Hero.m_AttrStrategy.m_AttrBuilder.m_RoleAttr;
        while (attr.m_Level < level) GameUtils.Hero.AddExp(100);
        EngineLoop.RunFor(11f); // the login pop-up's screens, closed, are released after 10 s
        int coin = GameUtils.GetCurrency(AssetType.COIN);
        Click("BattleUI/TopMenu/1");
        Click("ActBaseUI/labelList/1");
        Assert.Equal(level >= 5, UITree.Click("ActBaseUI/GradebagUI/lists/0/prizebtn"));
        EngineLoop.RunFor(1f);
        Assert.Equal(level >= 5 ? coin + 1000 : coin, GameUtils.GetCurrency(AssetType.COIN));
        Assert.Equal(level >= 5, GradebagSave.Loads().isFive);
        Assert.False(UITree.Click("ActBaseUI/GradebagUI/lists/1/prizebtn"));
    }
}

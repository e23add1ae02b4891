// Camp screens III (jobs J22-J34): sign-in, tasks, mail, ranking, settings and the activity screens.
using System;
using ActivitySpace;
using BayatGames.SaveGamePro;
using FairyGUI;
using Servers;
using UnityEngine;
using Xunit;

public class CampScreens3Tests : GameTest
{
    /// <summary>A returning player (guide done) enters the camp from the title screen.</summary>
    static void Camp()
    {
        Boot(2);
        EngineLoop.RunUntil(() => UITree.Find("InitialScreen/EnterBtn") != null, 3000);
        GameUtils.GetModule<GuideManager>().m_save.isGuidLevel = false;
        Assert.True(UITree.Click("InitialScreen/EnterBtn"), UITree.Dump());
        Assert.True(EngineLoop.RunUntil(() => GameUtils.Hero != null, 1200), UITree.Dump());
        EngineLoop.RunFor(2f);
        // the login pop-up (next-day award) opens over the camp: close it as the player does
        if (UITree.Click("ActBaseUI/closeBtn")) EngineLoop.RunFor(1f);
        Assert.True(GameUtils.BattleUi != null, UITree.Dump());
    }

    static void Click(string path)
    {
        Assert.True(UITree.Click(path), path + "\n" + UITree.Dump());
        EngineLoop.RunFor(1f);
    }

    [Fact]
    public void SignInCellClaimsTodayByServerDay()
    {
        using (GameServers.Start())
        {
            Camp();
            int gold = GameUtils.GetCurrency(AssetType.COIN);
            GameUtils.ShowActUI(Activitys.SignIn);
            EngineLoop.RunFor(1f);
            Click("ActBaseUI/SignInUI/SingnInlist/0/GetBtn");
            EngineLoop.RunUntil(() => SignInSave.Loads().SignInNum == 1, 300);
            Assert.Equal(1, SignInSave.Loads().SignInNum);
            Assert.Equal(3, SignInSave.Loads().SignInState[1]);
            Assert.Equal(gold + 500, GameUtils.GetCurrency(AssetType.COIN));
        }
    }

    [Fact]
    public void SignInWithoutNetworkTimeClaimsNothing()
    {
        Camp();
        GameUtils.ShowActUI(Activitys.SignIn);
        EngineLoop.RunFor(1f);
        Click("ActBaseUI/SignInUI/SingnInlist/0/GetBtn");
        EngineLoop.RunFor(15f);
        Assert.Equal(0, SignInSave.Loads().SignInNum);
        Assert.Contains("网络连接失败", UITree.Dump());
    }

    [Fact]
    public void TaskAcquireSavesTheSlot()
    {
        Camp();
        GameUtils.UiMgr.LoadSubPanel(UiType.TaskUI, 0);
        EngineLoop.RunFor(1f);
        Click("TaskUI/list/0/acquireBtn");
        Assert.True(Singleton<SaveManager>.Instance.GetTaskData<bool>(SaveManager.TaskSaveKey.DataAcquire, 0));
        Assert.Single(GameUtils.GetModule<TaskManager>().AcquiredTasks);
    }

    [Fact]
    public void MailClaimSavesTimeAndDropsTheGift()
    {
        Camp();
        GameUtils.UiMgr.LoadSubPanel(UiType.MailUI, 0);
        EngineLoop.RunFor(1f);
        Assert.NotNull(Singleton<SaveManager>.Instance.GetMerchantData<MailItemData>(SaveManager.MerchantSaveKey.MailItem));
        Click("MailUI/acquireBtn");
        Assert.Null(Singleton<SaveManager>.Instance.GetMerchantData<MailItemData>(SaveManager.MerchantSaveKey.MailItem));
        DateTime got = Singleton<SaveManager>.Instance.GetMerchantData<DateTime>(SaveManager.MerchantSaveKey.MailTime);
        Assert.True((DateTime.Now - got).TotalMinutes < 5);
    }

    [Fact]
    public void RankingShowsTheRankServersTopList()
    {
        using (GameServers servers = GameServers.Start())
        {
            Camp();
            SaveManager.Instance.SaveName("Tester");
            Singleton<NestManager>.Instance.updateRankData(new Info { id = "other", name = "Climber", layer = 7, time = "03:10" });
            Assert.True(EngineLoop.RunUntil(() => servers.Rank.Top().Count == 1, 300));
            GameUtils.UiMgr.LoadUI<TowerUI>();
            Assert.True(EngineLoop.RunUntil(() => RankSave.Loads().rankdata.Count == 1, 600));
            Click("TowerUI/rankBtn");
            Assert.Contains("Climber", UITree.Dump());
        }
    }

    [Theory]
    [InlineData("Brave", "Brave")]
    [InlineData("superadmin", null)]
    public void SettingRenameRefusesBannedWords(string typed, string saved)
    {
        Camp();
        string before = SaveManager.Instance.GetName();
        Click("BattleUI/settingBtn");
        UITree.Find("SettingUI/name").text = typed;
        Click("SettingUI/modbtn");
        Assert.Equal(saved ?? before, SaveManager.Instance.GetName());
    }

    [Fact]
    public void SettingMusicToggleIsSaved()
    {
        Camp();
        Click("BattleUI/settingBtn");
        bool was = ((GButton)UITree.Find("SettingUI/musicBtn")).selected;
        Click("SettingUI/musicBtn");
        Assert.Equal(!was, SaveGame.Load<bool>("Audio_Volume"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TimedActivityNeedsNetworkTime(bool network)
    {
        GameServers servers = network ? GameServers.Start() : null;
        try
        {
            Camp();
            EngineLoop.RunFor(10f);
            var mgr = GameUtils.GetModule<ActivityManager>();
            Assert.NotNull(mgr.GetActivityData(Activitys.SignIn));
            Assert.Equal(network, mgr.GetActivityData(Activitys.DragonBoat) != null);
        }
        finally { servers?.Dispose(); }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FirstChargeGrantsOnlyWhenPaid(bool paid)
    {
        Camp();
        AndroidNative.NativeSide.Paid = paid;
        GameUtils.ShowActUI(Activitys.FirstCharge);
        EngineLoop.RunFor(1f);
        Click("ActBaseUI/OnepayUI/onepaybtn");
        EngineLoop.RunFor(1f);
        Assert.Equal(paid, OnepaySave.Loads().isOnepay);
        Assert.Equal(paid ? 10 : 0, SaveManager.Instance.GetFightSpriteNum(0));
        if (!paid) Assert.Contains("支付失败", UITree.Dump());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void GrowthFundCountsOnlyPaidTiers(bool paid)
    {
        Camp();
        AndroidNative.NativeSide.Paid = paid;
        GameUtils.ShowActUI(Activitys.GrowthAward);
        EngineLoop.RunFor(1f);
        Click("ActBaseUI/GrowUI/oneawardbtn");
        Click("ActBaseUI/GrowUI/oneyesbtn");
        Assert.Equal(paid ? 1 : 0, GrowSave.Loads().oneNum);
        Assert.Equal(paid ? 6 : 0, SaveManager.Instance.GetRmbCount());
    }

    [Fact]
    public void LuckyBagSpendsDiamonds()
    {
        Camp();
        GameUtils.SetCurrency(AssetType.DIAMOND, 1000);
        int before = GameUtils.GetCurrency(AssetType.DIAMOND);
        GameUtils.ShowActUI(Activitys.Fudai);
        EngineLoop.RunFor(1f);
        Click("ActBaseUI/FudaiUI/materialbtn");
        Click("ActBaseUI/FudaiUI/materialyesbtn");
        Assert.Equal(before - 50, GameUtils.GetCurrency(AssetType.DIAMOND));
    }

    [Fact]
    public void MorrowAwardCountsTheFirstLoginDay()
    {
        using (GameServers.Start())
        {
            Camp();
            GameUtils.ShowActUI(Activitys.MorrowAward);
            Assert.True(EngineLoop.RunUntil(() => MorrowAwardSave.Loads().LoginNum == 1, 600));
        }
    }
}

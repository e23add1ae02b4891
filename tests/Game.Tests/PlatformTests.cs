// Saves across a restart, the Android native side (pay, ads, quit, redeem, repair), network time and
// rank server, the device binding, log collection.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using AndroidNative;
using BayatGames.SaveGamePro;
using FairyGUI;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test boots the game itself, and the tests that need the local time or rank server run
/// inside GameServers.Start's using block, so the servers stop when the block ends.
/// </summary>
public class PlatformTests : GameTest
{
    /// <summary>Runs frames while real time passes, for answers that come over local HTTP.</summary>
    static bool Until(Func<bool> condition, double seconds = 10)
    {
        // Stopwatch measures real time because the server answers arrive outside game time, while
        // game time advances only through EngineLoop.Step. The condition is checked before the
        // first step, so a condition that is already true returns true without running a frame.
        Stopwatch sw = Stopwatch.StartNew();
        while (!condition())
        {
            if (sw.Elapsed.TotalSeconds > seconds) return false;
            EngineLoop.Step();
            // Sleeping 2 ms per frame lets the server threads answer. Ten seconds comes to a few
            // thousand frames.
            Thread.Sleep(2);
        }
        return true;
    }

    /// <summary>A returning player (guide done) enters the camp from the title screen.</summary>
    static new void Camp()
    {
        // `new` hides GameTest.Camp. Clearing isGuidLevel before the enter click makes the title
        // screen treat the player as one who has finished the guide.
        Boot(2f);
        EngineLoop.RunUntil(() => UITree.Find("InitialScreen/EnterBtn") != null, 3000);
        GameUtils.GetModule<GuideManager>().m_save.isGuidLevel = false;
        Assert.True(UITree.Click("InitialScreen/EnterBtn"));
        Assert.True(EngineLoop.RunUntil(() => GameUtils.BattleUi != null && GameUtils.Hero != null, 1200));
    }

    static bool Shown(string text)
    {
        // This matches any substring of the whole UI dump, so it finds text in any open panel.
        return UITree.Dump().Contains(text);
    }

    [Fact]
    public void SavesSurviveARestart()
    {
        Boot();
        Singleton<SaveManager>.Instance.SaveChapterMax(2, 3);
        Singleton<SaveManager>.Instance.SaveTalentPoint(1, 5);
        GameUtils.SetCurrency(AssetType.DIAMOND, 50);
        TotalChargeSave.Loads().SetState(2, true);
        RankSave.Loads().SetBeforeDay(7);
        EngineLoop.RunFor(1f);

        Relaunch();
        Assert.Equal(3, Singleton<SaveManager>.Instance.GetChapterMax(2));
        Assert.Equal(5, Singleton<SaveManager>.Instance.GetTalentPoint(1));
        // The game starts with 100 diamonds (see the repair test), and SetCurrency(DIAMOND, 50)
        // adds to that: 100 + 50 = 150.
        Assert.Equal(150, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.True(TotalChargeSave.Loads().GetState(2));
        Assert.Equal(7, RankSave.Loads().beforeday);
    }

    /// <summary>
    /// Both cases buy item 0 of shop tab 6. Unpaid keeps the starting 100 diamonds and 0 RMB; paid
    /// gives 100 + 60 = 160 diamonds and 6 RMB.
    /// </summary>
    [Theory]
    [InlineData(false, 100, 0)]
    [InlineData(true, 160, 6)]
    public void BuyingDiamondsPaysThroughTheNativeSide(bool paid, int diamonds, int rmb)
    {
        Boot();
        GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 6);
        EngineLoop.RunFor(1f);
        Assert.True(UITree.Click("ShopUI/itemList/0"));
        // The native side's answer is set before the buy click, so the purchase reads it when the
        // click goes through.
        NativeSide.Paid = paid;
        Assert.True(UITree.Click("ShopUI/buyPanel/buyBtn"));
        EngineLoop.RunFor(1f);
        Assert.Equal(diamonds, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.Equal(rmb, Singleton<SaveManager>.Instance.GetRmbCount());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void MailDoubleByRewardedAd(bool rewarded)
    {
        Camp();
        // Ads are turned on so the double button asks the native side for a rewarded ad.
        CustomVars.Instance.ISAD_CONFIG.IsAd = true;
        GameUtils.UiMgr.LoadSubPanel(UiType.MailUI, 0);
        EngineLoop.RunFor(1f);
        int num = int.Parse(UITree.Find("MailUI/num").text);
        NativeSide.Rewarded = rewarded;
        Assert.True(UITree.Click("MailUI/doubleBtn"));
        EngineLoop.RunFor(1f);
        Assert.Equal(rewarded ? num * 2 : num, int.Parse(UITree.Find("MailUI/num").text));
        // The loading toast shows only when no reward came back. The time scale must be 1 in both
        // cases.
        Assert.Equal(!rewarded, Shown("广告正在加载，请稍后点击"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ActivitiesTakeTheTimeServersTime(bool serverUp)
    {
        using (Servers.GameServers servers = Servers.GameServers.Start())
        {
            // The time server stops before Boot, so the game's time request fails, m_CurTime keeps
            // its default value and Until gives up after 5 s.
            if (!serverUp) servers.Time.Stop();
            Boot();
            ActivityManager mgr = GameUtils.GetModule<ActivityManager>();
            Assert.Equal(serverUp, Until(() => mgr.m_CurTime != default(DateTime), 5));
            if (serverUp) Assert.True(Math.Abs((mgr.m_CurTime - DateTime.Now).TotalMinutes) < 1);
        }
    }

    [Fact]
    public void TimeNetTriesFiveTimesThenAnswersTimeout()
    {
        // Port 0 picks a free port. The listener accepts connections but never answers, so each
        // request from the game waits until it times out.
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        var held = new List<TcpClient>();
        Servers.HostMap.Map(Servers.HostMap.TimeHost, "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
        try
        {
            Boot();
            NetTimeBag answer = null;
            TimeTool.NetTime(bag => answer = bag);
            Assert.True(Until(() =>
            {
                while (silent.Pending()) held.Add(silent.AcceptTcpClient());
                return answer != null;
            }, 30));
            Assert.Equal(NetState.Timeout, answer._netState);
            Assert.Equal(5, held.Count);
        }
        finally
        {
            // The host is unmapped and the sockets closed even when an assert fails, so later
            // tests reach the real time host again.
            Servers.HostMap.Unmap(Servers.HostMap.TimeHost);
            held.ForEach(c => c.Dispose());
            silent.Stop();
        }
    }

    [Fact]
    public void RankBoardComesFromTheRankServerAndIsSaved()
    {
        using (Servers.GameServers servers = Servers.GameServers.Start())
        {
            Boot();
            Singleton<NestManager>.Instance.updateRankData(new Info { id = "other", name = "勇者", layer = 9, time = "00:10" });
            // The rank entry is posted to the server; the test waits until the server holds
            // exactly one record.
            Assert.True(Until(() => servers.Rank.Top().Count == 1));
            RankSave.Loads().Initdata();
            // Initdata fetches the board, which is written under the key RankSave.rd once the
            // answer arrives.
            Assert.True(Until(() => SaveGame.Exists(RankSave.rd)));
            Assert.Equal("勇者", SaveGame.Load<List<Info>>(RankSave.rd).Single().name);
        }
    }

    [Fact]
    public void OrderRepairFindsNoOrders_AnUnfinishedOrderIsGranted()
    {
        Boot();
        RepairAwardSys.Instance.RepairBegin();
        EngineLoop.RunFor(0.5f);
        // A repair that finds no orders leaves the starting 100 diamonds unchanged.
        Assert.Equal(100, GameUtils.GetCurrency(AssetType.DIAMOND));

        // The native side reports an order paid but never delivered: charge point 1 (60 diamonds, 6 RMB).
        GameObject.Find("zenbevik").SendMessage("onRepairPayFinish", "{\"id\":1}");
        EngineLoop.RunFor(0.5f);
        Assert.Equal(160, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.Equal(6, Singleton<SaveManager>.Instance.GetRmbCount());
    }

    [Fact]
    public void AnErrorIsWrittenToTheLogsFolder()
    {
        Boot();
        UnityEngine.Debug.LogError("platform-test-error");
        // The log folder's path sits in a private static field, so it is read through reflection.
        string logs = (string)typeof(Util.CollectLogs).GetField("CollectLogsPata", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Contains(Directory.GetFiles(logs, "*.txt", SearchOption.AllDirectories),
            f => File.ReadAllText(f).Contains("platform-test-error"));
    }
}

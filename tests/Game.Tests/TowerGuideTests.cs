// The tower (door, TowerUI, floors, results, daily reset) and the guide (steps from GuideInfo, GuideUI, unlocks).
using System;
using System.Linq;
using FairyGUI;
using GuideSpace;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

/// <summary>
/// Tests for the camp's tower and the new player's guide. Each test instance starts the local game
/// servers in a field initializer and stops them in Dispose, so every test here runs against them.
/// ToCamp and TouchTowerDoor are shared helpers that other tests use in this order: ToCamp, then
/// the Tower_1_1 unlock is set, then TouchTowerDoor, then TowerUI's challenge button. Progress is
/// read from saves such as GuideSave and TowerSave, from the scene load history and from the UI
/// tree.
/// </summary>
public class TowerGuideTests : GameTest
{
    readonly ITestOutputHelper m_out;
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own server start and its own
    /// Dispose.
    /// </summary>
    readonly Servers.GameServers m_servers = Servers.GameServers.Start();
    public TowerGuideTests(ITestOutputHelper o) { m_out = o; }

    public override void Dispose()
    {
        // Stops this instance's servers before the base class runs its own cleanup.
        m_servers.Dispose();
        base.Dispose();
    }

    /// <summary>Boots past the intro video and enters the camp from the title screen, the guide level already done.</summary>
    internal static void ToCamp()
    {
        Boot(25f);
        // Saving the guide level as done makes the enter button lead to the camp instead of the
        // tutorial rooms Guide1 and Guide2.
        GameUtils.GetModule<GuideManager>().m_save.SaveGuideLevel();
        Assert.True(UITree.Click("NormalLayer/InitialScreen/EnterBtn"));
        // Waits until both the hero and the battle UI exist, with 1200 as the limit, then lets two
        // more seconds run so the camp settles.
        EngineLoop.RunUntil(() => GameUtils.Hero != null && GameUtils.BattleUi != null, 1200);
        EngineLoop.RunFor(2f);
    }

    /// <summary>
    /// The hero walks into the camp's tower door; then frames run, in real time, until TowerUI's time request is
    /// answered (the local server answers in milliseconds, frames run faster: a player clicks long after).
    /// </summary>
    internal static void TouchTowerDoor()
    {
        Assert.True(GameHost.Touch("TowerDoor(Clone)"));
        // TimeNet's private static RequestList is read through reflection; its count falling to
        // zero means every time request has been answered.
        var pending = (System.Collections.IList)typeof(TimeNet).GetField("RequestList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        var sw = System.Diagnostics.Stopwatch.StartNew();
        // Steps single frames with 2 ms real sleeps so the replies can arrive, giving up after 10
        // s of wall-clock time.
        while (pending.Count > 0 && sw.Elapsed.TotalSeconds < 10)
        {
            EngineLoop.Step();
            System.Threading.Thread.Sleep(2);
        }
        EngineLoop.RunFor(1f);
    }

    /// <summary>
    /// Returns null for a missing path, so the assertion reports a failed comparison instead of
    /// throwing a null reference.
    /// </summary>
    static string Text(string path) => UITree.Find(path)?.text;

    [Fact]
    public void BootShowsGuideDialogueAndCampEntryUnlocksAndGivesDiamonds()
    {
        Boot(25f);
        Assert.StartsWith("欢迎来到彩虹村", Text("FixLayer/GuideUI/Dialogue/0/L/title"));
        EngineLoop.RunFor(4f);
        Assert.Equal(2, GuideSave.Loads().stepsId);
        int diamonds = GameUtils.GetCurrency(AssetType.DIAMOND);
        // the guide level (RoomManager.EnterFixLevel): the tutorial rooms Guide1 and Guide2, then the camp
        Assert.True(UITree.Click("NormalLayer/InitialScreen/EnterBtn"));
        EngineLoop.RunFor(5f);
        for (int i = 0; i < 2; i++)
            ClearTutorialRoom();
        // Every scene switch passes through Loading, which gives three pairs for the two tutorial
        // rooms and the camp.
        Assert.Equal(new[] { "Loading", "Guide1", "Loading", "Guide2", "Loading", "Camp" }, SceneManager.LoadHistory);
        Assert.False(GuideSave.Loads().isGuidLevel);
        Assert.True(GuideSave.Loads().GetUnlock(GuideSave.Unlock.level_1_0));
        Assert.True(GuideSave.Loads().GetUnlock(GuideSave.Unlock.spirit));
        // Entering the camp after the tutorial pays 50 diamonds, and the guide's step counter goes
        // back to 0.
        Assert.Equal(diamonds + 50, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.Equal(0, GuideSave.Loads().stepsId);
    }

    [Fact]
    public void TowerDoorOpensTowerUiAndChallengeEntersFloorOne()
    {
        ToCamp();
        GuideSave.Loads().SetUnlock(GuideSave.Unlock.Tower_1_1);
        TouchTowerDoor();
        // Shows 3 of 3 attempts; the challenge then spends one, so towernum drops from 3 to 2.
        Assert.Equal("3[color=#FFFFFF]/3[/color]", Text("NormalLayer/TowerUI/num"));
        Assert.True(UITree.Click("NormalLayer/TowerUI/challengeBtn"));
        EngineLoop.RunFor(3f);
        Assert.True(Singleton<SaveManager>.Instance.IsInTower());
        Assert.Equal(2, TowerSave.Loads().towernum);
        Assert.Contains("Loading", SceneManager.LoadHistory);
        Assert.StartsWith("tower_", SceneManager.LoadHistory.Last());
        EngineLoop.RunUntil(() => UITree.Find("NormalLayer/TowerPanel") != null, 600);
        Assert.Equal("目前层数:1层", Text("NormalLayer/TowerPanel/layer"));
    }

    [Theory]
    [InlineData(1, 3)]
    [InlineData(0, 0)]
    public void TimeServerDayDecidesAttemptReset(int daysSinceRefresh, int attemptsAfter)
    {
        ToCamp();
        GuideSave.Loads().SetUnlock(GuideSave.Unlock.Tower_1_1);
        TowerSave save = TowerSave.Loads();
        save.towernum = 0;
        save.buynum = 0;
        // With a value of 1, the last refresh was a day ago, so the answered time request resets
        // both counts from 0 to 3; with 0, it is the same day and both stay 0.
        save.refreshtime = TimeTool.GetNow(DateTime.Now.AddDays(-daysSinceRefresh));
        TouchTowerDoor();
        EngineLoop.RunFor(2f);
        Assert.Equal(attemptsAfter, save.towernum);
        Assert.Equal(attemptsAfter, save.buynum);
    }

    // a guide FSM's MonitorUIUpAction hears UIBase's "UiUp" and sends its entry's event when the smithy opens
    [Fact]
    public void GuideFsmHearsTheSmithyOpening()
    {
        ToCamp();
        // Maps the opening of WeaponUI to the SmithyUp event, which is the event the watch state's
        // only transition uses to reach seen.
        var watch = new MonitorUIUpAction.MonitorUIInfoAction { UiName = "WeaponUI", UpEvent = HutongGames.PlayMaker.FsmEvent.GetFsmEvent("SmithyUp") };
        var fsm = new GameObject("guideFsm").AddComponent<PlayMakerFSM>();
        fsm.Fsm = new HutongGames.PlayMaker.Fsm
        {
            Name = "guide",
            StartState = "watch",
            States = new[]
            {
                new HutongGames.PlayMaker.FsmState { Name = "watch", Actions = new HutongGames.PlayMaker.FsmStateAction[] { new MonitorUIUpAction { MonitorUI = new[] { watch } } },
                    Transitions = new[] { new HutongGames.PlayMaker.FsmTransition { FsmEvent = watch.UpEvent, ToState = "seen" } } },
                new HutongGames.PlayMaker.FsmState { Name = "seen" },
            },
        };
        // These steps let the FSM start and enter its watch state before the smithy opens.
        EngineLoop.Step(2);
        GameUtils.UiMgr.LoadSubPanel(UiType.WeaponUI, 0);
        EngineLoop.RunFor(1f);
        Assert.Equal("seen", fsm.Fsm.ActiveStateName);
    }
}

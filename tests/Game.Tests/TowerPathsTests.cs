// The tower's other paths (the pass offers, buying attempts, Repeat, Return, defeat) and weak guide 101,
// from the camp the start program reaches.
using System.Diagnostics;
using System.Linq;
using System.Threading;
using FairyGUI;
using GuideSpace;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TowerPathsTests : GameTest
{
    readonly Servers.GameServers m_servers = Servers.GameServers.Start();

    public override void Dispose()
    {
        m_servers.Dispose();
        base.Dispose();
    }

    static string Text(string path) => UITree.Find(path)?.text;

    /// <summary>
    /// The hero walks into the unlocked tower door; frames run in real time until TowerUI's time request is answered
    /// (the local server answers in milliseconds, frames run faster than a player clicks).
    /// </summary>
    static void OpenTowerUi()
    {
        GuideSave.Loads().SetUnlock(GuideSave.Unlock.Tower_1_1);
        Assert.True(GameHost.Touch("TowerDoor(Clone)"));
        var pending = (System.Collections.IList)typeof(TimeNet).GetField("RequestList",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        Stopwatch sw = Stopwatch.StartNew();
        while (pending.Count > 0 && sw.Elapsed.TotalSeconds < 10)
        {
            EngineLoop.Step();
            Thread.Sleep(2);
        }
        EngineLoop.RunFor(0.5f);
    }

    static void EnterFloorOne()
    {
        BootToCamp();
        OpenTowerUi();
        Assert.True(UITree.Click("TowerUI/challengeBtn"));
        Assert.True(EngineLoop.RunUntil(() => UITree.Find("TowerPanel")?.visible == true, 600));
    }

    // the locked door's confirm box, TowerUI's pass button, and the attempts offer's "无限次数" via TowerBuyUI
    [Theory]
    [InlineData("door")]
    [InlineData("buyBtn")]
    [InlineData("TowerBuyUI")]
    public void TowerPassOffersOpenShopTabEight(string route)
    {
        BootToCamp();
        if (route == "door")
        {
            Assert.True(GameHost.Touch("TowerDoor(Clone)"));
            EngineLoop.RunFor(0.5f);
            Assert.Equal("魔塔需要通关关卡2-2后开启", Text("ConfirmBox/content2"));
            Assert.True(UITree.Click("ConfirmBox/confirmBtn"));
        }
        else
        {
            OpenTowerUi();
            if (route == "buyBtn")
                Assert.True(UITree.Click("TowerUI/buyBtn"));
            else
            {
                Assert.True(UITree.Click("TowerUI/numBtn"));
                EngineLoop.RunFor(0.5f);
                Assert.Equal("无限次数", Text("ConfirmBox/yesBtn"));
                Assert.True(UITree.Click("ConfirmBox/yesBtn"));
                EngineLoop.RunFor(0.5f);
                Assert.True(UITree.Click("TowerBuyUI/buyBtn"));
            }
        }
        EngineLoop.RunFor(1f);
        Assert.Contains("魔塔通行证", Enumerable.Range(0, 3).Select(i => Text("ShopUI/itemBigList/" + i + "/name")));
    }

    // attempts bought with diamonds: the price rises as today's purchases are used; short of diamonds; none left today
    [Theory]
    [InlineData(3, 150, "是否要消耗40钻石购买三次挑战次数", 3, 2, 110, "购买成功")]
    [InlineData(1, 50, "是否要消耗80钻石购买三次挑战次数", 0, 1, 50, "钻石不足，是否前往商城购买")]
    [InlineData(0, 150, null, 0, 0, 150, "今日购买已达上限")]
    public void BuyingAttemptsSpendsDiamonds(int buynum, int diamonds, string offer, int towernumAfter, int buynumAfter, int diamondsAfter, string shown)
    {
        BootToCamp();
        GameUtils.SetCurrency(AssetType.DIAMOND, diamonds - GameUtils.GetCurrency(AssetType.DIAMOND));
        OpenTowerUi();
        TowerSave save = TowerSave.Loads();
        save.towernum = 0;
        save.buynum = buynum;
        Assert.True(UITree.Click("TowerUI/numBtn"));
        EngineLoop.RunFor(0.5f);
        if (offer != null)
        {
            Assert.Equal(offer, Text("ConfirmBox/content1"));
            Assert.True(UITree.Click("ConfirmBox/noBtn"));      // "购买"
            EngineLoop.RunFor(0.5f);
        }
        Assert.Contains(shown, UITree.Dump());
        EngineLoop.RunFor(2f);
        Relaunch();
        Assert.Equal((towernumAfter, buynumAfter), (TowerSave.Loads().towernum, TowerSave.Loads().buynum));
        Assert.Equal(diamondsAfter, GameUtils.GetCurrency(AssetType.DIAMOND));
    }

    [Fact]
    public void RepeatEntersTheClearedFloorAgain()
    {
        EnterFloorOne();
        GameUtils.Scene.TowerSuccess();
        EngineLoop.RunFor(1f);
        int loads = SceneManager.LoadHistory.Count;
        Assert.True(UITree.Click("TowerLayerAward/repeatBtn"));
        EngineLoop.RunFor(5f);
        Assert.Equal(loads + 2, SceneManager.LoadHistory.Count);
        Assert.StartsWith("tower_", SceneManager.LoadHistory.Last());
        Assert.Equal("目前层数:1层", Text("TowerPanel/layer"));
        Assert.Equal(1, Singleton<TowerSys>.Instance.m_curRoom.Layer);
        Assert.False(Singleton<TowerSys>.Instance.m_curRoom.IsSuccess);
    }

    // after a clear, or after a defeat (Settings' return button: the death settlement), Return leads to the camp
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ReturnLeavesTheTowerForTheCamp(bool defeat)
    {
        EnterFloorOne();
        if (defeat)
        {
            Assert.True(UITree.Click("BattleUI/settingBtn"));
            EngineLoop.RunFor(0.5f);
            Assert.True(UITree.Click("SettingUI/returnBtn"));
            EngineLoop.RunFor(0.5f);
            Assert.True(UITree.Click("ConfirmBox/yesBtn"));
        }
        else
            GameUtils.Scene.TowerSuccess();
        EngineLoop.RunFor(1f);
        var award = (GComponent)UITree.Find("TowerLayerAward");
        Assert.Equal(defeat ? 0 : 1, award.GetController("titleCtrl").selectedIndex);
        Assert.Equal("1层", Text("TowerLayerAward/layer"));
        // the hero's main FSM (an asset, not written) plays "stand" after the floor's entry jump
        GameUtils.Hero.avatar.Play("stand", true);
        Assert.True(UITree.Click("TowerLayerAward/reBtn"));
        EngineLoop.RunFor(5f);
        Assert.Equal("Camp", SceneManager.LoadHistory.Last());
        Assert.False(Singleton<SaveManager>.Instance.IsInTower());
        Assert.True(GameUtils.Hero.gameObject.activeSelf);
    }

    // floor 100 (a saved progress of 100 floors; TowerUI selects the top one) spawns two bosses: BossUI shows one,
    // BossTwo the other; a boss's death closes only the panel that shows it (each listens for "EnemKilled" by id)
    [Fact]
    public void TopFloorShowsTwoBossesInBossUIAndBossTwo()
    {
        BootToCamp();
        var save = TowerSave.Loads();
        for (int i = 1; i <= 100; i++)
            save.allRoom[i] = new NodeData("11", i % 10 == 0 ? NodeEnum.Boss : NodeEnum.Battle, i);
        OpenTowerUi();
        Assert.True(UITree.Click("TowerUI/challengeBtn"));
        Assert.True(EngineLoop.RunUntil(() => UITree.Find("BossTwo/Boss")?.visible == true, 900));
        GameUtils.Hero.isInvicible = true; // the top floor's bosses would end the run before BossTwo closes
        EngineLoop.RunFor(1f);
        Assert.Equal(new[] { "恶魔领主", "暗影女王" }, new[] { Text("BossUI/Boss"), Text("BossTwo/Boss") }.OrderBy(n => n != "恶魔领主"));
        Monster second = UnityEngine.Object.FindObjectsOfType<Monster>().Single(m => m.monsterData.Name == Text("BossTwo/Boss"));
        int damage = 1000000;
        bool crit = false, block = false;
        var skill = ScriptableObject.CreateInstance<AttackSkill>();
        skill.attacks = new[] { new AttackArgs { damage = damage } };
        BattleAttack.GetDamages(ref damage, ref crit, second.battleObj, null, skill, skill.attacks[0], ref block, 0f);
        EngineLoop.RunFor(11f);
        Assert.Null(UITree.Find("BossTwo/Boss"));
        Assert.NotEqual(second.monsterData.Name, Text("BossUI/Boss"));
        Assert.Equal(2, ((GComponent)UITree.Find("BossUI")).GetController("type").selectedIndex);
        Assert.False(Singleton<TowerSys>.Instance.m_curRoom.IsSuccess);
    }

    // weak guide 101 ends when the player opens the shop, and is not started again on later launches
    [Fact]
    public void OpeningTheShopEndsWeakGuide101()
    {
        BootToCamp();
        Assert.True(UITree.Click("ActBaseUI/closeBtn"));       // the login pop-up
        EngineLoop.RunFor(1f);
        Assert.Equal(0, GuideSave.Loads().WeakGuide[101]);
        Assert.True(UITree.Click("BattleUI/TopMenu/3"));       // the shop
        EngineLoop.RunFor(1f);
        Relaunch();
        Assert.Equal(1, GuideSave.Loads().WeakGuide[101]);
        Assert.DoesNotContain(101, GameUtils.GetModule<GuideManager>().weakIdlist);
    }
}

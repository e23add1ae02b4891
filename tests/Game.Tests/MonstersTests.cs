// Monsters: their AI (template MonsterAI^main) runs up to the hero and hurts him; at 0 HP DeadUI opens
// with its revives and the way back to the camp; killed monsters drop items that the hero picks up by walking over
// them, and an activity drop stops at its level cap; a monster's high defence never makes the hero's damage negative;
// the camp's dummy counts the dragon-boat drops.
using System.Collections.Generic;
using System.Linq;
using BayatGames.SaveGamePro;
using FairyGUI;
using Servers;
using UnityEngine;
using Xunit;

public class MonstersTests : GameTest
{
    /// <summary>The hero at 1 HP stands among the monsters until one of their attacks kills him: DeadUI opens.</summary>
    internal static void DieToMonsters(Player hero)
    {
        hero.m_PlayeAttrStrategy.HpChange(1 - hero.GetCurAttr().Hp);
        Assert.True(EngineLoop.RunUntil(() => hero.isDeads, 1200));
        EngineLoop.RunFor(0.5f);
        Assert.NotNull(UITree.Find("DeadUI"));
    }

    static int Loot() => GameUtils.GetCurrency(AssetType.COIN) + new[] { 10006, 10007, 20001 }.Sum(id => GameUtils.ItemMgr.GetItemCount(id));

    /// <summary>The room's monsters leave their spawn area for the hero at the entry and attack him; the potion button heals him, and at full HP he says so.</summary>
    [Fact]
    public void MonstersApproachAndHurtTheHero()
    {
        BattleTests.EnterChapter();
        Player hero = GameUtils.Hero;
        EngineLoop.RunFor(5f);
        Assert.All(Singleton<EnemyMgr>.Instance.CurMonstersInfo, m => Assert.InRange(Vector3.Distance(m.transform.position, hero.transform.position), 0f, 2f));
        float hp = hero.GetCurAttr().Hp;
        Assert.True(hp < hero.GetCurAttr().MaxHp);
        Assert.True(UITree.Click("BattleUI/AddHp"));
        Assert.True(hero.GetCurAttr().Hp > hp);
        hero.m_PlayeAttrStrategy.SetHp(1f);
        Assert.True(UITree.Click("BattleUI/AddHp"));
        Assert.Equal("我是满血的诶", UITree.Find("PlayerTagUi/Dialogue").text);
        Assert.False(GameUtils.ItemMgr.m_itemUse.isreHp);
    }

    /// <summary>Killed by the monsters: the first revive is free, the next costs diamonds, then the return button leads to the camp.</summary>
    [Fact]
    public void HeroKilledByMonstersRevivesThenReturnsToTheCamp()
    {
        BattleTests.EnterChapter();
        Player hero = GameUtils.Hero;
        int diamonds = GameUtils.GetCurrency(AssetType.DIAMOND);
        DieToMonsters(hero);
        Click("DeadUI/diReviveBtn");
        EngineLoop.RunFor(1f);
        Assert.False(hero.isDeads);
        Assert.True(hero.GetCurAttr().Hp > hero.GetCurAttr().MaxHp / 2);
        Assert.Equal(diamonds, GameUtils.GetCurrency(AssetType.DIAMOND));
        DieToMonsters(hero);
        Click("DeadUI/diReviveBtn");
        EngineLoop.RunFor(1f);
        Assert.False(hero.isDeads);
        Assert.Equal(diamonds - CustomVars.Instance.REVIVE_CONFIG.DiamondInitNum, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.Equal(2, Singleton<SaveManager>.Instance.GetMapData<int>(SaveManager.MapSaveKey.ReviveNum));
        DieToMonsters(hero);
        Click("DeadUI/returnBtn"); // within the second before the screen pauses the game
        EngineLoop.RunFor(0.2f);
        Assert.Equal(1f, Time.timeScale); // the screen's pause (due a second after it showed) did not follow the hero
        EngineLoop.RunFor(5f);
        Assert.False(GameUtils.InBattle);
        Assert.Equal("Camp", GameUtils.GetModule<RoomManager>().GameScene.name);
        // the run's drop counts are saved seeded (chapters 1-4, chests 101-104) for the next run, also after the camp's entry
        string counts = $"{(int)SaveManager.SaveKey.LevelDropSvae}{(int)LevelDropSvae.SaveKey.obtainNum}";
        Assert.Equal(8, SaveGame.Load(counts, new Dictionary<int, List<int>>()).Count);
    }

    /// <summary>The hero kills the room's monsters; their drops (DropEnemy groups) land, and walking over them adds them to the coins and the bag.</summary>
    [Fact]
    public void KilledMonstersDropItemsThatTheHeroPicksUpByWalkingOverThem()
    {
        BattleTests.EnterChapter();
        int loot = Loot();
        foreach (Monster m in Singleton<EnemyMgr>.Instance.CurMonstersInfo.ToList())
            HeroFightTests.Kill(m);
        foreach (ItemBase drop in Object.FindObjectsOfType<ItemBase>())
            HeroFightTests.WalkTo(drop.transform.position);
        EngineLoop.RunFor(2f);
        Assert.True(Loot() > loot);
        Assert.Empty(Object.FindObjectsOfType<ItemBase>());
        Assert.DoesNotContain("ItemEff", UITree.Dump()); // the flights to the bag button ended
    }

    /// <summary>Two coin heaps picked up one after the other within the name plate's show transition each pay the amount
    /// shown for them (the second play completes the first with its callback, which pays the first heap's amount).</summary>
    [Fact]
    public void TwoCoinHeapsPickedUpTogetherEachPayTheirOwn()
    {
        Camp();
        UnityEngine.Random.InitState(2); // the heaps roll different amounts (13, then 9)
        int coins = GameUtils.GetCurrency(AssetType.COIN);
        Vector3 at = GameUtils.Hero.transform.position + Vector3.right * 3f;
        for (int i = 0; i < 2; i++)
            ItemCollect.DoDrop(new ItemInfo(40001, 1), at + Vector3.right * i, at + Vector3.right * i, false);
        int[] shown = new int[2];
        for (int i = 0; i < 2; i++)
        {
            // the hero walks on over the next heap; the second lies 1 unit (about 0.2 s) on, within the first's transition
            Assert.True(UITree.Drag("BattleUI/joyStick", new Vector2(100f, 0f), (i == 0 ? 3f : 1f) / GameUtils.Hero.CurAttr(AttrType.MoSpd)));
            shown[i] = int.Parse(UITree.Find("PlayerTagUi").text);
            Assert.Equal(coins + (i == 0 ? 0 : shown[0]), GameUtils.GetCurrency(AssetType.COIN));
        }
        EngineLoop.RunFor(1f);
        Assert.NotEqual(shown[0], shown[1]);
        Assert.Equal(coins + shown[0] + shown[1], GameUtils.GetCurrency(AssetType.COIN));
    }

    /// <summary>A monster in a chapter room with its Def raised far above the hero's Atk takes no negative physical damage
    /// from him (the weapon's extra-damage effect subtracts it from the monster's HP, so it would heal it).</summary>
    [Fact]
    public void HighDefenceMonsterTakesNoNegativePhysicalDamage()
    {
        BattleTests.EnterChapter();
        Monster monster = Singleton<EnemyMgr>.Instance.CurMonstersInfo.First();
        monster.GetCurAttr().Def = 100000f;
        PlayerAttrStrategy hero = GameUtils.Hero.m_PlayeAttrStrategy;
        Assert.InRange(hero.PhysicsAttack(monster.m_AttrStrategy, 1f), 0f, float.MaxValue);
        Assert.InRange(hero.PhysicsCriticalStrikes(monster.m_AttrStrategy, 1f), 0f, float.MaxValue);
    }

    /// <summary>With the activity drop of DropActivity 1 (at most 5 a level) registered, 200 ordinary monster deaths'
    /// activity rolls bring its level count up to the cap and no further.</summary>
    [Fact]
    public void ActivityDropStopsAtItsLevelCap()
    {
        BattleTests.EnterChapter();
        LevelDrop drops = LevelDrop.Instance;
        drops.AddActivityDropId(1);
        drops.ActivityDropInit();
        Vector3 at = GameUtils.Hero.transform.position;
        for (int i = 0; i < 200; i++)
            drops.m_ActivityDrop.ActDrop((int)MonsterType.Ordinary_1, ActivityDrop.ActDropType.EnemyDrop, at, at);
        Assert.Equal(5, drops.m_ActivityDrop.m_ActDropSvae.m_ActDropAstrictDic[1].LevelCurNum);
    }

    /// <summary>
    /// While the dragon-boat event runs, the hero beats the camp's dummy (200000 HP): his first hit shows its taunt, and
    /// once the hits it takes have brought it down, its drop is counted.
    /// </summary>
    [Fact]
    public void HeroBeatsTheCampDummyForADragonBoatDrop()
    {
        using (GameServers.Start())
        {
            Camp();
            Monster dummy = GameObject.Find("StrawPeople").GetComponentInChildren<Monster>();
            int dropnum = DragonBoatSave.Loads().dropnum;
            HeroFightTests.WalkTo(dummy.transform.position + new Vector3(1f, 0f, 0f));
            Assert.True(UITree.Click("BattleUI/attckBtn0"));
            EngineLoop.RunFor(1f);
            Assert.Equal("你太弱了，你就不能再加强一点吗，再来挑战我粽多拉", UITree.Find("EnemyTagUi(Clone)/Dialogue").text);
            while (dummy.GetCurAttr().Hp > 0)
                Assert.True(BattleTests.Hit(dummy, 50000) > 0);
            EngineLoop.RunFor(2.5f);
            Assert.Equal(dropnum - 1, DragonBoatSave.Loads().dropnum);
        }
    }
}

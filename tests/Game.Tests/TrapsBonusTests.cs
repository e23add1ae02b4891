// Traps and bonus rooms: the scene items that MapConfig places in the chapter rooms and the bonus rooms'
// FSMs (templates map_bonus_<n>^main), reached as play reaches them: the chapter's rooms door by door, the hero walked
// with the joystick, his attack button, the NPCs' buttons and the rooms' screens.
using System.Linq;
using FairyGUI;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

public class TrapsBonusTests : GameTest
{
    static SaveManager Save => Singleton<SaveManager>.Instance;
    static BonusStatus Status => Save.GetBonusRoomStatus<BonusStatus>(SaveManager.MapSaveKey.BonusRoom);

    /// <summary>The hero kills each monster of the room's waves, as they come, with his attack button.</summary>
    static void KillWaves()
    {
        for (int i = 0; i < 20; i++)
        {
            EngineLoop.RunFor(1f);
            Monster monster = Object.FindObjectsOfType<Monster>().FirstOrDefault(m => !m.isDeads);
            if (monster == null)
                return;
            HeroFightTests.Kill(monster);
        }
    }

    /// <summary>The hero walks up to the object and attacks it.</summary>
    static void Attack(GameObject target)
    {
        HeroFightTests.WalkTo(target.transform.position + new Vector3(-1.5f, 0f, 0f));
        Assert.True(UITree.Click("BattleUI/attckBtn0"));
        EngineLoop.RunFor(2f);
    }

    // the stab trap of map_1001 warns when the hero steps on it and hurts him (AttackTrap -> his "beaten" FSM)
    [Fact]
    public void StabTrapHurtsTheHeroOnIt()
    {
        WorldObjectsTests.WalkTo(NodeEnum.Battle, "1001");
        WorldObjectsTests.KillAll();
        GameObject trap = GameObject.Find("TrapStab(Clone)");
        Player hero = GameUtils.Hero;
        float hp = hero.GetCurAttr().Hp;
        HeroFightTests.WalkTo(trap.transform.position);
        Assert.StartsWith("pre_attack", trap.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().AnimationName);
        Assert.True(hero.GetCurAttr().Hp < hp);
        var hit = (DamageArgs)PlayMakerFSM.FindFsmOnGameObject(hero.gameObject, "beaten").Fsm.GetFsmObject("damageArgs").Value;
        Assert.Equal(trap.transform.position, hit.attackerPoint);
    }

    // the barrel of map_1002 breaks to the hero's attack, and stays broken (the room's saved scene items)
    [Fact]
    public void AttackBreaksTheBarrelForGood()
    {
        WorldObjectsTests.WalkTo(NodeEnum.Battle, "1002");
        NodeData room = GameUtils.GetModule<RoomManager>().CurRoom;
        WorldObjectsTests.KillAll();
        GameObject barrel = GameObject.Find("BarrelBreakable(Clone)");
        Attack(barrel);
        Assert.True(barrel == null);

        WorldObjectsTests.Walk(room.Doors[0]);
        WorldObjectsTests.Walk(GameUtils.GetModule<RoomManager>().GetOppositeDoor(room.Doors[0]));
        Assert.Same(room, GameUtils.GetModule<RoomManager>().CurRoom);
        Assert.Null(GameObject.Find("BarrelBreakable(Clone)"));
    }

    // the statue room's statue blesses the hero with its buffs; the room saves its success
    [Fact]
    public void StatueBlessingGivesItsBuffsAndEndsTheRoom()
    {
        WorldObjectsTests.WalkTo(NodeEnum.Amuse, "1301");
        WorldObjectsTests.ClickNpc("Statue(Clone)");
        Assert.True(UITree.Click("StatueUI/bp1"));
        Assert.True(UITree.Click("StatueUI/bp1/btn"));
        EngineLoop.RunFor(1f);
        var buffs = GameUtils.HeroObj.GetComponent<BattleBuff>().buffs.Select(b => b.data.id).ToList();
        Assert.Contains("1001", buffs);
        Assert.Contains("1003", buffs);
        Assert.DoesNotContain("StatueUI", UITree.Dump());
        Assert.True(GameHost.Touch("Statue(Clone)"));
        Assert.False(UITree.Click("Chat_Statue(Clone)/0"));        // no second blessing
        Assert.Equal(BonusStatus.Success, Status);
    }

    // Once one statue's blessing is chosen, choosing another statue before the screen closes blesses no more
    [Fact]
    public void StatueBlessesOnlyOnceWhenASecondStatueIsChosen()
    {
        WorldObjectsTests.WalkTo(NodeEnum.Amuse, "1301");
        WorldObjectsTests.ClickNpc("Statue(Clone)");
        Assert.True(UITree.Click("StatueUI/bp1"));
        Assert.True(UITree.Click("StatueUI/bp1/btn"));
        Assert.True(UITree.Click("StatueUI/bp2"));
        Assert.True(UITree.Click("StatueUI/bp2/btn"));
        EngineLoop.RunFor(1f);
        Assert.Equal(new[] { "1001", "1003" }, GameUtils.HeroObj.GetComponent<BattleBuff>().buffs.Select(b => b.data.id));
    }

    // the slime starts the collect room's waves (DefendUI counts them down); killing them all ends it with a chest
    [Fact]
    public void SlimeRoomEndsWithAChestOnceItsWavesAreKilled()
    {
        WorldObjectsTests.WalkTo(NodeEnum.Amuse, "1302");
        WorldObjectsTests.ClickNpc("BonusSlime(Clone)");
        Assert.Contains("wave (GObject) \"1/2\"", UITree.Dump());
        WorldObjectsTests.KillAll();                                // within the waves' time (DefendUI's countdowns)
        Assert.Contains("wave (GObject) \"2/2\"", UITree.Dump());
        WorldObjectsTests.KillAll();
        EngineLoop.RunFor(1f);
        Assert.DoesNotContain("DefendUI", UITree.Dump());
        Assert.True(GameHost.Touch("BonusSlime(Clone)"));
        Assert.False(UITree.Click("Chat_BonusSlime(Clone)/0"));    // no restart
        Assert.Equal(BonusStatus.ChestSpawned, Status);
        Assert.NotNull(GameObject.Find("wishchest1(Clone)"));
    }

    // the crossbow cart carries the hero; its bolts kill the wave, the room ends with a chest, and leaving the cart
    // frees the hero
    [Fact]
    public void CrossbowShootsTheWaveDown()
    {
        WorldObjectsTests.WalkTo(NodeEnum.Amuse, "1303");
        WorldObjectsTests.ClickNpc("Crossbow(Clone)");
        for (int i = 0; i < 10 && Object.FindObjectsOfType<Monster>().Any(); i++)
        {
            Assert.True(UITree.Click("CrossbowUI/shootBtn"));
            EngineLoop.RunFor(1.1f);
        }
        EngineLoop.RunFor(2.5f);
        Assert.Contains("CrossbowUI (GComponent) {show=1}", UITree.Dump());
        Assert.Equal(BonusStatus.ChestSpawned, Status);
        Assert.True(UITree.Click("CrossbowUI/closeBtn"));
        Vector3 at = GameUtils.Hero.transform.position;
        Assert.True(UITree.Drag("BattleUI/joyStick", new Vector2(100f, 0f), 1f));
        Assert.True(GameUtils.Hero.transform.position.x > at.x + 2f);
    }

    // the defend room sends its waves one after the other on entry and ends with a chest once they are killed; the
    // chest is saved, and so is its looting: the next visit rebuilds it open
    [Fact]
    public void BonusRoomRebuildsItsLootedChest()
    {
        WorldObjectsTests.WalkTo(NodeEnum.Amuse, "1304");
        NodeData room = GameUtils.GetModule<RoomManager>().CurRoom;
        KillWaves();
        Attack(GameObject.Find("wishchest1(Clone)"));
        Assert.Equal(BonusStatus.ChestLooted, Status);

        MapDir door = room.Doors[0];
        WorldObjectsTests.Walk(door);
        WorldObjectsTests.Walk(GameUtils.GetModule<RoomManager>().GetOppositeDoor(door));
        Assert.Same(room, GameUtils.GetModule<RoomManager>().CurRoom);
        EngineLoop.RunFor(1f);
        Assert.True(GameObject.Find("wishchest1(Clone)").GetComponent<Chest>().isOpen);
        Assert.Empty(Object.FindObjectsOfType<Monster>());
    }
}

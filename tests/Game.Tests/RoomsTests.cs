// Rooms: the rooms' FSMs from their templates (tutorial waves, the boss intro), a cleared room's
// doors and chest, the boss room's way back to the camp, a tower floor's clear, the tutorial's locked chest; all played
// with the joystick and the attack button.
using System.Collections.Generic;
using System.Linq;
using FairyGUI;
using GuideSpace;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class RoomsTests : GameTest
{
    static Monster[] Active() => Object.FindObjectsOfType<Monster>().Where(m => !m.isDeads).ToArray();

    static string Anim(MapDir door) => GameObject.Find("Door" + door + "/Anim").GetComponent<SkeletonAnimation>().AnimationName;

    /// <summary>A new player's way into the first tutorial room: the intro skipped, the title's enter button.</summary>
    static void ToGuide1()
    {
        Boot(3f);
        UITree.Click("FullScreenSkip/btn");
        EngineLoop.RunFor(4f);
        Assert.True(UITree.Click("InitialScreen/EnterBtn"));
        EngineLoop.RunFor(5f);
    }

    /// <summary>With the tower open (the unlock its guide step or purchase sets), TowerUI's challenge button leads to floor 1.</summary>
    static void ToTowerFloor1()
    {
        TowerGuideTests.ToCamp();
        GuideSave.Loads().SetUnlock(GuideSave.Unlock.Tower_1_1);
        TowerGuideTests.TouchTowerDoor();
        Assert.True(UITree.Click("NormalLayer/TowerUI/challengeBtn"));
        EngineLoop.RunUntil(() => UITree.Find("NormalLayer/TowerPanel") != null, 600);
    }

    /// <summary>The hero walks up to the object and swings at it.</summary>
    static void Strike(Component target)
    {
        HeroFightTests.WalkTo(target.transform.position + new Vector3(1f, 0f, 0f));
        Assert.True(UITree.Click("BattleUI/attckBtn0"));
        EngineLoop.RunFor(1f);
    }

    // each tutorial room's FSM shuts its doors and spawns its MapConfig waves, the next on "WaveClear"; the last
    // wave killed, the right door opens and leads on (Guide1, Guide2, the camp)
    [Fact]
    public void TutorialRoomsRunTheirWavesAndThenOpenTheirExit()
    {
        ToGuide1();
        Assert.Equal("stand_up", Anim(MapDir.Right));
        Assert.Equal(new[] { 1001, 1001 }, Active().Select(m => m.ID));
        foreach (Monster m in Active())
            HeroFightTests.Kill(m);
        Assert.Equal(1002, Assert.Single(Active()).ID);
        Assert.False(GameHost.Touch("DoorRight/EnterPos"));
        HeroFightTests.Kill(Active()[0]);
        Assert.Equal("stand_down", Anim(MapDir.Right));
        Assert.True(GameHost.Touch("DoorRight/EnterPos"));
        EngineLoop.RunFor(5f);
        Assert.Equal("Guide2", GameUtils.Scene.MapName);
        Assert.Equal(new[] { 1002, 2001 }, Active().Select(m => m.ID).OrderBy(id => id));
        foreach (Monster m in Active())
            HeroFightTests.Kill(m);
        HeroFightTests.WalkTo(GameObject.Find("DoorRight/EnterPos").transform.position);
        EngineLoop.RunFor(5f);
        Assert.Equal("Camp", GameUtils.Scene.MapName);
    }

    // the tutorial's locked chest (a MapConfig scene item) opens to the hero's attack through LockUI: a press over
    // each closed slot opens it and its FSM marks the item used; a press beside them leaves it locked
    [Theory]
    [InlineData(0f, true)]
    [InlineData(500f, false)]
    public void LockedChestOpensThroughLockUi(float pickX, bool opens)
    {
        ToGuide1();
        var chest = GameObject.Find("LockChest(Clone)").GetComponent<LockChest>();
        Strike(chest);
        Assert.False(chest.isOpen);
        UITree.Find("LockUI/pick").x = pickX;
        for (int i = 0; i < 3; i++)
        {
            UITree.Click("LockUI/btn");
            EngineLoop.RunFor(1.5f);
        }
        Assert.Equal(opens, chest.isOpen);
        Assert.Equal(opens, chest.GetComponent<PrefabConfig>().ItemStatus.ItemUsed);
        Assert.DoesNotContain("LockUI", UITree.Dump());
    }

    // the last monster killed, the room's doors open and its chest shows (its quality rolled: here the small
    // one); the hero's attack opens it (exp, saved looted); back in the room it stands open
    [Fact]
    public void ClearedRoomOpensItsDoorsAndItsChestOpensToAnAttack()
    {
        RoomManager rm = BattleTests.EnterChapter();
        NodeData room = rm.CurRoom;
        Singleton<SaveManager>.Instance.SaveRoomData(SaveManager.MapSaveKey.Chest, room.X, room.Y, new ChestData(room) { Qua = ChestQuality.Qua_1 });
        foreach (Monster m in Active())
            HeroFightTests.Kill(m);
        Assert.All(room.Doors, d => Assert.Equal("stand_down", Anim(d)));
        var chest = GameObject.Find("mapchestPoint1(Clone)/baoxiang").GetComponent<MapChest>();
        var exp = (GProgressBar)UITree.Find("BattleUI/PlayerInfo/exp");
        double before = exp.value;
        Strike(chest);
        Assert.True(chest.isOpen);
        Assert.True(Singleton<SaveManager>.Instance.GetRoomData<ChestData>(SaveManager.MapSaveKey.Chest, room.X, room.Y).Looted);
        Assert.True(exp.value > before);

        Assert.True(GameHost.Touch("Door" + room.Doors[0] + "/EnterPos"));
        EngineLoop.RunFor(5f);
        foreach (Monster m in Active())
            HeroFightTests.Kill(m);
        Assert.True(GameHost.Touch("Door" + rm.GetOppositeDoor(room.Doors[0]) + "/EnterPos"));
        EngineLoop.RunFor(5f);
        Assert.Same(room, rm.CurRoom);
        Assert.True(GameObject.Find("mapbaoxiangxiao(Clone)").GetComponent<MapChest>().isOpen);
    }

    // room by room to the boss (its intro shows its name); the boss killed, the chapter's clear is saved (the next
    // difficulty and the level unlock), its chest opened shows the end door, which asks "是否返回彩虹村？" and leads to the camp
    [Fact]
    public void BossClearLeadsThroughTheEndDoorBackToTheCamp()
    {
        RoomManager rm = BattleTests.EnterChapter();
        GameUtils.Hero.isInvicible = true; // the run's monsters, the boss above all, would end it before the boss room's clear
        NodeData boss = rm.TotalMap.Cast<NodeData>().Single(n => n.NodeType == NodeEnum.Boss);
        while (rm.CurRoom != boss)
        {
            MapDir door = BattleTests.DoorTowards(rm, boss);
            bool last = rm.GetRoomByDoor(rm.CurRoom, door) == boss;
            foreach (Monster m in Active())
                HeroFightTests.Kill(m);
            Assert.True(GameHost.Touch("Door" + door + "/EnterPos"));
            EngineLoop.RunUntil(() => UITree.Find("MiddleLayer/BOSSAppearance") != null, last ? 1200 : 300);
            UITree.Click("NormalLayer/ActBaseUI/closeBtn");
        }
        Assert.Contains("BOSSAppearance (GComponent)\n    1 (GObject) \"恶\"", UITree.Dump());
        EngineLoop.RunFor(3f);
        Assert.DoesNotContain("BOSSAppearance", UITree.Dump());
        Monster bossMonster = Assert.Single(Active());
        for (int i = 0; i < 10 && !bossMonster.isDeads; i++)
            HeroFightTests.Kill(bossMonster);
        Assert.Equal(0, Singleton<SaveManager>.Instance.GetChapterMax(1));
        Assert.True(GuideSave.Loads().GetUnlock(GuideSave.Unlock.level_1_1));
        GameObject endDoor = GameUtils.Scene.transform.Find("EndChapterDoor").gameObject;
        Assert.False(endDoor.activeSelf);
        Strike(GameUtils.Scene.GetComponentInChildren<MapChest>());
        Assert.True(endDoor.activeSelf);
        HeroFightTests.WalkTo(endDoor.transform.position);
        Assert.Contains("是否返回彩虹村？", UITree.Dump());
        Assert.True(UITree.Click("ConfirmBox/yesBtn"));
        EngineLoop.RunFor(6f);
        Assert.Equal("Camp", GameUtils.Scene.MapName);
        Assert.False(GameUtils.InBattle);
    }

    // with the tower open (the unlock its guide step or purchase sets), its first floor's monsters killed show
    // TowerLayerAward with the floor, the floor is saved cleared, and its next button goes up a floor
    [Fact]
    public void TowerFloorClearedShowsItsAward()
    {
        using var servers = Servers.GameServers.Start();
        ToTowerFloor1();
        Assert.NotEmpty(Active());
        foreach (Monster m in Active())
            HeroFightTests.Kill(m);
        Assert.Equal("1层", UITree.Find("NormalLayer/TowerLayerAward/layer").text);
        Assert.True(TowerSave.Loads().GetAllRoom(1).IsSuccess);
        Assert.True(UITree.Click("NormalLayer/TowerLayerAward/nexBtn"));
        EngineLoop.RunFor(5f);
        Assert.Equal("目前层数:2层", UITree.Find("NormalLayer/TowerPanel/layer").text);
    }

    // floor 2's cleared record from an earlier climb (its time 30 s) stays saved when floor 1 is cleared
    [Fact]
    public void TowerFloorClearKeepsTheNextFloorsClearedRecord()
    {
        using var servers = Servers.GameServers.Start();
        ToTowerFloor1();
        TowerSave.Loads().SetAllRoom(2, new NodeData(CSV.TowerInfo.getline(2).Name, NodeEnum.Battle, 2) { IsSuccess = true, Time = 30 });
        foreach (Monster m in Active())
            HeroFightTests.Kill(m);
        Assert.True(TowerSave.Loads().GetAllRoom(1).IsSuccess);
        NodeData floor2 = TowerSave.Loads().GetAllRoom(2);
        Assert.True(floor2.IsSuccess);
        Assert.Equal(30, floor2.Time);
    }
}

// Battle: the plain C# the map scenes, prefabs and FSMs call, with the objects built as the prefabs hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    /// <summary>
    /// The player's way into chapter 1: the camp (title, tutorial rooms), the chapter door, ChapterUI's enter button;
    /// the entry room's scene is loaded and its monsters spawned.
    /// </summary>
    internal static RoomManager EnterChapter()
    {
        BootToCamp();
        Assert.True(GameHost.Touch("ChapterDoor_1(Clone)"));
        EngineLoop.RunFor(1f);
        Assert.True(FairyGUI.UITree.Click("ChapterUI/enterBtn"));
        EngineLoop.RunFor(5f);
        FairyGUI.UITree.Click("NormalLayer/ActBaseUI/closeBtn"); // the sign-in pop-up, if the room's load opened it
        EngineLoop.RunFor(0.5f);
        return GameUtils.GetModule<RoomManager>();
    }

    /// <summary>
    /// Another room of the run, as RoomManager.NewMapDataHandle sets it up: its scene (built as the map prefab is,
    /// kept inactive so the room flow in Start does not reload it) placed and its monsters spawned.
    /// </summary>
    static MapScene GoToRoom(RoomManager rm, NodeData room)
    {
        var go = new GameObject(CSV.Maps.getline(room.MapId).prefab);
        go.SetActive(false);
        BoxCollider2D box = new GameObject("spawnArea").AddComponent<BoxCollider2D>();
        box.transform.SetParent(go.transform);
        box.size = new Vector2(10f, 4f);
        MapScene scene = go.AddComponent<MapScene>();
        typeof(MapScene).GetField("spawnAreas", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scene, new Collider2D[] { box });
        typeof(RoomManager).GetProperty("CurRoom").SetValue(rm, room);
        rm.GameScene = scene;
        scene.Init(MapDir.Left, room);
        Singleton<EnemyMgr>.Instance.Clear();
        Singleton<EnemyMgr>.Instance.SpawnEnemies(scene, room, rm.CurChapterData, null);
        EngineLoop.RunFor(0.5f);
        return scene;
    }

    /// <summary>The door of the current room on the way to the target room (BFS over the rooms' doors).</summary>
    internal static MapDir DoorTowards(RoomManager rm, NodeData target)
    {
        var prev = new Dictionary<NodeData, (NodeData from, MapDir door)> { [rm.CurRoom] = (null, MapDir.Null) };
        var queue = new Queue<NodeData>(new[] { rm.CurRoom });
        while (queue.Count > 0)
        {
            NodeData n = queue.Dequeue();
            foreach (MapDir d in n.Doors)
            {
                NodeData next = rm.GetRoomByDoor(n, d);
                if (next != null && !prev.ContainsKey(next)) { prev[next] = (n, d); queue.Enqueue(next); }
            }
        }
        NodeData step = target;
        while (prev[step].from != rm.CurRoom) step = prev[step].from;
        return prev[step].door;
    }

    /// <summary>The player clears each room on the way and walks through its door to the target room.</summary>
    static MapScene WalkTo(RoomManager rm, NodeData target)
    {
        while (rm.CurRoom != target)
        {
            MapDir door = DoorTowards(rm, target);
            KillAll();
            Assert.True(GameHost.Touch("Door" + door + "/EnterPos"));
            EngineLoop.RunFor(5f);
            FairyGUI.UITree.Click("NormalLayer/ActBaseUI/closeBtn");
            EngineLoop.RunFor(0.5f);
        }
        return rm.GameScene;
    }

    /// <summary>A preset hit as a trap or a release object deals it (AttackArgs.damage set, no attacker).</summary>
    internal static int Hit(Role target, int damage)
    {
        var skill = ScriptableObject.CreateInstance<AttackSkill>();
        var args = new AttackArgs { damage = damage };
        skill.attacks = new[] { args };
        bool crit = false, block = false;
        BattleAttack.GetDamages(ref damage, ref crit, target.battleObj, null, skill, args, ref block, 0f);
        return damage;
    }

    /// <summary>Kills the room's monsters (they die 2 s after their HP reaches 0).</summary>
    internal static void KillAll()
    {
        foreach (Monster m in Singleton<EnemyMgr>.Instance.CurMonstersInfo.ToList())
            Assert.True(Hit(m, 100000) > 0);
        EngineLoop.RunFor(3f);
    }

    [Fact]
    public void ChapterMapHasEntryMainRoadAndBossRoom()
    {
        Boot();
        CSV.Chapter.line chapter = GenericDataHolder.MapDic[1][0];
        // many builds: a dead end restarts the build inside itself (ExpandNoNodeAct), which must not fill the map twice
        for (int run = 0; run < 30; run++)
            CheckMap(chapter);
    }

    static void CheckMap(CSV.Chapter.line chapter)
    {
        var gen = new MapGeneratorNew();
        NodeData entry = gen.RefreshData(chapter);
        List<NodeData> rooms = gen.TotalMap.Cast<NodeData>().Where(n => n.NodeType != NodeEnum.Null).ToList();
        Assert.Same(entry, gen.TotalMap[entry.X, entry.Y]);
        Assert.Equal(NodeEnum.Battle, entry.NodeType);
        NodeData boss = Assert.Single(rooms, n => n.NodeType == NodeEnum.Boss);
        Assert.Equal("1101", boss.MapId);
        Assert.True(rooms.Count >= (int)chapter.axisX + (int)chapter.axisY - 1);
        Assert.All(rooms.Where(n => n.NodeType == NodeEnum.Battle), n => Assert.Equal(1, (int)CSV.Maps.getline(n.MapId).library));
        // every door leads to a room with a map whose door leads back
        foreach (NodeData n in rooms)
            foreach (MapDir d in n.Doors)
            {
                NodeData next = Neighbour(gen.TotalMap, n, d);
                Assert.False(string.IsNullOrEmpty(next.MapId));
                Assert.Contains(GameUtils.GetModule<RoomManager>().GetOppositeDoor(d), next.Doors);
            }
    }

    static NodeData Neighbour(NodeData[,] map, NodeData n, MapDir d)
    {
        switch (d)
        {
            case MapDir.Left: return map[n.X - 1, n.Y];
            case MapDir.Right: return map[n.X + 1, n.Y];
            case MapDir.Up: return map[n.X, n.Y - 1];
            default: return map[n.X, n.Y + 1];
        }
    }

    // saved grid + spawning, from the chapter's enter button on
    [Fact]
    public void EnteringAChapterSavesTheGridAndSpawnsTheEntryRoomsMonsters()
    {
        RoomManager rm = EnterChapter();
        NodeData room = rm.CurRoom;
        Assert.Same(rm.EntryRoom, room);
        Assert.Equal(room.MapId, Singleton<SaveManager>.Instance.GetMapData<NodeData>(SaveManager.MapSaveKey.EntryRoom).MapId);
        Assert.Equal(rm.Bound.MaxExpandX, Singleton<SaveManager>.Instance.GetMapData<MapBound>(SaveManager.MapSaveKey.Bound).MaxExpandX);
        Assert.Equal(GameUtils.Scene.MapName, CSV.Maps.getline(room.MapId).prefab);
        CSV.Maps.line map = CSV.Maps.getline(room.MapId);
        List<Monster> monsters = Singleton<EnemyMgr>.Instance.CurMonstersInfo;
        Assert.InRange(monsters.Count, map.monsterNumber[0], map.monsterNumber[1]);
        Assert.Equal(monsters.Count, Singleton<EnemyMgr>.Instance.GetMonsterNum());
        var ids = new List<int>();
        for (int i = 0; i < map.monsterType.Count; i++)
            ids.AddRange(GenericDataHolder.MonsterSpawnDic[map.monsterType[i]].Select(int.Parse));
        Assert.All(monsters, m => Assert.Contains(m.ID, ids));
        Assert.All(monsters, m => Assert.NotNull(m.Nameplate));
    }

    // the hero's sword strike (skill 10001) as the attack FSM actions deal it: damage from the attributes
    [Fact]
    public void HeroStrikeDamagesAMonsterFromTheAttributes()
    {
        EnterChapter();
        Player hero = GameUtils.Hero;
        Monster target = Singleton<EnemyMgr>.Instance.CurMonstersInfo.First();
        float hp = target.GetCurAttr().Hp;
        var skill = Resources.Load<AttackSkill>("Skills/Skill10001");
        int total = 0;
        for (int i = 0; i < 10; i++)
        {
            int damage = 0;
            bool crit = false, block = false;
            BattleAttack.GetDamages(ref damage, ref crit, target.battleObj, hero.battleObj, skill, new AttackArgs(), ref block, 0f);
            total += damage;
        }
        Assert.True(total > 0);
        Assert.Equal(Math.Max(0f, hp - total), target.GetCurAttr().Hp, 0.5f);
    }

    // elite room: the map's weighted types (1001: groups 1|2 at 0.6|0.4) fill the slots, plus one elite of Chapter.eliteMonType
    [Fact]
    public void EliteRoomSpawnsOneEliteBesideTheWeightedMonsters()
    {
        RoomManager rm = EnterChapter();
        KillAll();
        GoToRoom(rm, new NodeData("1001", NodeEnum.Elite));
        List<Monster> monsters = Singleton<EnemyMgr>.Instance.CurMonstersInfo;
        Assert.InRange(monsters.Count, 3 + 1, 5 + 1);
        Assert.Equal(2001, Assert.Single(monsters, m => m.monsterType == MonsterType.Elite_2).ID);
        Assert.All(monsters.Where(m => m.ID != 2001), m => Assert.Contains(m.ID, new[] { 1001, 1002, 1003 }));
    }

    // killing the last monster (preset damage, then its death) clears the room
    [Fact]
    public void KillingTheLastMonsterClearsTheRoom()
    {
        RoomManager rm = EnterChapter();
        NodeData room = rm.CurRoom;
        var attr = (PlayerAttr)GameUtils.Hero.m_AttrStrategy.m_AttrBuilder.m_RoleAttr;
        float exp = attr.m_Exp;
        KillAll();
        Assert.True(attr.m_Exp > exp);
        Assert.Equal(0, Singleton<EnemyMgr>.Instance.GetMonsterNum());
        Assert.True(Singleton<SaveManager>.Instance.GetRoomData<NodeData>(SaveManager.MapSaveKey.RoomData, room.X, room.Y).IsSuccess);
    }

    // the boss's first-clear drops (bossDrop groups, with the armor chest 600001) fall and the hero picks them up
    // by walking over them
    [Fact]
    public void BossDropsArePickedUpIntoTheBag()
    {
        RoomManager rm = EnterChapter();
        WalkTo(rm, rm.TotalMap.Cast<NodeData>().Single(n => n.NodeType == NodeEnum.Boss));
        int armors = Singleton<BagMgr>.Instance.GetBagArmorCount();
        Monster boss = Singleton<EnemyMgr>.Instance.CurMonstersInfo.Single();
        GameUtils.Hero.isInvicible = true; // the boss would end the run before its death
        for (int i = 0; i < 10 && !boss.isDeads; i++)
            HeroFightTests.Kill(boss); // the hero's attacks: its beaten FSM (BossAI^beaten) decides its death
        foreach (ItemBase d in UnityEngine.Object.FindObjectsOfType<ItemBase>())
            HeroFightTests.WalkTo(d.transform.position);
        EngineLoop.RunFor(0.5f);
        Assert.True(Singleton<BagMgr>.Instance.GetBagArmorCount() > armors);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<ItemBase>()); // picked: taken off the floor
    }

    // a magic item (Items 80001, buff 1001: Str +10 for 30 s) dropped in the room is taken with the
    // BattleUI "small" button when the hero stands at it; its buff raises Atk until it ends
    [Fact]
    public void MagicItemTakenByButtonBuffsTheHeroUntilItEnds()
    {
        EnterChapter();
        KillAll(); // the room's monsters would kill the hero before the buff ends
        Player hero = GameUtils.Hero;
        float atk = hero.CurAttr(AttrType.Atk);
        ItemCollect.CalcDropArea(new List<ItemInfo> { new ItemInfo(80001, 1) }, hero.transform.position, hero.transform.position);
        EngineLoop.RunFor(2f);
        ItemBase item = UnityEngine.Object.FindObjectsOfType<ItemBase>().Single(d => d.Data?.id == 80001);
        hero.transform.position = item.transform.position;
        EngineLoop.RunFor(0.5f);
        Assert.True(FairyGUI.UITree.Click("NormalLayer/BattleUI/small"), FairyGUI.UITree.Dump());
        EngineLoop.RunFor(0.5f);
        Assert.Equal(1, BayatGames.SaveGamePro.SaveGame.Load<int>("80001"));
        Assert.True(hero.CurAttr(AttrType.Atk) > atk);
        EngineLoop.RunFor(30f);
        Assert.Equal(atk, hero.CurAttr(AttrType.Atk));
    }

    /// <summary>A touch event at a screen position, as the FairyGUI stage sends it.</summary>
    static void Touch(FairyGUI.EventListener listener, Vector2 pos)
    {
        var ctx = new FairyGUI.EventContext();
        typeof(FairyGUI.EventContext).GetProperty("inputEvent").SetValue(ctx, new FairyGUI.InputEvent { position = pos });
        typeof(FairyGUI.EventListener).GetMethod("Invoke", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(listener, new object[] { ctx });
    }
}

// Battle (J43-J51): the plain C# the map scenes, prefabs and FSMs call, with the objects built as the prefabs hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    /// <summary>Boots; the monster prefabs join the host's prefabs.</summary>
    static GameManager BootBattle()
    {
        GameManager gm = Boot();
        Func<string, Type, UnityEngine.Object> host = Resources.Provider;
        Resources.Provider = (n, t) => Prefab(n, t) ?? host?.Invoke(n, t);
        return gm;
    }

    /// <summary>
    /// Boots, runs the first-room set-up the loading screen starts (RoomManager.InitMap: hero, BattleUI) and enters
    /// chapter 1 as ChapterUI's enter button does; the entry room's scene is loaded and its monsters spawned.
    /// </summary>
    static RoomManager EnterChapter()
    {
        BootBattle();
        RoomManager rm = GameUtils.GetModule<RoomManager>();
        GameUtils.GetModule<GuideManager>().m_save.SaveGuideLevel(); // a player past the guide level
        rm.InitMap();
        EngineLoop.RunFor(3f);
        FairyGUI.UITree.Click("NormalLayer/ActBaseUI/closeBtn"); // the camp's log-in pop-up
        EngineLoop.RunFor(0.5f);
        rm.EnterChapter(1, 0);
        EngineLoop.RunFor(5f);
        return rm;
    }

    /// <summary>The prefabs battle loads by name: monsters (EnemAttr.Prefab), their name plate, the drops (Items.dropPrefab).</summary>
    static UnityEngine.Object Prefab(string name, Type type)
    {
        if (type != typeof(GameObject) && type != typeof(UnityEngine.Object)) return null;
        if (CSV.Items.Instance().Datadic.Keys.Any(k => CSV.Items.getline(k).dropPrefab == name))
        {
            var drop = new GameObject(name);
            drop.AddComponent<BoxCollider2D>().isTrigger = true;
            drop.AddComponent<FairyGUI.UIPanel>().packageName = "Item";
            drop.AddComponent<ItemBase>();
            return drop;
        }
        if (name.EndsWith("EnemyTagUi"))
        {
            var tag = new GameObject("EnemyTagUi");
            tag.AddComponent<EnemyTagUi>();
            return tag;
        }
        if (CSV.EnemAttr.Instance().Datadic.Keys.Any(k => CSV.EnemAttr.getline(k).Prefab == name))
            return MonsterPrefab(name);
        return null;
    }

    static GameObject MonsterPrefab(string name)
    {
        var go = new GameObject(name);
        var avatarGo = new GameObject("avatar");
        avatarGo.transform.SetParent(go.transform);
        avatarGo.AddComponent<SkeletonAnimation>();
        var tagPos = new GameObject("TagUipos");
        tagPos.transform.SetParent(go.transform);
        Monster m = go.AddComponent<Monster>();
        m.avatar = avatarGo.AddComponent<Avatar>();
        m.TagUipos = tagPos.transform;
        m.boneAttachments = new Role.BoneAttachment[0];
        m.roleCamp = CampType.MONSTER;
        return go;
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

    /// <summary>A preset hit as a trap or a release object deals it (AttackArgs.damage set, no attacker).</summary>
    static int Hit(Role target, int damage)
    {
        var skill = ScriptableObject.CreateInstance<AttackSkill>();
        var args = new AttackArgs { damage = damage };
        skill.attacks = new[] { args };
        bool crit = false, block = false;
        BattleAttack.GetDamages(ref damage, ref crit, target.battleObj, null, skill, args, ref block, 0f);
        return damage;
    }

    /// <summary>Kills the room's monsters (they die 2 s after their HP reaches 0).</summary>
    static void KillAll()
    {
        foreach (Monster m in Singleton<EnemyMgr>.Instance.CurMonstersInfo.ToList())
            Assert.True(Hit(m, 100000) > 0);
        EngineLoop.RunFor(3f);
    }

    /// <summary>An FSM on the object whose only state runs the given actions (FSM templates are assets: none are written).</summary>
    static void RunFsm(GameObject go, string name, params FsmStateAction[] actions)
    {
        var fsm = go.AddComponent<PlayMakerFSM>();
        fsm.Fsm = new Fsm { Name = name, States = new[] { new FsmState { Name = "run", Actions = actions } } };
        EngineLoop.Step(1);
    }

    // J43
    [Fact]
    public void ChapterMapHasEntryMainRoadAndBossRoom()
    {
        BootBattle();
        CSV.Chapter.line chapter = GenericDataHolder.MapDic[1][0];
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

    // J43 saved grid + J44 spawning, from the chapter's enter button on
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

    // J51 (with J46 preset damage and J50 monster death)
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

    // J51 boss: the chapter clear is recorded and the end door appears
    [Fact]
    public void KillingTheBossRecordsTheChapterClear()
    {
        RoomManager rm = EnterChapter();
        KillAll();
        MapScene scene = GoToRoom(rm, rm.TotalMap.Cast<NodeData>().Single(n => n.NodeType == NodeEnum.Boss));
        Monster boss = Assert.Single(Singleton<EnemyMgr>.Instance.CurMonstersInfo);
        Assert.Equal(3001, boss.ID);
        Hit(boss, 1000000);
        RunFsm(boss.gameObject, "main", new RoleDead());
        EngineLoop.RunFor(3f);
        Assert.Equal(0, Singleton<SaveManager>.Instance.GetChapterMax(1));
        Assert.NotNull(scene.transform.Find("EndChapterDoor"));
    }

    // J48: the boss's first-clear drops (bossDrop groups) fall and the hero picks them up
    [Fact]
    public void BossDropsArePickedUpIntoTheBag()
    {
        RoomManager rm = EnterChapter();
        KillAll();
        MapScene scene = GoToRoom(rm, rm.TotalMap.Cast<NodeData>().Single(n => n.NodeType == NodeEnum.Boss));
        int armors = Singleton<BagMgr>.Instance.GetBagArmorCount();
        Monster boss = Singleton<EnemyMgr>.Instance.CurMonstersInfo.Single();
        Hit(boss, 1000000);
        RunFsm(boss.gameObject, "main", new RoleDead());
        EngineLoop.RunFor(3f);
        ItemBase[] drops = scene.GetComponentsInChildren<ItemBase>(true);
        Assert.Contains(drops, d => d.Data.id == 600001 && d.Armor != null);
        foreach (ItemBase d in drops)
            d.OnTriggerEnter2D(GameUtils.Hero.GetComponent<BoxCollider2D>());
        EngineLoop.RunFor(0.5f);
        Assert.True(Singleton<BagMgr>.Instance.GetBagArmorCount() > armors);
        Assert.All(drops, d => Assert.False(d && d.GetComponent<Collider2D>().enabled)); // picked: taken off the floor
    }

    // J48 + J47: a magic item (Items 80001, buff 1001: Str +10 for 30 s) dropped in the room is taken with the
    // BattleUI "small" button when the hero stands at it; its buff raises Atk until it ends
    [Fact]
    public void MagicItemTakenByButtonBuffsTheHeroUntilItEnds()
    {
        EnterChapter();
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

    // J50
    [Fact]
    public void HeroDeathShowsDeadUiAndTheFreeReviveRestoresHp()
    {
        EnterChapter();
        Player hero = GameUtils.Hero;
        Hit(hero, 1000000);
        RunFsm(hero.gameObject, "beaten", new RoleDead());
        EngineLoop.RunFor(1f);
        Assert.True(hero.isDeads);
        Assert.True(FairyGUI.UITree.Click("NormalLayer/DeadUI/diReviveBtn"), FairyGUI.UITree.Dump());
        EngineLoop.RunFor(2f);
        Assert.Equal(1, Singleton<SaveManager>.Instance.GetMapData<int>(SaveManager.MapSaveKey.ReviveNum));
        Assert.False(hero.isDeads);
        Assert.True(hero.GetCurAttr().Hp > 0);
    }
}

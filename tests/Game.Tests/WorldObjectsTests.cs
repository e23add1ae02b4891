// World objects and small screens (J36-J40, J52): the scene objects built as the scene holds them, started by the
// handler the host calls (trigger, NPC button, FSM event), checked on the saves and what is shown.
using System;
using System.Reflection;
using FairyGUI;
using UnityEngine;
using Xunit;

public class WorldObjectsTests : GameTest
{
    static void Set(object o, string field, object value)
    {
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
    }

    /// <summary>The room the objects stand in: a map scene with its walkable ground and the hero in it (as RoomManager
    /// holds them once a room is loaded; the hero is not Init-ed: that needs the new player's weapon, J03).</summary>
    static T Room<T>(int x = 0, int y = 0) where T : MapScene
    {
        var rm = GameUtils.GetModule<RoomManager>();
        var heroGo = new GameObject("Player");
        heroGo.tag = TagMgr.Player;
        heroGo.SetActive(false);
        Player hero = heroGo.AddComponent<Player>();
        hero.suckPoint = heroGo.transform;
        typeof(RoomManager).GetProperty("Player").SetValue(rm, hero);
        typeof(RoomManager).GetProperty("CurRoom").SetValue(rm, new NodeData(x, y, false));
        new GameObject("nav").AddComponent<PolyNav2D>();
        var sceneGo = new GameObject("map");
        sceneGo.SetActive(false);
        T scene = sceneGo.AddComponent<T>();
        rm.GameScene = scene;
        return scene;
    }

    static Collider2D Body(string tag, int layer)
    {
        var go = new GameObject("body");
        go.tag = tag;
        go.layer = layer;
        return go.AddComponent<BoxCollider2D>();
    }

    static WishingWell Well()
    {
        var go = new GameObject("WishingWell");
        go.SetActive(false);
        WishingWell well = go.AddComponent<WishingWell>();
        well.coinPos = new GameObject("coinPos").transform;
        foreach (string f in new[] { "chestPosLeft", "chestPosRight" })
            Set(well, f, new GameObject(f).transform);
        foreach (string f in new[] { "m_addFx", "m_pray", "m_full", "m_prayFx", "m_fullFx" })
            Set(well, f, new GameObject(f));
        var r = go.AddComponent<SpriteRenderer>();
        r.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
        Set(well, "m_render", r);
        Set(well, "m_ui", new GameObject("ui").AddComponent<UIPanel>());
        go.SetActive(true);
        return well;
    }

    static T ChestObject<T>(int dropId) where T : Chest
    {
        var go = new GameObject("chest");
        go.AddComponent<BoxCollider2D>();
        T chest = go.AddComponent<T>();
        chest.Init(new ChestData(dropId));
        return chest;
    }

    /// <summary>Runs frames for up to the given real seconds (the time server answers over real HTTP) or until done.</summary>
    static void Pump(double seconds, Func<bool> done)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < end)
        {
            EngineLoop.Step(1);
            System.Threading.Thread.Sleep(10);
        }
    }

    // J36: the well's start asks the time server; a new server day gives one wish coin, once a day.
    [Fact]
    public void WellGivesOneWishCoinPerServerDay()
    {
        using var servers = Servers.GameServers.Start();
        Boot();
        Room<MapScene>();
        Well();
        Pump(5, () => GameUtils.ItemMgr.GetItemCount(10004) > 0);
        Assert.Equal(1, GameUtils.ItemMgr.GetItemCount(10004));
        DateTime saved = Singleton<SaveManager>.Instance.GetData<DateTime>(SaveManager.GenericSave.WishTime);
        Assert.Equal(DateTime.Now.Date, saved.Date);

        Well();
        Pump(1, () => false);
        Assert.Equal(1, GameUtils.ItemMgr.GetItemCount(10004));
    }

    // J39: a hit of the player's attack opens the chest and the next-floor door (listening to OnChestOpened) shows.
    [Fact]
    public void HitChestOpensAndShowsTheNextFloorDoor()
    {
        Boot();
        Room<MapScene>();
        var door = new GameObject("NextLevelDoor").AddComponent<NextLevelDoor>();
        Chest chest = ChestObject<Chest>(5001);
        EngineLoop.RunFor(0.2f);
        Assert.False(door.gameObject.activeSelf);

        chest.gameObject.SendMessage("OnTriggerEnter2D", Body(TagMgr.Player, LayersMgr.AttackLayer));
        EngineLoop.RunFor(3f);

        Assert.True(chest.isOpen);
        Assert.True(door.gameObject.activeSelf);
    }

    // J39: only the player's attack (or what the player releases) opens a chest, not the player's body.
    [Theory]
    [InlineData("Player", 0, false)]
    [InlineData("PlayerRelease", 0, true)]
    public void ChestOpensOnlyToAttacks(string tag, int layer, bool opens)
    {
        Boot();
        Room<MapScene>();
        Chest chest = ChestObject<Chest>(5001);
        chest.gameObject.SendMessage("OnTriggerEnter2D", Body(tag, layer));
        Assert.Equal(opens, chest.isOpen);
    }

    // J52: a bonus room saves its chest when spawned and looted, and rebuilds it from the save on the next visit.
    [Fact]
    public void BonusRoomSavesItsChestStatus()
    {
        Boot();
        BonusMap map = Room<BonusMap>(3, 4);
        map.gameObject.SetActive(true);
        var data = new ChestData(5001);
        vp_GlobalEvent<UniRx.Tuple<string, Vector3, ChestData>>.Send("OnChestSpawned",
            new UniRx.Tuple<string, Vector3, ChestData>("wishchest1", Vector3.one, data));
        Assert.Equal(BonusStatus.ChestSpawned, map.Status);
        data.Looted = true;
        vp_GlobalEvent<ChestData, GameObject>.Send("OnChestOpened", data, map.gameObject);

        Assert.Equal(BonusStatus.ChestLooted, map.Status);
        Assert.Equal(BonusStatus.ChestLooted,
            Singleton<SaveManager>.Instance.GetBonusRoomStatus<BonusStatus>(SaveManager.MapSaveKey.BonusRoom));
        Assert.Contains("map_BonusRoom_" + map.MapName + "_3_4",
            Singleton<SaveManager>.Instance.GetBonusList(SaveManager.MapSaveKey.BonusRoom));
    }
}

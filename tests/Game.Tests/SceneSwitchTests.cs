// Scene switching: from the camp through the chapter door into a chapter, room to room through the map doors.
using System.Linq;
using BayatGames.SaveGamePro;
using FairyGUI;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneSwitchTests : GameTest
{
    static RoomManager Rooms => GameUtils.GetModule<RoomManager>();

    /// <summary>At the camp, the player walks into the chapter door and clicks the chapter screen's enter button.</summary>
    static void EnterChapterFromCamp()
    {
        BootToCamp();
        Assert.True(GameHost.Touch("ChapterDoor_1(Clone)"));
        EngineLoop.RunFor(1f);
        Assert.True(UITree.Click("ChapterUI/enterBtn"));
        EngineLoop.RunFor(5f);
    }

    [Fact]
    public void ChapterDoorEntersTheChapterAtItsEntryRoom()
    {
        EnterChapterFromCamp();
        Assert.Equal(100 - 5, VitalityData.Loads().vitality);
        UniRx.Tuple<int, int> diff = Singleton<SaveManager>.Instance.GetMapData<UniRx.Tuple<int, int>>(SaveManager.MapSaveKey.Diff);
        Assert.Equal((1, 0), (diff.Item1, diff.Item2));
        Assert.True(Singleton<SaveManager>.Instance.IsInBattle());
        Assert.Same(Rooms.EntryRoom, Rooms.CurRoom);
        Assert.Equal(CSV.Maps.getline(Rooms.CurRoom.MapId).prefab, SceneManager.LoadHistory.Last());
        Assert.Same(Rooms.GameScene, Object.FindObjectOfType<MapScene>());
        Assert.True(Singleton<EnemyMgr>.Instance.GetMonsterNum() > 0);
        Assert.DoesNotContain("LoadingScreen", UITree.Dump());
    }

    // too little stamina keeps the player in the camp and offers the shop
    [Fact]
    public void TooLittleStaminaStaysInTheCamp()
    {
        BootToCamp();
        VitalityData data = VitalityData.Loads();
        data.vitality = 3;
        data.Save();
        GameHost.Touch("ChapterDoor_1(Clone)");
        EngineLoop.RunFor(1f);
        UITree.Click("ChapterUI/enterBtn");
        EngineLoop.RunFor(2f);
        Assert.Equal("Camp", SceneManager.LoadHistory.Last());
        Assert.Equal(3, VitalityData.Loads().vitality);
        Assert.Contains("精力不足，是否前往商城购买", UITree.Dump());
    }

    [Fact]
    public void ClearedRoomsDoorLeadsToTheNeighbourRoom()
    {
        EnterChapterFromCamp();
        NodeData first = Rooms.CurRoom;
        MapDir door = first.Doors[0];
        Assert.True(GameHost.Touch("Door" + door + "/EnterPos"));
        EngineLoop.RunFor(1f);
        Assert.Same(first, Rooms.CurRoom);                        // monsters left: the door does not lead on
        foreach (Monster m in Singleton<EnemyMgr>.Instance.CurMonstersInfo.ToList())
            Kill(m);
        EngineLoop.RunFor(3f);
        Assert.Equal(0, Singleton<EnemyMgr>.Instance.GetMonsterNum());
        Assert.True(GameHost.Touch("Door" + door + "/EnterPos"));
        EngineLoop.RunFor(5f);
        NodeData next = Rooms.CurRoom;
        Assert.NotSame(first, next);
        Assert.Equal(Rooms.GetOppositeDoor(door), next.InDoor);
        UniRx.Tuple<int, int> axis = Singleton<SaveManager>.Instance.GetMapData<UniRx.Tuple<int, int>>(SaveManager.MapSaveKey.CurAxis);
        Assert.Equal((next.X, next.Y), (axis.Item1, axis.Item2));
        Assert.True(Singleton<SaveManager>.Instance.GetRoomData<NodeData>(SaveManager.MapSaveKey.RoomData, first.X, first.Y).IsSuccess);
        Assert.Equal(CSV.Maps.getline(next.MapId).prefab, SceneManager.LoadHistory.Last());
    }

    // the end door of a cleared chapter shows when its chest opens and leads back to the camp
    [Fact]
    public void EndDoorLeadsBackToTheCampAndEndsTheRun()
    {
        EnterChapterFromCamp();
        // as MapScene.OnOpenDoor places it at the chapter's end, and as Chest.Open announces the opened chest
        AssetBundleMgr.LoadAssetBundleAsync("sceneitem", "EndChapterDoor").Subscribe(go =>
        {
            go.name = "EndChapterDoor";
            go.transform.SetParent(Rooms.GameScene.transform);
        });
        EngineLoop.RunFor(0.5f);
        Assert.False(GameHost.Touch("EndChapterDoor"));          // hidden until the chest opens
        vp_GlobalEvent<ChestData, GameObject>.Send("OnChestOpened", null, Rooms.GameScene.gameObject);
        Assert.True(GameHost.Touch("EndChapterDoor"));
        Assert.Contains("是否返回彩虹村？", UITree.Dump());
        Assert.True(UITree.Click("ConfirmBox/yesBtn"));
        EngineLoop.RunFor(5f);
        Assert.Equal("Camp", SceneManager.LoadHistory.Last());
        Assert.False(Singleton<SaveManager>.Instance.IsInBattle());
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>A bundle unloaded while its load is pending (as removing a package unloads it): the load and the request
    /// that waited on it both end with the bundle gone, and the next load opens it again.</summary>
    [Fact]
    public void BundleUnloadedWhileLoadingAnswersItsRequests()
    {
        Boot();
        AssetBundleMgr.Unload("bgm");
        var load = AssetBundleMgr.LoadAssetBundleAsync("bgm");
        GameAssetBundle waited = null, loaded = null, again = null;
        AssetBundleMgr.LoadAssetBundleAsync("bgm").Subscribe(b => waited = b);
        AssetBundleMgr.Unload("bgm");
        load.Subscribe(b => loaded = b);
        EngineLoop.Step(1);
        Assert.Null(waited.AssetBundle);
        Assert.Null(loaded.AssetBundle);
        AssetBundleMgr.LoadAssetBundleAsync("bgm").Subscribe(b => again = b);
        EngineLoop.Step(1);
        Assert.True(again.AssetBundle.Contains("bgm_camp"));
    }

    /// <summary>A hit that takes all the monster's health, as a player's attack deals it.</summary>
    static void Kill(Monster m)
    {
        var skill = ScriptableObject.CreateInstance<AttackSkill>();
        var args = new AttackArgs { damage = 1000000 };
        skill.attacks = new[] { args };
        int damage = 1000000;
        bool crit = false, block = false;
        BattleAttack.GetDamages(ref damage, ref crit, m.battleObj, null, skill, args, ref block, 0f);
    }
}

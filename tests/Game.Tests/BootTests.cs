/*
 * Exercises start-up through GameTest's Boot, BootToCamp and Relaunch helpers: each test boots,
 * lets game time pass with EngineLoop, then checks saved keys with SaveGame, the UI tree's dump
 * and SceneManager's load history. The cases cover a fresh device, a save from another device, a
 * first launch, a later launch and an unfinished run, so the saved state before each launch
 * decides the path taken.
 */
using System.Linq;
using BayatGames.SaveGamePro;
using FairyGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void LaunchSetsFrameRateAndLoadsCustomVars()
    {
        Boot();
        Assert.Equal(60, Application.targetFrameRate);
        Assert.NotNull(CustomVars.Instance);
    }

    [Fact]
    public void GameManagerSavesTheDeviceAndStartsTheModulesInOrder()
    {
        GameManager gm = Boot();
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, SaveGame.Load<string>("phoneOnly"));
        // The module types are compared as an ordered sequence, so starting them in a different
        // order fails this even with the same set.
        Assert.Equal(new[] { "AchievementManage", "UIManager", "PerkManager", "WeaponManager", "ArmorManager", "PlayerManager",
            "ItemManager", "RoomManager", "TaskManager", "MerchantManager", "GuideManager", "SpriteManager", "ActivityManager" },
            gm.moduleList.Select(m => m.GetType().Name));
        Assert.IsType<AndroidPlatformGateway>(gm.platformGateway);
    }

    // saves made under another device id stop start-up in Awake
    [Fact]
    public void SavesOfAnotherDeviceStopStartUp()
    {
        // Written before Boot, so the stored device id already differs from this device's when
        // Awake checks it; the missing Timer and title show start-up stopped there.
        SaveGame.Save("phoneOnly", "another-device");
        Boot(3f);
        Assert.Null(Timer.Instance);
        Assert.DoesNotContain("InitialScreen", UITree.Dump());
    }

    // Escape quits through the platform's quit dialog at the camp, not in a run
    [Fact]
    public void EscapeQuitsAtTheCampButNotInARun()
    {
        BootToCamp();
        Assert.Equal("Camp", SceneManager.LoadHistory.Last());
        // Order matters: InBattle marks a run in progress so Escape must not quit, and only after
        // DeleteAllMapData clears the run does the second press request the quit.
        Singleton<SaveManager>.Instance.InBattle();
        Input.PressKey(KeyCode.Escape);
        EngineLoop.RunFor(0.5f);
        Assert.False(Application.QuitRequested);
        Singleton<SaveManager>.Instance.DeleteAllMapData();
        Input.PressKey(KeyCode.Escape);
        EngineLoop.RunFor(0.5f);
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void FirstLaunchGivesDefaultAssetsAndPlaysTheIntroWithSkip()
    {
        Boot(3f);
        Assert.True(SaveGame.Exists("NewPlayer"));
        int[] assets = CustomVars.Instance.DEFAULT_ASSETS;
        // Item ids start at 1, so DEFAULT_ASSETS[i] is the count of item i + 1: with {100, 5},
        // item 1 holds 100 and item 2 holds 5.
        Assert.Equal(assets, Enumerable.Range(1, assets.Length).Select(id => GameUtils.ItemMgr.GetItemCount(id)));
        Assert.DoesNotContain("InitialScreen", UITree.Dump());
        Assert.True(UITree.Click("FullScreenSkip/btn"));
        EngineLoop.RunFor(1f);
        Assert.Contains("InitialScreen", UITree.Dump());
        Assert.DoesNotContain("FullScreenSkip", UITree.Dump());
    }

    // a later launch goes straight to the title and gives nothing again
    [Fact]
    public void LaterLaunchGoesStraightToTheTitle()
    {
        Boot(3f);
        // Item 1 set to 7 before the relaunch; still 7 afterwards shows the later launch gave no
        // default assets again.
        GameUtils.ItemMgr.SetItemCount(1, 7);
        EngineLoop.RunFor(0.1f);
        Relaunch();
        Assert.Contains("InitialScreen", UITree.Dump());
        Assert.DoesNotContain("FullScreenSkip", UITree.Dump());
        Assert.Equal(7, GameUtils.ItemMgr.GetItemCount(1));
    }

    // the title's enter button -> loading -> pools -> player, HUD, name, the tutorial level
    [Fact]
    public void EnterBuildsThePlayerAndTakesANewPlayerToTheTutorial()
    {
        Boot(3f);
        UITree.Click("FullScreenSkip/btn");
        EngineLoop.RunFor(1f);
        Assert.True(UITree.Click("InitialScreen/EnterBtn"));
        EngineLoop.RunFor(0.1f);
        // Checked only 0.1 s after the click, while loading is still under way; five seconds later
        // it must be gone.
        Assert.Contains("LoadingScreen", UITree.Dump());
        EngineLoop.RunFor(5f);
        Assert.NotNull(GameUtils.Hero);
        Assert.NotNull(GameUtils.BattleUi);
        Assert.False(string.IsNullOrEmpty(SaveGame.Load<string>("NickName")));
        Assert.Equal(new[] { "Loading", "Guide1" }, SceneManager.LoadHistory);
        Assert.DoesNotContain("LoadingScreen", UITree.Dump());
    }

    // once the tutorial is done, a later launch enters the camp; a run left unfinished is resumed in its room
    [Fact]
    public void LaterLaunchEntersTheCampOrResumesTheRun()
    {
        BootToCamp();
        Assert.False(GameUtils.GetModule<GuideManager>().m_save.isGuidLevel);
        Relaunch();
        UITree.Click("InitialScreen/EnterBtn");
        EngineLoop.RunFor(5f);
        // Relaunch starts the load history afresh, so only this launch's Loading and Camp appear.
        Assert.Equal(new[] { "Loading", "Camp" }, SceneManager.LoadHistory);

        GameHost.Touch("ChapterDoor_1(Clone)");
        EngineLoop.RunFor(1f);
        UITree.Click("ChapterUI/enterBtn");
        EngineLoop.RunFor(5f);
        // The entered chapter room's scene name, which the following relaunch must load again to
        // resume the unfinished run.
        string map = SceneManager.LoadHistory.Last();
        Relaunch();
        UITree.Click("InitialScreen/EnterBtn");
        EngineLoop.RunFor(5f);
        Assert.Equal(new[] { "Loading", map }, SceneManager.LoadHistory);
    }
}

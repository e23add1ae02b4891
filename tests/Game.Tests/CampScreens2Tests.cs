using System;
using System.Linq;
using Spine.Unity;
using BayatGames.SaveGamePro;
using System.Reflection;
using FairyGUI;
using UnityEngine;
using Xunit;

public class CampScreens2Tests : GameTest
{
    // AssetBundleMgr keeps its manifest in a static readonly field, which the engine reset marks destroyed
    // after the first test of the run; it is the same asset, so it is kept alive here.
    public CampScreens2Tests()
    {
        const BindingFlags any = BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic;
        object manifest = typeof(AssetBundleMgr).GetField("mainfest", any).GetValue(null);
        typeof(UnityEngine.Object).GetField("m_Destroyed", any).SetValue(manifest, false);
    }

    /// <summary>Boots to the camp (BattleUI with the hero).</summary>
    static void Camp()
    {
        Boot(3);
        Func<string, Type, UnityEngine.Object> host = Resources.Provider;
        Resources.Provider = (path, type) => Prefab(host?.Invoke(path, type), path.Substring(path.LastIndexOf('/') + 1));
        if (GameUtils.Hero == null)
        {
            try { GameUtils.GetModule<RoomManager>().InitMap(); } catch (Exception) { }
            EngineLoop.RunFor(1f);
        }
    }

    /// <summary>
    /// Prefabs the camp screens read besides what the start gives (ask: move to GameHost.Prefab): the hero's Spine
    /// child (PlayerUI preview), the sprites' show models and the pet (SpriteAssistant with its skeleton and panel).
    /// </summary>
    static bool s_inProvider;

    static UnityEngine.Object Prefab(UnityEngine.Object given, string name)
    {
        if (given is GameObject hero && name == "Player")
        {
            var spine = new GameObject("Spine GameObject (houzi)");
            spine.transform.SetParent(hero.transform, false);
            spine.AddComponent<SkeletonAnimation>();
            spine.AddComponent<MeshRenderer>();
            for (int i = 0; i < 8; i++) new GameObject("part" + i).transform.SetParent(spine.transform, false);
            var follow = new GameObject("SpriteFollowPos");
            follow.transform.SetParent(hero.transform, false);
            hero.GetComponent<Player>().SpriteFollowPos = follow.transform;
            return hero;
        }
        if (given != null || s_inProvider) return given;
        s_inProvider = true;
        bool pet = CSV.SpriteInfo.Instance().Datadic.Values.Any(l => name == l["Prefab"]);
        s_inProvider = false;
        if (!pet && !name.EndsWith("_show") && !name.EndsWith("forui"))
            return given;
        var go = new GameObject(name);
        go.AddComponent<MeshRenderer>();
        var skel = go.AddComponent<SkeletonAnimation>();
        if (pet)
        {
            go.AddComponent<PlayMakerFSM>();
            var assistant = go.AddComponent<SpriteAssistant>();
            assistant.skel = skel;
            assistant.uiPanel = go.AddComponent<UIPanel>();
        }
        return go;
    }

    static string Shown(string path) { return UITree.Find(path)?.text; }

    // J19: the starter sprite picked in SelectSprite is owned, fights in slot 0 and the pet follows the hero.
    [Fact]
    public void SelectStarterSpriteGrantsItAndSetsItFighting()
    {
        Camp();
        GameUtils.UiMgr.LoadSubPanel(UiType.SelectSprite, 0);
        EngineLoop.RunFor(1f);
        Assert.True(UITree.Click("SelectSprite/SelectBtn"));
        EngineLoop.RunFor(1f);
        Assert.True(SaveGame.Load<bool>("SpriteNum1Have"));
        Assert.Equal(1, Singleton<SaveManager>.Instance.GetFightSpriteNum(0));
        Assert.Equal(CSV.SpriteInfo.getline("1010101").name, Shown("GetSpriteUI/SpriteName"));
        Assert.NotNull(GameUtils.Hero.SpriteTrans);
    }

    // J21: owning a sprite completes "own 1 sprite"; its prize button grants the reward once.
    [Fact]
    public void AchievementFromSpriteIsClaimedFromItsRow()
    {
        Camp();
        Singleton<SaveManager>.Instance.GetSprite(2, 1);
        Assert.Equal(2, AchievementSave.Loads().GetState(1));
        int diamonds = GameUtils.GetCurrency(AssetType.DIAMOND);
        GameUtils.UiMgr.LoadSubPanel(UiType.StrengthenUI, 2);
        EngineLoop.RunFor(1f);
        Assert.Equal(1, UITree.Find("StrengthenUI/AchievementPanel/list/0").asCom.GetController("Ctrl").selectedIndex);
        Assert.True(UITree.Click("StrengthenUI/AchievementPanel/list/0/prizebtn"));
        EngineLoop.RunFor(1f);
        Assert.Equal(diamonds + 50, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.Equal(3, AchievementSave.Loads().GetState(1));
    }

    // J35: clearing chapter 1 (easy) unlocks its award; claimed once, it shows as claimed when the tab opens again.
    [Fact]
    public void ChapterClearAwardIsClaimedOnce()
    {
        Camp();
        GameUtils.GetModule<GuideManager>().m_save.SetUnlock(1, 0);
        int coins = GameUtils.GetCurrency(AssetType.COIN);
        GameUtils.UiMgr.LoadSubPanel(UiType.StrengthenUI, 1);
        EngineLoop.RunFor(1f);
        Assert.True(UITree.Click("StrengthenUI/LevelAwardPanel/list/0/item1/strengthenbtn"));
        EngineLoop.RunFor(1f);
        Assert.Equal(coins + 500, GameUtils.GetCurrency(AssetType.COIN));
        Assert.True(SaveGame.Load<bool>("920001"));
        GameUtils.UiMgr.CloseUI<StrengthenUI>();
        EngineLoop.RunFor(1f);
        GameUtils.UiMgr.LoadSubPanel(UiType.StrengthenUI, 1);
        EngineLoop.RunFor(1f);
        Assert.Equal(3, UITree.Find("StrengthenUI/LevelAwardPanel/list/0/item1").asCom.GetController("c1").selectedIndex);
        UITree.Click("StrengthenUI/LevelAwardPanel/list/0/item1/strengthenbtn");
        Assert.Equal(coins + 500, GameUtils.GetCurrency(AssetType.COIN));
    }

    // J42: stamina recovers offline and online (1 per 300 s) on the camp's label, and entering a chapter spends it.
    [Fact]
    public void StaminaRecoversOverTimeAndIsSpent()
    {
        SaveGame.Save("17", true); // VitalitySave from an earlier session: 40 points, 1000 s ago
        SaveGame.Save("170", 40);
        SaveGame.Save("171", TimeTool.GetNow() - 1000);
        Camp();
        Assert.Equal("43", Shown("BattleUI/Vitality"));
        EngineLoop.RunFor(301f);
        Assert.Equal("44", Shown("BattleUI/Vitality"));
        Assert.True(Singleton<Vitality>.Instance.InLevelConsume(44));
        Assert.Equal(0, VitalityData.Loads().vitality);
        Assert.False(Singleton<Vitality>.Instance.InLevelConsume(1));
    }

    // J17: feeding the shown sprite spends one food (item 70001) and adds 30 exp to its save.
    [Fact]
    public void FeedingSpriteSpendsFoodAndAddsExp()
    {
        Camp();
        Singleton<SaveManager>.Instance.GetSprite(1, 1);
        GameUtils.ItemMgr.SetItemCount(70001, 3);
        GameUtils.UiMgr.LoadSubPanel(UiType.SpriteUI, 0);
        EngineLoop.RunFor(1f);
        Assert.Equal("3", Shown("SpriteUI/SpritePanel/FoodCount"));
        Assert.True(UITree.Click("SpriteUI/SpritePanel/EatFoodBtn"));
        EngineLoop.RunFor(1f);
        Assert.Equal(2, GameUtils.ItemMgr.GetItemCount(70001));
        Assert.Equal(30, new SpriteData { SpriteNum = 1 }.Exp);
    }

    // J18: a mission started with a sprite saves the time server's start time and marks the sprite as away.
    [Fact]
    public void AdventureMissionStartsOnServerTime()
    {
        using var servers = Servers.GameServers.Start();
        Camp();
        Singleton<SaveManager>.Instance.GetSprite(1, 1);
        Singleton<SaveManager>.Instance.GetSprite(2, 1);
        GameUtils.UiMgr.LoadSubPanel(UiType.SpriteUI, 2);
        EngineLoop.RunUntil(() => UITree.Find("SpriteUI/AdvebturePanel/AdventrueList/0/AcceptBtn") != null, 1200);
        int mission = SaveGame.Load<int>("missionIndex0");
        Assert.True(UITree.Click("SpriteUI/AdvebturePanel/AdventrueList/0/AcceptBtn"));
        Assert.True(UITree.Click("SpriteUI/AdvebturePanel/Send"));
        Assert.True(UITree.Click("SpriteUI/AdvebturePanel/StartAdven"));
        EngineLoop.RunUntil(() => SaveGame.Exists("StartTime" + mission), 1200);
        Assert.True(SaveGame.Exists("StartTime" + mission));
        Assert.True(Singleton<SaveManager>.Instance.IsSpriteAdven(1));

        // 13 hours later on the time server: the mission is done and its award is claimed.
        servers.Time.Clock = () => DateTimeOffset.UtcNow.AddHours(13);
        GameUtils.UiMgr.CloseUI<SpriteUI>();
        EngineLoop.RunFor(1f);
        GameUtils.UiMgr.LoadSubPanel(UiType.SpriteUI, 2);
        EngineLoop.RunFor(3f);
        int award = SaveGame.Load<int>("Award1ID" + mission);
        int before = GameUtils.ItemMgr.GetItemCount(award);
        Assert.True(UITree.Click("SpriteUI/AdvebturePanel/AlreadyAdventrueList/0/finisgBtn"));
        Assert.True(GameUtils.ItemMgr.GetItemCount(award) > before);
        Assert.False(Singleton<SaveManager>.Instance.IsSpriteAdven(1));
    }
}

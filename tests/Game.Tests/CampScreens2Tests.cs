using System;
using System.Linq;
using BayatGames.SaveGamePro;
using FairyGUI;
using UnityEngine;
using Xunit;

public class CampScreens2Tests : GameTest
{
    static string Shown(string path) { return UITree.Find(path)?.text; }

    static SaveManager Saves => Singleton<SaveManager>.Instance;

    // the guide offers SelectSprite on the camp's first entry; the starter sprite picked is owned, fights in slot 0
    // and the pet follows the hero.
    [Fact]
    public void SelectStarterSpriteGrantsItAndSetsItFighting()
    {
        Camp();
        Assert.True(UITree.Click("SelectSprite/SelectBtn"));
        EngineLoop.RunFor(1f);
        Assert.True(SaveGame.Load<bool>("SpriteNum1Have"));
        Assert.Equal(1, Singleton<SaveManager>.Instance.GetFightSpriteNum(0));
        Assert.Equal(CSV.SpriteInfo.getline("1010101").name, Shown("GetSpriteUI/SpriteName"));
        Assert.NotNull(GameUtils.Hero.SpriteTrans);
    }

    // owning a sprite completes "own 1 sprite"; on the strengthen screen's achievement tab its prize button
    // grants the reward once, and an achievement not reached shows none.
    [Fact]
    public void AchievementFromSpriteIsClaimedFromItsRow()
    {
        Camp();
        Singleton<SaveManager>.Instance.GetSprite(2, 1);
        Assert.Equal(2, AchievementSave.Loads().GetState(1));
        int diamonds = GameUtils.GetCurrency(AssetType.DIAMOND);
        Click("BattleUI/BottomMenu/0");
        Click("StrengthenUI/btnlist/2");
        Assert.False(UITree.Click("StrengthenUI/AchievementPanel/list/1/prizebtn"));    // not reached
        Assert.True(UITree.Click("StrengthenUI/AchievementPanel/list/0/prizebtn"));
        EngineLoop.RunFor(1f);
        Assert.Equal(diamonds + 50, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.Equal(3, AchievementSave.Loads().GetState(1));
    }

    // clearing chapter 1 (easy) unlocks its award on the strengthen screen's award tab; claimed once, it shows as
    // claimed, with no button, when the tab opens again.
    [Fact]
    public void ChapterClearAwardIsClaimedOnce()
    {
        Camp();
        GameUtils.GetModule<GuideManager>().m_save.SetUnlock(1, 0);
        int coins = GameUtils.GetCurrency(AssetType.COIN);
        Click("BattleUI/BottomMenu/0");
        Click("StrengthenUI/btnlist/1");
        Assert.True(UITree.Click("StrengthenUI/LevelAwardPanel/list/0/item1/strengthenbtn"));
        EngineLoop.RunFor(1f);
        Assert.Equal(coins + 500, GameUtils.GetCurrency(AssetType.COIN));
        Assert.True(SaveGame.Load<bool>("920001"));
        GameUtils.UiMgr.CloseUI<StrengthenUI>();
        EngineLoop.RunFor(1f);
        Click("BattleUI/BottomMenu/0");
        Click("StrengthenUI/btnlist/1");
        Assert.Equal(3, UITree.Find("StrengthenUI/LevelAwardPanel/list/0/item1").asCom.GetController("c1").selectedIndex);
        Assert.False(UITree.Click("StrengthenUI/LevelAwardPanel/list/0/item1/strengthenbtn"));
        Assert.Equal(coins + 500, GameUtils.GetCurrency(AssetType.COIN));
    }

    // stamina recovers offline and online (1 per 300 s) on the camp's label, and entering a chapter spends it.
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

    // stamina held at the cap for a day, then spent, is not refilled on the next launch (recovery counts from
    // the spending, not from the old save time).
    [Fact]
    public void StaminaSpentAfterIdlingAtTheCapIsNotRefilledOnRelaunch()
    {
        SaveGame.Save("17", true); // VitalitySave from an earlier session: full (100 points), a day ago
        SaveGame.Save("170", 100);
        SaveGame.Save("171", TimeTool.GetNow() - 86400);
        Camp();
        Assert.Equal("100", Shown("BattleUI/Vitality"));
        Assert.True(Singleton<Vitality>.Instance.InLevelConsume(30));
        Relaunch();
        Click("InitialScreen/EnterBtn");
        EngineLoop.RunFor(5f);
        Assert.Equal("70", Shown("BattleUI/Vitality"));
        Assert.Equal(70, VitalityData.Loads().vitality);
    }

    // feeding the shown sprite spends one food (item 70001) and adds 30 exp to its save.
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

    // on the sprite screen's adventure tab, a mission started with a sprite saves the time server's start time and
    // marks the sprite as away; speeding it up costs energy; once done on the time server its award is claimed, once;
    // with a second one claimed too, the missions left to start are each listed once.
    [Fact]
    public void AdventureMissionStartsOnServerTime()
    {
        using var servers = Servers.GameServers.Start();
        Camp();
        for (int i = 1; i <= 4; i++)
            Singleton<SaveManager>.Instance.GetSprite(i, 1);
        Click("BattleUI/BottomMenu/1");
        Click("SpriteUI/adventureTab");
        EngineLoop.RunUntil(() => UITree.Find("SpriteUI/AdvebturePanel/AdventrueList/0/AcceptBtn") != null, 1200);
        int mission = SaveGame.Load<int>("missionIndex0"), second = SaveGame.Load<int>("missionIndex1");
        foreach (int m in new[] { mission, second })
        {
            Assert.True(UITree.Click("SpriteUI/AdvebturePanel/AdventrueList/0/AcceptBtn"));
            Assert.True(UITree.Click("SpriteUI/AdvebturePanel/Send"));
            Assert.True(UITree.Click("SpriteUI/AdvebturePanel/StartAdven"));
            EngineLoop.RunUntil(() => SaveGame.Exists("StartTime" + m), 1200);
        }
        Assert.True(SaveGame.Exists("StartTime" + mission));
        Assert.True(Singleton<SaveManager>.Instance.IsSpriteAdven(1));
        Assert.False(UITree.Click("SpriteUI/AdvebturePanel/AlreadyAdventrueList/0/finisgBtn"));   // not done yet

        // speeding it up by 15 minutes costs 10 energy where no ad is offered
        CustomVars.Instance.ISAD_CONFIG.IsAd = false;
        int energy = GameUtils.GetCurrency(AssetType.ENEGY);
        Click("SpriteUI/AdvebturePanel/AlreadyAdventrueList/0/MinBtn");
        Click("ConfirmBox/yesBtn");
        Assert.Equal(energy - 10, GameUtils.GetCurrency(AssetType.ENEGY));
        Assert.Equal(15, Singleton<SaveManager>.Instance.GetMinTime(mission));

        // 13 hours later on the time server: the sprite screen fetches the time as it opens, the next opening shows the
        // mission done (a closed screen is released after 10 s), and its award is claimed.
        servers.Time.Clock = () => DateTimeOffset.UtcNow.AddHours(13);
        for (int i = 0; i < 2; i++)
        {
            GameUtils.UiMgr.CloseUI<SpriteUI>();
            EngineLoop.RunFor(11f);
            Click("BattleUI/BottomMenu/1");
        }
        Click("SpriteUI/adventureTab");
        var data = new AdventureData { missionID = mission };
        int award = data.Award1ID, before = GameUtils.ItemMgr.GetItemCount(award);
        int paid = (int)CSV.SpriteMissionAward.getline(award).count * (data.AwardCount == 2 && data.Award2ID == award ? 2 : 1);
        Assert.True(UITree.Click("SpriteUI/AdvebturePanel/AlreadyAdventrueList/0/finisgBtn"));
        Assert.Equal(before + paid, GameUtils.ItemMgr.GetItemCount(award));                     // paid once
        Assert.False(Singleton<SaveManager>.Instance.IsSpriteAdven(1));
        Assert.True(UITree.Click("SpriteUI/AdvebturePanel/AlreadyAdventrueList/0/finisgBtn"));
        int[] listed = UITree.Find("SpriteUI/AdvebturePanel/AdventrueList").asList.GetChildren()
            .Select(c => ((AdventureItem)c).advenData.missionID).ToArray();
        Assert.Equal(listed.Length, listed.Distinct().Count());
    }

    // the talent button; a talent (坚韧, unlocked by 旋风斩 Lv1) upgraded with the last point; reset returns all points.
    [Fact]
    public void TalentUpgradeSpendsPointAndResetReturnsAll()
    {
        Camp();
        int total = Saves.GetTalentTotalPoint(1);
        Click("BattleUI/BottomMenu/2");
        Assert.Equal(1, Saves.GetTalentPoint(1));
        Click("TalentUI/talentPanel/list/0/item1/btn");
        Click("TalentUI/talentPanel/talentInfo/upgradeBtn");
        Assert.Equal(1, Saves.GetTalentLevel("103"));
        Assert.Equal(0, Saves.GetTalentPoint(1));
        Assert.Equal("1", Shown("TalentUI/talentPanel/list/0/item1/level"));

        Click("TalentUI/talentPanel/talentInfo/upgradeBtn");                 // no point left
        Assert.Equal(1, Saves.GetTalentLevel("103"));
        Assert.Contains("没有足够的天赋", UITree.Dump());

        Click("TalentUI/talentPanel/talentInfo/resetBtn");
        Click("ConfirmBox/yesBtn");
        Assert.Equal(total, Saves.GetTalentPoint(1));
        Assert.Equal(0, Saves.GetTalentLevel("102"));
        Assert.Equal(0, Saves.GetTalentLevel("103"));
    }

    // the genre tab's "map" sets the genre's talents (map 1: 101 and 102 at level 1) from the total points.
    [Fact]
    public void GenreMapSetsItsTalents()
    {
        Camp();
        Click("BattleUI/BottomMenu/2");
        Click("TalentUI/genreTab");
        Assert.Equal("剑士", UITree.Find("TalentUI/genrePanel/genreList/0").text);
        Saves.SaveTalentLevel("103", 1);
        Click("TalentUI/genrePanel/mapBtn");
        Assert.Equal(1, Saves.GetTalentLevel("101"));
        Assert.Equal(1, Saves.GetTalentLevel("102"));
        Assert.Equal(0, Saves.GetTalentLevel("103"));
        Assert.Equal(Saves.GetTalentTotalPoint(1) - 2, Saves.GetTalentPoint(1));
    }

    // 旋风斩 (skill 10011, in slot 1 since its level 1) dragged from its talent onto skill slot 2 moves there.
    [Fact]
    public void ActiveSkillDroppedOnSlotIsInstalled()
    {
        Camp();
        Click("BattleUI/BottomMenu/2");
        Click("TalentUI/talentPanel/talentInfo/equipBtn");
        Assert.True(UITree.Drop("TalentUI/talentPanel/list/0/item0", "TalentUI/talentPanel/talentInfo/GLabel2"));
        EngineLoop.RunFor(1f);
        Assert.Equal(new[] { 10001, 0, 10011 }, Perk.PerkSave.Loads().GetWeapon(1)[..3]);
        Assert.Equal("ui://SkillIcon/10011", UITree.Find("TalentUI/talentPanel/talentInfo/GLabel2").icon);
    }

    static float Atk => GameUtils.Hero.m_PlayeAttrStrategy.GetCurAttr(AttrType.Atk);

    /// <summary>The character screen's skin tab (the art's skin button selects typeCtrl page 2).</summary>
    static void SkinTab()
    {
        Click("BattleUI/PlayerInfo");
        Click("PlayerUI/skinBtn");
    }

    // 烈焰之剑 (20101) bought for 300 diamonds, worn (+10 attack from SkinInfo level 1), then levelled up for 5.
    [Fact]
    public void SkinBoughtIsWornAndLevelledUp()
    {
        Camp();
        GameUtils.SetCurrency(AssetType.DIAMOND, 500);
        int diamond = GameUtils.GetCurrency(AssetType.DIAMOND);
        float atk = Atk;
        SkinTab();
        Click("PlayerUI/SkinPanel/list/0/buyBtn");
        Click("ConfirmBox/yesBtn");
        Assert.True(SkinSave.Loads().GetSkinHave(20101));
        Assert.Equal(diamond - 300, GameUtils.GetCurrency(AssetType.DIAMOND));
        EngineLoop.RunFor(2f);                                  // the tower guide's unlock closes the screen
        SkinTab();
        Assert.Equal("1级", Shown("PlayerUI/SkinPanel/list/0/level"));
        Click("PlayerUI/SkinPanel/list/0");
        Click("PlayerUI/SkinPanel/defaultBtn");
        Assert.Equal(20101, SaveGame.Load<int>(SkinSave.cs));
        Assert.Equal("已装备", Shown("PlayerUI/SkinPanel/list/0/equip"));
        Assert.Equal(atk + 10, Atk);

        Click("PlayerUI/SkinPanel/list/0/buyBtn");
        Click("ConfirmBox/yesBtn");
        Assert.Equal(2, SkinSave.Loads().skinlevel[20101]);
        Assert.Equal(diamond - 305, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.Equal(atk + 20, Atk);
    }

    // a skin of another weapon type (the dagger's 20301) is refused while the sword is held.
    [Fact]
    public void SkinNeedsItsWeaponType()
    {
        Camp();
        SkinTab();
        Click("PlayerUI/SkinPanel/labList/1");
        Click("PlayerUI/SkinPanel/list/0/rmbBuyBtn");
        Assert.Contains("请先装备当前职业武器", UITree.Dump());
        Assert.False(SkinSave.Loads().GetSkinHave(20301));
    }

    // a skin card (item 201011: skin 20101, 1 day) adds days to the rental; once its end date has passed the skin
    // is no longer owned and the weapon's worn skin falls back to its default on the next launch.
    [Fact]
    public void RentalSkinExpiresAtItsEndDate()
    {
        Camp();
        GameUtils.ItemMgr.AddItem(201011, 1);
        GameUtils.ItemMgr.AddItem(201011, 1);
        Assert.Equal(2, Saves.GetSkinTime("20101"));
        Saves.SaveWpnSkin(1, "20101");
        SaveGame.Save("Key_SkinTime_20101", DateTime.Now.AddMinutes(-1));   // its end date has passed (device clock)
        Relaunch();
        Assert.Equal(CSV.Weapon.getline(Singleton<PlayerEquipMgr>.Instance.CurWpn.WpnId).Skin, Singleton<PlayerEquipMgr>.Instance.CurWpn.SkinId);
        Assert.DoesNotContain("20101", Saves.GetOwnedSkins());
        Assert.False(SaveGame.Exists("Key_WpnSkin_1"));
    }

    // with 10 pieces (item 70706202) the unowned 火精灵 (2) is composed: its compose button twice, then confirm.
    [Fact]
    public void SpriteComposedFromPieces()
    {
        Camp();
        GameUtils.ItemMgr.AddItem(70706202, 10);
        Click("BattleUI/BottomMenu/1");
        Click("SpriteUI/SpritePanel/HaveList/0/composeBtn1");
        Click("SpriteUI/SpritePanel/HaveList/0/composeBtn1");
        Click("ConfirmBox/yesBtn");
        Assert.True(Saves.IsHaveSprite(2));
        Assert.Equal(0, GameUtils.ItemMgr.GetItemCount(70706202));
    }

    // an owned sprite with 10 pieces opens selected with its star-up ready; a tap on it goes up a stage for 10 pieces.
    [Fact]
    public void SpriteStageUpSpendsPieces()
    {
        Camp();
        Saves.GetSprite(1, 1);
        GameUtils.ItemMgr.AddItem(70706201, 12);
        Click("BattleUI/BottomMenu/1");
        Assert.Equal(1, new SpriteData { SpriteNum = 1 }.Stage);
        Click("SpriteUI/SpritePanel/HaveList/0/item1Click");
        Assert.Equal(2, new SpriteData { SpriteNum = 1 }.Stage);
        Assert.Equal(2, GameUtils.ItemMgr.GetItemCount(70706201));
    }

    // the fight tab puts an owned sprite in the main slot; a second waits for the chapter that opens slot 2;
    // the main slot's click takes the sprite out again.
    [Fact]
    public void FightSlotsTakeSpritesAsUnlocked()
    {
        Camp();
        Saves.GetSprite(1, 1);
        Saves.GetSprite(2, 1);
        GameUtils.UiMgr.LoadSubPanel(UiType.SpriteUI, 1);
        EngineLoop.RunFor(1f);
        Click("SpriteUI/FightPanel/SpriteList/0");
        Assert.Equal(1, Saves.GetFightSpriteNum(0));
        Click("SpriteUI/FightPanel/SpriteList/1");
        Assert.Equal(0, Saves.GetFightSpriteNum(1));
        Assert.Equal(CSV.SpriteInfo.getline("1010101").name, Shown("SpriteUI/FightPanel/MainSprite/MainSpriteName"));
        Click("SpriteUI/FightPanel/MainSprite");
        Assert.Equal(0, Saves.GetFightSpriteNum(0));
    }

    // the stamina "+" opens the shop's stamina tab (label 7); a potion (20001) bought with 10 diamonds adds 1.
    [Fact]
    public void StaminaPotionBoughtInShop()
    {
        Camp();
        Assert.True(Singleton<Vitality>.Instance.InLevelConsume(30));
        int diamond = GameUtils.GetCurrency(AssetType.DIAMOND);
        Click("BattleUI/AddBtn4");
        Click("ShopUI/itemList/0");
        Click("ShopUI/buyPanel/buyBtn");
        Assert.Equal(diamond - 10, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.Equal(71, VitalityData.Loads().vitality);
        Assert.Equal("71", Shown("BattleUI/Vitality"));
    }
}

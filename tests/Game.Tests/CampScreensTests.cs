// Camp screens (J08-J15): the HUD, the shop, character and bag, the strengthen hub, smithy, compound, wash, gamble.
using FairyGUI;
using UnityEngine;
using Xunit;

public class CampScreensTests : GameTest
{
    /// <summary>Boots and builds the hero and the HUD as RoomManager.InitMap does on entering the camp.</summary>
    static void Camp()
    {
        Boot();
        GameUtils.GetModule<RoomManager>().InitMap();
        EngineLoop.RunFor(1f);
    }

    static void Click(string path)
    {
        Assert.True(UITree.Click(path), "nothing to click at " + path + "\n" + UITree.Dump());
        EngineLoop.RunFor(0.5f);
    }

    static bool Shown(string path)
    {
        GObject obj = UITree.Find(path);
        return obj != null && obj.onStage && obj.visible;
    }

    static string Text(string path) { return UITree.Find(path).text; }

    // J08
    [Fact]
    public void HudCoinPlusTradesEnergyForCoinAndTopMenuOpensShop()
    {
        Camp();
        int coin = GameUtils.GetCurrency(AssetType.COIN), energy = GameUtils.GetCurrency(AssetType.ENEGY);
        Assert.Equal(coin.ToString(), Text("BattleUI/coin"));
        Click("BattleUI/AddBtn1");
        Click("ConfirmBox/yesBtn");
        Assert.Equal(energy - 20, GameUtils.GetCurrency(AssetType.ENEGY));
        Assert.Equal((coin + 100).ToString(), Text("BattleUI/coin"));
        Assert.Equal((energy - 20).ToString(), Text("BattleUI/energy"));

        Click("BattleUI/TopMenu/3");
        Assert.True(Shown("ShopUI"));
    }

    // J08: with under 20 energy the coin "+" opens the energy tab and changes nothing.
    [Fact]
    public void HudCoinPlusWithoutEnergyOpensEnergyShop()
    {
        Camp();
        GameUtils.SetCurrency(AssetType.ENEGY, -GameUtils.GetCurrency(AssetType.ENEGY) + 10);
        int coin = GameUtils.GetCurrency(AssetType.COIN);
        Click("BattleUI/AddBtn1");
        Click("ConfirmBox/yesBtn");
        Assert.Equal(10, GameUtils.GetCurrency(AssetType.ENEGY));
        Assert.Equal(coin, GameUtils.GetCurrency(AssetType.COIN));
        Assert.True(Shown("ShopUI"));
        Assert.Contains("ui://ShopUI/5_", UITree.Find("ShopUI/labelList").asList.GetChildAt(UITree.Find("ShopUI/labelList").asList.selectedIndex).asCom.GetChild("NoSelect").icon);
    }

    // J09: shop tab "items" (label 4), first item bought with diamonds through the buy panel.
    [Fact]
    public void ShopBuysItemWithDiamond()
    {
        Camp();
        int diamond = GameUtils.GetCurrency(AssetType.DIAMOND);
        int owned = GameUtils.ItemMgr.GetItemCount(70001);
        Click("BattleUI/TopMenu/3");
        Click("ShopUI/labelList/3");
        Click("ShopUI/itemList/0");
        Assert.Equal("100", Text("ShopUI/itemList/0/price"));  // 5 x 20
        Click("ShopUI/buyPanel/buyBtn");
        Assert.Equal(diamond - 100, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.Equal(owned + 5, GameUtils.ItemMgr.GetItemCount(70001));
        Assert.Equal((diamond - 100).ToString(), Text("ShopUI/diamond"));
    }

    // J09: a skin box grants every skin it holds (tab "boxes", label 8; 80102 holds 20102 and 20301).
    [Fact]
    public void ShopSkinBoxGrantsAllItsSkins()
    {
        Camp();
        GameUtils.SetCurrency(AssetType.DIAMOND, 1000);
        int diamond = GameUtils.GetCurrency(AssetType.DIAMOND);
        Click("BattleUI/TopMenu/3");
        Click("ShopUI/labelList/2");
        Click("ShopUI/itemBigList/1");
        Click("ShopUI/buyPanel/buyBtn");
        Assert.True(SkinSave.Loads().GetSkinHave(20102));
        Assert.True(SkinSave.Loads().GetSkinHave(20301));
        Assert.Equal(diamond - 500, GameUtils.GetCurrency(AssetType.DIAMOND));
    }

    // J09: short of diamonds: a confirm, then the diamond tab; nothing is spent.
    [Fact]
    public void ShopShortOfDiamondsOffersDiamondTab()
    {
        Camp();
        int diamond = GameUtils.GetCurrency(AssetType.DIAMOND);
        Click("BattleUI/TopMenu/3");
        Click("ShopUI/labelList/2");
        Click("ShopUI/itemBigList/0");
        Click("ShopUI/buyPanel/buyBtn");
        Click("ConfirmBox/yesBtn");
        Assert.Equal(diamond, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.False(SkinSave.Loads().GetSkinHave(20102));
        GList labels = UITree.Find("ShopUI/labelList").asList;
        Assert.Equal("ui://ShopUI/6_d", labels.GetChildAt(labels.selectedIndex).asCom.GetChild("NoSelect").icon);
    }

    // J09: RMB diamonds go through billing, which answers unpaid: nothing is granted or spent.
    [Fact]
    public void ShopRmbItemUnpaidGrantsNothing()
    {
        Camp();
        int diamond = GameUtils.GetCurrency(AssetType.DIAMOND);
        Click("BattleUI/AddBtn2");
        Click("ShopUI/itemList/0");
        Click("ShopUI/buyPanel/buyBtn");
        EngineLoop.RunFor(2f);
        Assert.Equal(diamond, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.False(Shown("RewardPanel"));
    }

    // J09: a unique bundle is sold once, then leaves the list.
    [Fact]
    public void ShopUniqueBundleSellsOnce()
    {
        Camp();
        Click("BattleUI/TopMenu/3");
        Click("ShopUI/subLabelList/2");
        Assert.Equal(1, UITree.Find("ShopUI/itemList").asList.numItems);
        int count = GameUtils.ItemMgr.GetItemCount(10006);
        Click("ShopUI/itemList/0");
        Click("ShopUI/buyPanel/buyBtn");
        Assert.True(Singleton<SaveManager>.Instance.IsUniqueItemSold(10002));
        Assert.Equal(count + 5, GameUtils.ItemMgr.GetItemCount(10006));
        Assert.Equal(0, UITree.Find("ShopUI/itemList").asList.numItems);
    }

    // J11: the bottom menu's strengthen button opens the hub; each target row shows the player against the stage's goal.
    [Fact]
    public void StrengthenHubRatesThePlayer()
    {
        Camp();
        Click("BattleUI/BottomMenu/0");
        Assert.True(Shown("StrengthenUI/StrengthenPanel"));
        Assert.Equal("武器等级已达成", Text("StrengthenUI/StrengthenPanel/list/4/text"));   // weapon level 1 of 1
        Assert.Equal("角色等级未达成", Text("StrengthenUI/StrengthenPanel/list/6/text"));   // player level 1 of 3
        Click("StrengthenUI/StrengthenPanel/list/1/strengthenbtn");                          // sprite count: to the sprites
        Assert.True(Shown("SpriteUI"));
    }

    // J12: the smithy (blacksmith NPC: "WeaponUI/0") forges the sword to level 2 with its materials.
    [Fact]
    public void SmithyForgesWeapon()
    {
        Camp();
        GameUtils.ItemMgr.AddItem(10006, 3);
        GameUtils.ItemMgr.AddItem(10007, 1);
        GameUtils.UiMgr.LoadSubPanel(UiType.WeaponUI, 0);
        EngineLoop.RunFor(0.5f);
        Click("WeaponUI/smithyPanel/buildBtn");
        Click("ConfirmBox/yesBtn");
        Assert.Equal(2, Singleton<PlayerEquipMgr>.Instance.CurWpn.Level);
        Assert.Equal(0, GameUtils.ItemMgr.GetItemCount(10006));
        Assert.Equal(0, GameUtils.ItemMgr.GetItemCount(10007));
        Assert.Contains("LV.2", Text("WeaponUI/smithyPanel/desc"));
    }

    // J13: compound with diamonds always succeeds: 3 of 10006 become one 10007.
    [Fact]
    public void CompoundWithDiamondsCrafts()
    {
        Camp();
        GameUtils.ItemMgr.AddItem(10006, 4);
        int diamond = GameUtils.GetCurrency(AssetType.DIAMOND), made = GameUtils.ItemMgr.GetItemCount(10007);
        GameUtils.UiMgr.LoadSubPanel(UiType.WeaponUI, 2);
        EngineLoop.RunFor(0.5f);
        Click("WeaponUI/compoundPanel/list/0");
        Click("WeaponUI/compoundPanel/btnList/1");
        EngineLoop.RunFor(3f);
        Assert.Equal(diamond - 20, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.Equal(1, GameUtils.ItemMgr.GetItemCount(10006));
        Assert.Equal(made + 1, GameUtils.ItemMgr.GetItemCount(10007));
    }

    // J15: the first gamble slot's roll (blacksmith NPC: "EquipGambleUI/0") puts an armor in the bag.
    [Fact]
    public void GambleRollObtainsArmor()
    {
        Camp();
        GameUtils.UiMgr.LoadSubPanel(UiType.EquipGambleUI, 0);
        EngineLoop.RunFor(0.5f);
        int armors = Singleton<BagMgr>.Instance.GetBagArmorCount();
        Click("EquipGambleUI/gambleList/0");
        Click("EquipPanel/armor/gambleBtn");
        EngineLoop.RunFor(1f);
        Assert.Equal(armors + 1, Singleton<BagMgr>.Instance.GetBagArmorCount());
    }
}

// Camp screens: the HUD, the shop, character and bag, the strengthen hub, smithy, compound, wash, gamble.
using BayatGames.SaveGamePro;
using FairyGUI;
using UnityEngine;
using Xunit;

public class CampScreensTests : GameTest
{
    static bool Shown(string path)
    {
        GObject obj = UITree.Find(path);
        return obj != null && obj.onStage && obj.visible;
    }

    static string Text(string path) { return UITree.Find(path).text; }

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

    // with under 20 energy the coin "+" opens the energy tab and changes nothing.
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

    // shop tab "items" (label 4), first item bought with diamonds through the buy panel.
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

    // a skin box grants every skin it holds (tab "boxes", label 8; 80102 holds 20102 and 20301).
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

    // short of diamonds: a confirm, then the diamond tab; nothing is spent.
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

    // a unique bundle is sold once, then leaves the list.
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

    // the bottom menu's strengthen button opens the hub; each target row shows the player against the stage's goal.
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

    // the smithy (blacksmith NPC: "WeaponUI/0") forges the sword to level 2 with its materials.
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

    // short of the level-2 materials, the smithy's diamond upgrade forges the sword for the level-2 price
    // (50 diamonds) and leaves the materials owned.
    [Fact]
    public void SmithyDiamondUpgradeSpendsOnlyDiamonds()
    {
        Camp();
        GameUtils.ItemMgr.AddItem(10006, 3);
        int diamond = GameUtils.GetCurrency(AssetType.DIAMOND);
        GameUtils.UiMgr.LoadSubPanel(UiType.WeaponUI, 0);
        EngineLoop.RunFor(0.5f);
        Click("WeaponUI/smithyPanel/upLevel");
        Click("ConfirmBox/yesBtn");
        Assert.Equal(2, Singleton<PlayerEquipMgr>.Instance.CurWpn.Level);
        Assert.Equal(3, GameUtils.ItemMgr.GetItemCount(10006));
        Assert.Equal(diamond - 50, GameUtils.GetCurrency(AssetType.DIAMOND));
    }

    // the smithy's compound tab; compound with diamonds always succeeds: 3 of 10006 become one 10007.
    [Fact]
    public void CompoundWithDiamondsCrafts()
    {
        Camp();
        GameUtils.ItemMgr.AddItem(10006, 4);
        int diamond = GameUtils.GetCurrency(AssetType.DIAMOND), made = GameUtils.ItemMgr.GetItemCount(10007);
        GameUtils.UiMgr.LoadSubPanel(UiType.WeaponUI, 0);
        EngineLoop.RunFor(0.5f);
        Click("WeaponUI/compoundTab");
        Click("WeaponUI/compoundPanel/list/0");
        Click("WeaponUI/compoundPanel/btnList/1");
        EngineLoop.RunFor(3f);
        Assert.Equal(diamond - 20, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.Equal(1, GameUtils.ItemMgr.GetItemCount(10006));
        Assert.Equal(made + 1, GameUtils.ItemMgr.GetItemCount(10007));
    }

    // the first gamble slot's roll (blacksmith NPC: "EquipGambleUI/0") puts an armor in the bag.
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

    // the settings button and the name open the settings; the first-charge button its activity; the head the character.
    [Fact]
    public void HudOpensSettingsFirstChargeAndCharacter()
    {
        Camp();
        Click("BattleUI/settingBtn");
        Assert.True(Shown("SettingUI"));
        GameUtils.UiMgr.CloseUI<SettingUI>();
        EngineLoop.RunFor(1f);
        Click("BattleUI/name");
        Assert.Equal(Text("BattleUI/name"), Text("SettingUI/name"));
        GameUtils.UiMgr.CloseUI<SettingUI>();
        EngineLoop.RunFor(1f);
        Click("BattleUI/onepayBtn");
        Assert.True(Shown("ActBaseUI/OnepayUI"));
        Click("ActBaseUI/closeBtn");
        Click("BattleUI/PlayerInfo");
        Assert.Equal(0, UITree.Find("PlayerUI").asCom.GetController("typeCtrl").selectedIndex);
        Assert.Equal("LV.1", Text("PlayerUI/lv"));
    }

    static ArmorData Armor(int type)
    {
        ArmorManager mgr = GameUtils.GetModule<ArmorManager>();
        ArmorData armor = mgr.CalcArmor(type, 1, 1);
        mgr.ObtainArmor(armor);
        return armor;
    }

    // the bag button, an armor's slot, "equip": it leaves the bag for body slot 1 (saved) and adds its HP;
    // the body slot's "unequip" puts it back.
    [Fact]
    public void BagEquipsArmorAndBodySlotUnequipsIt()
    {
        Camp();
        ArmorData helmet = Armor(1);
        float hp = GameUtils.Hero.m_PlayeAttrStrategy.GetCurAttr(AttrType.Hp);
        Click("BattleUI/BottomMenu/3");
        Assert.Equal("1/30", Text("PlayerUI/bagPanel/slotNum"));
        Click("PlayerUI/bagPanel/list/0/btn");
        Click("EquipPanel/armor/equipBtn");
        Assert.Equal(helmet.SoleKey, SaveGame.Load<string>("equip_Slot_1"));
        Assert.Equal("1级", Text("PlayerUI/armor1"));
        Assert.Equal("0/30", Text("PlayerUI/bagPanel/slotNum"));
        Assert.Equal(helmet.TotalAttrs[AttrType.Hp], Singleton<PlayerEquipMgr>.Instance.BodyArmorAttrs[AttrType.Hp]);
        Assert.True(GameUtils.Hero.m_PlayeAttrStrategy.GetCurAttr(AttrType.Hp) > hp);

        Click("PlayerUI/armor1");
        Click("EquipPanel/slot/unequipBtn");
        Assert.False(SaveGame.Exists("equip_Slot_1"));
        Assert.Equal(1, Singleton<BagMgr>.Instance.GetBagArmorCount());
    }

    // with a full bag the body slot's "unequip" is refused.
    [Fact]
    public void UnequipWithFullBagIsRefused()
    {
        Camp();
        Singleton<PlayerEquipMgr>.Instance.EquipArmor(Armor(1), 1);
        for (int i = 0; i < 30; i++) Armor(2);
        Click("BattleUI/BottomMenu/3");
        Click("PlayerUI/armor1");
        Click("EquipPanel/slot/unequipBtn");
        Assert.True(SaveGame.Exists("equip_Slot_1"));
        Assert.Contains("背包已满", UITree.Dump());
    }

    // batch resolve: a locked armor cannot be picked; the picked one is resolved into its dust (item 10005).
    [Fact]
    public void BatchResolveSkipsLockedArmorAndPaysDust()
    {
        Camp();
        ArmorData locked = Armor(1), other = Armor(2);
        locked.SetLoakState(true);
        Click("BattleUI/BottomMenu/3");
        Click("PlayerUI/bagPanel/resolveBtn");
        Click("PlayerUI/bagPanel/list/0/btn");
        Assert.Contains("请先解锁装备", UITree.Dump());
        Click("PlayerUI/bagPanel/list/1/btn");
        Click("PlayerUI/bagPanel/yesBtn");
        Assert.Equal((int)other.CsvData.resolve, GameUtils.ItemMgr.GetItemCount(10005));
        Assert.False(SaveGame.Exists("equip_Armor_" + other.SoleKey));
        Assert.True(SaveGame.Exists("equip_Armor_" + locked.SoleKey));
        Assert.Equal("1/30", Text("PlayerUI/bagPanel/slotNum"));
    }

    // a locked bag slot is bought with diamonds (slot 31: 10); the materials tab shows an item's info.
    [Fact]
    public void BagSlotUnlockCostsDiamondsAndMaterialShowsInfo()
    {
        Camp();
        int diamond = GameUtils.GetCurrency(AssetType.DIAMOND);
        Click("BattleUI/BottomMenu/3");
        Click("PlayerUI/bagPanel/list/30/btn");
        Click("ConfirmBox/confirmBtn");
        Assert.Equal(diamond - 10, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.Equal(31, SaveGame.Load<int>("OwnedBagSlot"));
        Assert.Equal("0/31", Text("PlayerUI/bagPanel/slotNum"));

        GameUtils.ItemMgr.AddItem(10006, 2);
        Click("PlayerUI/bagPanel/labList/1");
        Click("PlayerUI/bagPanel/list/0/btn");
        Assert.Contains(CSV.Items.getline(10006).name, UITree.Dump());
    }

    // the smithy's rebuild tab: an armor, its second attribute, "rebuild" (dust spent), "keep": the new value is saved.
    [Fact]
    public void WashRerollsAttributeAndKeepSavesIt()
    {
        Camp();
        ArmorData armor = Armor(1);
        GameUtils.ItemMgr.AddItem(10005, 50);
        float before = armor.Attrs[1].value;
        GameUtils.UiMgr.LoadSubPanel(UiType.WeaponUI, 0);
        EngineLoop.RunFor(0.5f);
        Click("WeaponUI/rebuildTab");
        Click("WeaponUI/rebuildPanel/armorList/0/btn");
        Click("WeaponUI/rebuildPanel/attrList/1");
        Click("WeaponUI/rebuildPanel/rebuildBtn");
        Assert.Equal(50 - (int)armor.CsvData.rebuild, GameUtils.ItemMgr.GetItemCount(10005));
        Click("RebuildWindow/keepBtn");
        ArmorData saved = Singleton<SaveManager>.Instance.GetEquipData<string, ArmorData>(SaveManager.EquipSaveKey.Armor, armor.SoleKey);
        Assert.NotEqual(before, saved.Attrs[1].value);
        Assert.Equal(armor.Attrs[1].value, saved.Attrs[1].value);
    }

    // short of dust nothing is spent and the confirm leads to the gamble screen.
    [Fact]
    public void WashShortOfDustOffersGamble()
    {
        Camp();
        Armor(1);
        GameUtils.UiMgr.LoadSubPanel(UiType.WeaponUI, 0);
        EngineLoop.RunFor(0.5f);
        Click("WeaponUI/rebuildTab");
        Click("WeaponUI/rebuildPanel/armorList/0/btn");
        Click("WeaponUI/rebuildPanel/rebuildBtn");
        Click("ConfirmBox/yesBtn");
        Assert.False(Shown("RebuildWindow"));
        Assert.True(Shown("EquipGambleUI"));
    }
}

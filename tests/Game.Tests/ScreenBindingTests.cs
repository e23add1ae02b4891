// Screen bindings of the art (UIViews.json): what a controller page hides, tabs; and faults seen in screens.
using FairyGUI;
using UnityEngine;
using Xunit;

public class ScreenBindingTests : GameTest
{
    static string Text(string path) { return UITree.Find(path).text; }

    // a difficulty not yet unlocked hides ChapterUI's enter button: nothing is spent, no chapter is entered.
    [Fact]
    public void LockedDifficultyCannotBeEntered()
    {
        Camp();
        int stamina = VitalityData.Loads().vitality;
        Assert.True(GameHost.Touch("ChapterDoor_1(Clone)"));
        EngineLoop.RunFor(1f);
        Click("ChapterUI/btn2");
        Assert.False(UITree.Click("ChapterUI/enterBtn"));
        Assert.Equal(stamina, VitalityData.Loads().vitality);
        Assert.False(GameUtils.InBattle);
    }

    // the smithy's compound tab; with energy the craft succeeds at the material's rate (60%), spending the
    // energy and three of the materials either way.
    [Fact]
    public void CompoundWithEnergyRollsItsRate()
    {
        Camp();
        GameUtils.ItemMgr.AddItem(10006, 4);
        int energy = GameUtils.GetCurrency(AssetType.ENEGY), made = GameUtils.ItemMgr.GetItemCount(10007);
        GameUtils.UiMgr.LoadSubPanel(UiType.WeaponUI, 0);
        EngineLoop.RunFor(0.5f);
        Click("WeaponUI/compoundTab");
        Click("WeaponUI/compoundPanel/list/0");
        Assert.Equal("60 %", Text("WeaponUI/compoundPanel/rate"));
        Click("WeaponUI/compoundPanel/btnList/0");
        bool failed = UITree.Find("TipsUI/title")?.text == "合成失败!";
        EngineLoop.RunFor(3f);
        Assert.Equal(energy - 10, GameUtils.GetCurrency(AssetType.ENEGY));
        Assert.Equal(1, GameUtils.ItemMgr.GetItemCount(10006));
        Assert.Equal(made + (failed ? 0 : 1), GameUtils.ItemMgr.GetItemCount(10007));
    }

    // once a unique bundle is sold from the "all" list, an item of the shorter list opens its buy panel.
    [Fact]
    public void ShopItemAfterUniqueSaleOpensBuyPanel()
    {
        Camp();
        Click("BattleUI/TopMenu/3");
        Click("ShopUI/itemList/1");                      // 10002, unique, after 10001
        Click("ShopUI/buyPanel/buyBtn");
        Assert.Equal(1, UITree.Find("ShopUI/itemList").asList.numItems);
        Click("ShopUI/itemList/0");
        Assert.Equal(1, UITree.Find("ShopUI").asCom.GetController("panelCtrl").selectedIndex);
        Assert.Equal("重铸粉尘。", Text("ShopUI/buyPanel/desc"));      // 10001: dust
        Click("ShopUI/labelList/3");                                    // and the tabs still switch
        Assert.Equal("100", Text("ShopUI/itemList/0/price"));
    }

    // in the camp the minimap is hidden (the map-switch hides it), so it opens no map.
    [Fact]
    public void MinimapIsHiddenInTheCamp()
    {
        Camp();
        Assert.False(UITree.Click("BattleUI/miniMap"));
        Assert.Null(GameUtils.UiMgr.GetUI<MapUI>());
    }
}

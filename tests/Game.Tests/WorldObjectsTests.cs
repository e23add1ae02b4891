// World objects and small screens: the scene objects as the camp and the chapter rooms hold them,
// reached by walking into them (GameHost.Touch), their NPC buttons and their screens' clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using FairyGUI;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

public class WorldObjectsTests : GameTest
{
    static SaveManager Save => Singleton<SaveManager>.Instance;
    static ItemManager Items => GameUtils.ItemMgr;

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

    /// <summary>The camp (with the time server: the first day's wish coin given) and the login pop-up closed.</summary>
    static void Camp(bool timeServer = true)
    {
        BootToCamp();
        if (timeServer)
            Pump(5, () => Items.GetItemCount(10004) > 0);
        UITree.Click("ActBaseUI/closeBtn");
        EngineLoop.RunFor(0.5f);
    }

    static RoomManager Rooms => GameUtils.GetModule<RoomManager>();

    /// <summary>Kills the room's monsters (those of a shown wave too) with a hit that takes all their health (they die 2 s later).</summary>
    internal static void KillAll()
    {
        foreach (Monster m in UnityEngine.Object.FindObjectsOfType<Monster>().Where(m => !m.m_AttrStrategy.IsDie()))
        {
            var skill = ScriptableObject.CreateInstance<AttackSkill>();
            var args = new AttackArgs { damage = 1000000 };
            skill.attacks = new[] { args };
            int damage = 1000000;
            bool crit = false, block = false;
            BattleAttack.GetDamages(ref damage, ref crit, m.battleObj, null, skill, args, ref block, 0f);
        }
        EngineLoop.RunFor(3f);
    }

    /// <summary>Through the door to the neighbour room, once the room is cleared.</summary>
    internal static void Walk(MapDir door)
    {
        KillAll();
        EngineLoop.RunUntil(() => GameObject.Find("Door" + door + "/EnterPos") != null, 300);
        Assert.True(GameHost.Touch("Door" + door + "/EnterPos"));
        EngineLoop.RunFor(5f);
    }

    /// <summary>Walks chapter 1's rooms door by door to the nearest room of the type (each run holds a merchant room and
    /// a bonus room: Chapter mercGap/amuseGap).</summary>
    internal static void WalkTo(NodeEnum type, string mapId = null)
    {
        BattleTests.EnterChapter();
        var from = new Dictionary<NodeData, (NodeData, MapDir)> { [Rooms.CurRoom] = (null, MapDir.Null) };
        var queue = new Queue<NodeData>(from.Keys);
        NodeData n = null;
        while (queue.Count > 0 && ((n = queue.Dequeue()).NodeType != type || n == Rooms.CurRoom && mapId != null && n.MapId != mapId))
        {
            foreach (MapDir d in n.NodeType == NodeEnum.Boss ? new List<MapDir>() : n.Doors)
            {
                NodeData next = Rooms.GetRoomByDoor(n, d);
                if (next != null && !from.ContainsKey(next))
                {
                    from[next] = (n, d);
                    queue.Enqueue(next);
                }
            }
        }
        Assert.Equal(type, n.NodeType);
        n.MapId = mapId ?? n.MapId;                                 // the map the room's library gave it
        var path = new List<MapDir>();
        for (NodeData m = n; from[m].Item1 != null; m = from[m].Item1)
            path.Insert(0, from[m].Item2);
        foreach (MapDir d in path)
            Walk(d);
        Assert.Same(n, Rooms.CurRoom);
    }

    /// <summary>The player walks up to an NPC and clicks one of the buttons its chat panel (world-space UI) shows.</summary>
    internal static void ClickNpc(string npc, int button = 0)
    {
        Assert.True(GameHost.Touch(npc));
        Assert.True(UITree.Click($"Chat_{GameObject.Find(npc).name}/{button}"));
        EngineLoop.RunFor(1f);
    }

    /// <summary>The player's attack (or what the player releases) reaching a chest's trigger.</summary>
    static void Hit(Component chest, string tag = "Player")
    {
        var go = new GameObject("AttackBox");
        go.tag = tag;
        go.layer = LayersMgr.AttackLayer;
        chest.gameObject.SendMessage("OnTriggerEnter2D", go.AddComponent<BoxCollider2D>());
    }

    // at the well the wish button spends a wish coin; the well counts it and drops the WishingWellAward chest
    [Fact]
    public void WishSpendsACoinAndDropsTheAwardChest()
    {
        using var servers = Servers.GameServers.Start();
        Camp();
        Assert.DoesNotContain("wishBtn", UITree.Dump());
        Assert.True(GameHost.Touch("WishingWell(Clone)"));
        Assert.Contains("wishBtn (GButton) \"许愿X1\"", UITree.Dump());
        var exceptions = new List<string>();
        Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) exceptions.Add(text); };

        Assert.True(UITree.Click("BattleUI/wishBtn"));
        EngineLoop.RunFor(3f);
        Assert.Equal(0, Items.GetItemCount(10004));
        Assert.Equal(1, Save.GetData<int>(SaveManager.GenericSave.WishNum));
        Assert.Equal(1, Save.GetData<int>(SaveManager.GenericSave.WishTotalNum));
        Assert.Contains("wishBtn (GButton) \"许愿X0\" [grayed]", UITree.Dump());
        Chest chest = GameObject.Find("wishchest1(Clone)").GetComponent<Chest>();

        Hit(chest);
        EngineLoop.RunFor(0.5f);
        UITree.Click("RewardPanel/closeBtn");                       // the preview of a coin heap, if one dropped
        EngineLoop.RunFor(3f);
        Assert.True(chest.isOpen);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<ItemBase>());
        Assert.Empty(exceptions);                                   // the flying coin is art, not a drop without data
    }

    // a new server day gives a wish coin and empties the well only when it was full; the same day gives nothing
    [Theory]
    [InlineData(-1, 5, 0, 2)]
    [InlineData(-1, 3, 3, 2)]
    [InlineData(0, 5, 5, 1)]
    public void NewServerDayGivesACoinAndEmptiesAFullWell(int days, int wished, int wishedAfter, int coins)
    {
        using var servers = Servers.GameServers.Start();
        Camp();
        Save.SaveData(SaveManager.GenericSave.WishNum, wished);
        Save.SaveData(SaveManager.GenericSave.WishTime, DateTime.Now.AddDays(days));
        Relaunch();
        UITree.Click("InitialScreen/EnterBtn");
        EngineLoop.RunFor(5f);
        Pump(3, () => Items.GetItemCount(10004) > 1);
        Assert.Equal(coins, Items.GetItemCount(10004));
        Assert.Equal(wishedAfter, Save.GetData<int>(SaveManager.GenericSave.WishNum));
    }

    // With the time server's clock a day ahead of the device's, the first launch gives the day's wish coin and a
    // second launch the same server day gives none
    [Fact]
    public void ServerDayAheadOfTheDeviceGivesOneCoin()
    {
        using var servers = Servers.GameServers.Start();
        servers.Time.Clock = () => DateTimeOffset.UtcNow.AddDays(1);
        Camp();
        Assert.Equal(1, Items.GetItemCount(10004));
        Relaunch();
        UITree.Click("InitialScreen/EnterBtn");
        EngineLoop.RunFor(5f);
        Pump(3, () => Items.GetItemCount(10004) > 1);
        Assert.Equal(1, Items.GetItemCount(10004));
    }

    // the camp merchant's button opens MerchantUI; a slot's info button shows ItemInfoPanel, its buy button pays its
    // price and gives its goods (through RewardPanel) once; a refresh rolls new goods for RefreshCost diamonds
    [Fact]
    public void CampMerchantSellsItsGoodsAndRefreshes()
    {
        Camp(false);
        GameUtils.SetCurrency(AssetType.COIN, 5000);
        GameUtils.SetCurrency(AssetType.DIAMOND, 5000);
        ClickNpc("Merchant");
        // a slot of bag goods (weapon-exp books go to the weapons)
        int slot = Array.FindIndex(GameUtils.GetModule<MerchantManager>().Goods, g => g.ItemData.type != (int)ItemType.Exp);
        MerchantItemData goods = GameUtils.GetModule<MerchantManager>().Goods[slot];
        int have = Items.GetItemCount(goods.ItemId), money = GameUtils.GetCurrency(goods.Currency);
        int diamonds = GameUtils.GetCurrency(AssetType.DIAMOND) - (goods.Currency == AssetType.DIAMOND ? goods.Price : 0);

        Assert.True(UITree.Click($"MerchantUI/list/{slot}/content/infoBtn"));
        EngineLoop.RunFor(0.5f);
        Assert.Contains(goods.ItemData.describe, UITree.Dump());        // ItemInfoPanel
        Assert.True(UITree.Click("ItemInfoPanel/closeBtn"));
        Assert.True(UITree.Click($"MerchantUI/list/{slot}/content/buyBtn"));
        EngineLoop.RunFor(0.5f);
        Assert.False(UITree.Click($"MerchantUI/list/{slot}/content/buyBtn"));  // sold out
        Assert.Contains("RewardPanel", UITree.Dump());
        Assert.Equal(have + goods.Num, Items.GetItemCount(goods.ItemId));
        Assert.Equal(money - goods.Price, GameUtils.GetCurrency(goods.Currency));
        Assert.True(Save.GetMerchantData<MerchantItemData>(SaveManager.MerchantSaveKey.GoodsItem, slot).Sold);
        Assert.Contains("{stockOut=1}", UITree.Dump());

        Assert.True(UITree.Click("RewardPanel/closeBtn"));
        Assert.True(UITree.Click("MerchantUI/refreshBtn"));
        Assert.Equal(diamonds - 20, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.False(Save.GetMerchantData<MerchantItemData>(SaveManager.MerchantSaveKey.GoodsItem, slot).Sold);
        Assert.DoesNotContain("{stockOut=1}", UITree.Dump());
    }

    // a bargain lowers one slot's discount and price for BargainCost diamonds; without the diamonds a ConfirmBox
    // offers the shop and nothing is spent
    [Theory]
    [InlineData(150, true)]
    [InlineData(5, false)]
    public void MerchantBargainCostsDiamonds(int diamonds, bool bargains)
    {
        Camp(false);
        GameUtils.SetCurrency(AssetType.DIAMOND, diamonds - GameUtils.GetCurrency(AssetType.DIAMOND));
        ClickNpc("Merchant");
        MerchantItemData[] goods = GameUtils.GetModule<MerchantManager>().Goods;
        int paid = goods.Sum(g => g.Price);
        Assert.True(UITree.Click("MerchantUI/enBarBtn"));
        Assert.Equal(bargains ? diamonds - 10 : diamonds, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.Equal(bargains ? 1 : 0, goods.Count(g => g.Discount < 10));
        Assert.Equal(bargains, goods.Sum(g => g.Price) < paid);
        if (!bargains)
        {
            Assert.True(UITree.Click("ConfirmBox/yesBtn"));
            EngineLoop.RunFor(0.5f);
            Assert.Contains("ShopUI", UITree.Dump());
            Assert.DoesNotContain("MerchantUI", UITree.Dump());
        }
    }

    // in the merchant room a goods slot, walked up to, is bought with the battle screen's buy button
    [Fact]
    public void FieldMerchantSellsAGoodsSlot()
    {
        WalkTo(NodeEnum.Merchant);
        GameUtils.SetCurrency(AssetType.COIN, 5000);
        EngineLoop.RunFor(2f);
        Assert.True(GameHost.Touch("FieldMerchants(Clone)/1|1"));
        var slot = GameObject.Find("FieldMerchants(Clone)/1|1").GetComponent<FieldCommodity>();
        int coins = GameUtils.GetCurrency(AssetType.COIN);
        Assert.True(UITree.Click("BattleUI/buy"));
        Assert.Equal(coins - (int)slot.m_commodity.expendNum, GameUtils.GetCurrency(AssetType.COIN));
        Assert.True(slot.isBuyWin);
        Assert.False(UITree.Find("BattleUI/buy").visible);
        NodeData room = Rooms.CurRoom;
        var saved = Save.GetRoomData<FieldMerchants.FieldMerchantsSave>(SaveManager.MapSaveKey.FieldMerchants, room.X, room.Y);
        Assert.True(saved.items[0].isBuyWin);
    }

    // while its activity runs, the camp's money tree takes a daily water (growth and diamonds back after the
    // effect) and, after a ConfirmBox, fertilizer bought with diamonds; grown (a later launch), it is picked once
    [Fact]
    public void MoneyTreeGrowsFromWaterAndFertilizer()
    {
        using var servers = Servers.GameServers.Start();
        Camp();
        int diamonds = GameUtils.GetCurrency(AssetType.DIAMOND);
        ClickNpc("NewYearTree", 1);
        EngineLoop.RunFor(3.5f);
        Assert.Equal(2, Save.GetData<int>(SaveManager.GenericSave.TreeWater));
        Assert.Equal(10, Save.GetData<int>(SaveManager.GenericSave.TreeGrowth));
        Assert.Equal(diamonds + 5, GameUtils.GetCurrency(AssetType.DIAMOND));

        ClickNpc("NewYearTree", 0);
        Assert.True(UITree.Click("ConfirmBox/yesBtn"));
        EngineLoop.RunFor(2.5f);
        Assert.Equal(40, Save.GetData<int>(SaveManager.GenericSave.TreeGrowth));
        Assert.Equal(diamonds + 5 - 20 + 10, GameUtils.GetCurrency(AssetType.DIAMOND));

        Save.SaveData(SaveManager.GenericSave.TreeGrowth, 100);
        Relaunch();
        UITree.Click("InitialScreen/EnterBtn");
        EngineLoop.RunFor(5f);
        int coins = GameUtils.GetCurrency(AssetType.COIN);
        Assert.True(GameHost.Touch("NewYearTree"));
        Assert.True(UITree.Click("ui/maxBtn"));
        Assert.False(UITree.Click("ui/maxBtn"));
        EngineLoop.RunFor(1f);
        Assert.Equal(coins + 2000, GameUtils.GetCurrency(AssetType.COIN));
    }

    // Watered again while the first water's effect still plays (walked away and back to the buttons), the tree
    // takes both waters' growth and diamonds
    [Fact]
    public void MoneyTreeCountsAWaterGivenDuringTheEffect()
    {
        using var servers = Servers.GameServers.Start();
        Camp();
        int diamonds = GameUtils.GetCurrency(AssetType.DIAMOND);
        Vector3 tree = GameObject.Find("NewYearTree").transform.position;
        HeroFightTests.WalkTo(tree);
        Assert.True(UITree.Click("Chat_NewYearTree/1"));
        HeroFightTests.WalkTo(tree + Vector3.down * 2f);
        HeroFightTests.WalkTo(tree);
        Assert.Equal(0, Save.GetData<int>(SaveManager.GenericSave.TreeGrowth));     // the first effect still plays
        Assert.True(UITree.Click("Chat_NewYearTree/1"));
        EngineLoop.RunFor(3.5f);
        Assert.Equal(1, Save.GetData<int>(SaveManager.GenericSave.TreeWater));
        Assert.Equal(20, Save.GetData<int>(SaveManager.GenericSave.TreeGrowth));
        Assert.Equal(diamonds + 10, GameUtils.GetCurrency(AssetType.DIAMOND));
    }

    // without the price a field goods slot is not sold: coin goods show a tip, diamond goods a ConfirmBox that
    // leads to the shop
    [Theory]
    [InlineData("1|1", AssetType.COIN, "没有足够的小钱钱")]
    [InlineData("1|2", AssetType.DIAMOND, "钻石不足，是否前往商城购买")]
    public void FieldGoodsWithoutThePriceAreNotSold(string slotName, AssetType currency, string shown)
    {
        WalkTo(NodeEnum.Merchant);
        GameUtils.SetCurrency(currency, -GameUtils.GetCurrency(currency));
        EngineLoop.RunFor(2f);
        Assert.True(GameHost.Touch("FieldMerchants(Clone)/" + slotName));
        Assert.True(UITree.Click("BattleUI/buy"));
        EngineLoop.RunFor(0.5f);
        Assert.Contains(shown, UITree.Dump());
        Assert.False(GameObject.Find("FieldMerchants(Clone)/" + slotName).GetComponent<FieldCommodity>().isBuyWin);
        if (currency == AssetType.DIAMOND)
        {
            Assert.True(UITree.Click("ConfirmBox/yesBtn"));
            EngineLoop.RunFor(0.5f);
            Assert.Contains("ShopUI", UITree.Dump());
        }
    }

    // the minimap, shown once the room is cleared, opens MapUI, the run's map with the current room marked
    [Fact]
    public void MinimapOpensTheRunsMap()
    {
        BattleTests.EnterChapter();
        KillAll();
        Assert.True(UITree.Click("BattleUI/miniMap"));
        EngineLoop.RunFor(0.5f);
        Assert.Contains("name (GObject) \"第1章\"", UITree.Dump());
        Assert.Contains("icon=ui://MapUI/Cur", UITree.Dump());
    }

    // the boss's tag opens BossUI with its name and health bar; the boss's death closes it
    [Fact]
    public void BossRoomShowsBossUIUntilTheBossDies()
    {
        WalkTo(NodeEnum.Boss);
        EngineLoop.RunFor(1f);
        Assert.Contains("Boss (GLabel) \"恶魔领主\"", UITree.Dump());
        KillAll();
        Assert.DoesNotContain("BossUI", UITree.Dump());
    }
}

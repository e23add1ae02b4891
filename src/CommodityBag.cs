/*
 * Builds a shop commodity from one row of the Commoditys table. Init picks the price for the
 * chosen currency and turns each numbered group of item columns into a CommodityItemBag. Where the
 * table leaves ids open, it rolls them through CommodityRandoms. IsAcquire checks bag space and
 * funds, GetCommodityItem hands the items to ItemManager, and the icon methods read only the first
 * slot. CreateCommodity is the usual entry, since it runs Init on a new instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FairyGUI;
using UnityEngine;

/// <summary>
/// One reward slot: idBag holds every id listed or rolled for the slot, and Id is its first entry.
/// Num is the count granted when the slot has a single id.
/// </summary>
public class CommodityItemBag
{
    public int Id;
    public int type;
    public int Num;
    public List<int> idBag = new List<int>();
    public string randIcon;
    public string iconName;
}

public class CommodityBag
{
    public int type;
    public int id;
    public int expendTyep;
    public float expendNum;
    /// <summary>
    /// Number of armor ids across all slots, used for the bag space check in IsAcquire.
    /// </summary>
    public int bagNum;
    public List<CommodityItemBag> commodityItems = new List<CommodityItemBag>();

    public static CommodityBag CreateCommodity(int CommodityID, AssetType assetType)
    {
        var bag = new CommodityBag();
        bag.Init(CommodityID, assetType);
        return bag;
    }

    /// <summary>
    /// 获取商品 表格数据
    /// </summary>
    /// <returns></returns>
    public CSV.Commoditys.line Getdata()
    {
        return CSV.Commoditys.getline(id);
    }

    public void Init(int _id, AssetType _expendTyep)
    {
        id = _id;
        expendTyep = (int)_expendTyep;
        var data = CSV.Commoditys.getline(this.id);
        // A negative id from the lookup marks a missing row; the type and price fields then keep
        // their defaults.
        if ((int)data.id < 0)
        {
            debug.log(true, debug.Level.Fatal, "Commoditys Id 填写错误!!!!!", this.id);
            return;
        }
        this.type = (int)data.type;
        // Ad-priced goods fall back to a gem price when the ad config says ads are off, so the
        // branch below reads the diamond column.
        if (expendTyep == (int)AssetType.ICON_ASD && !CustomVars.Instance.ISAD_CONFIG.IsAd)
        {
            expendTyep = (int)AssetType.ICON_GEM;
        }
        if (expendTyep == (int)AssetType.ICON_GOLD)
        {
            expendNum = (int)data.gold;
        }
        else if (expendTyep == (int)AssetType.ICON_MEETSTONE)
        {
            expendNum = (int)data.soul;
        }
        else if (expendTyep == (int)AssetType.ICON_GEM)
        {
            expendNum = (int)data.diamond;
        }
        else if (expendTyep == (int)AssetType.ICON_RMB)
        {
            expendNum = data.RMB;
        }
        else if (expendTyep == (int)AssetType.ICON_ASD)
        {
            // Ad purchases have no numeric price, and -1 marks that.
            expendNum = -1;
        }

        var num = (int)data.Num;
        this.bagNum = 0;
        // Column names carry the slot number, so with Num 2 the loop reads itemID1 to itemname1,
        // then itemID2 to itemname2.
        for (int i = 1; i <= num; i++)
        {
            CommodityItemBag itemBag = new CommodityItemBag();
            var CommodityIDStr = StringTool.toString(id);
            var idBagList = CSV.Commoditys.Instance().getArrayIntById(CommodityIDStr, $"itemID{i}").toList();
            var itemType = CSV.Commoditys.Instance().getintById(CommodityIDStr, $"itemType{i}");
            var itemNum = CSV.Commoditys.Instance().getintById(CommodityIDStr, $"itemNum{i}");
            var itemParams = CSV.Commoditys.Instance().getintById(CommodityIDStr, $"itemParams{i}");
            var itemIcon = CSV.Commoditys.Instance().getstringById(CommodityIDStr, $"itemIcon{i}");
            var itemname = CSV.Commoditys.Instance().getstringById(CommodityIDStr, $"itemname{i}");
            // A missing or negative first id makes the slot random: itemParams names a
            // CommodityRandom row whose roll supplies the ids.
            if (idBagList.Count <= 0 || idBagList[0] < 0)
            {
                if (itemParams > 0)
                {
                    idBagList = CommodityRandoms.Calculate(itemParams);
                }
            }
            itemBag.Id = idBagList[0];
            itemBag.idBag = idBagList;
            // With no type in the table, the type is looked up from the first id. SeekItemType
            // returns the Items row type, else Armor for an equipment id, else -1.
            if (itemType < 0)
            {
                itemType = CommodityRandoms.SeekItemTypes(CommodityRandoms.MakeData((int)CommodityRandoms.RandomType.SeekItemType, StringTool.toString(itemBag.Id)));
            }
            if (itemType < 0)
            {
                debug.log(debug.Level.Error, "类型-1  ", id, itemBag.Id);
            }
            itemBag.type = itemType;
            itemBag.Num = itemNum;
            itemBag.randIcon = itemIcon;
            itemBag.iconName = itemname;
            // Only armor slots count toward bagNum, one per id; for example, a slot that rolls
            // three armor ids adds 3.
            if (itemType == (int)ItemType.Armor)
            {
                this.bagNum += idBagList.Count;
            }
            this.commodityItems.Add(itemBag);
        }
    }

    /// <summary>
    /// 判断是否能解锁
    /// </summary>
    /// <returns></returns>
    public CommodityIsAcquire IsAcquire()
    {
        ItemManager itemMgr = GameUtils.ItemMgr;
        if (!Singleton<BagMgr>.Instance.IsBagFull(this.bagNum))
        {
            return CommodityIsAcquire.BagFull;
        }
        // Real-money and ad purchases skip the currency check.
        if (this.expendTyep == (int)AssetType.ICON_RMB || this.expendTyep == (int)AssetType.ICON_ASD)
        {
            return CommodityIsAcquire.May;
        }
        else if (!itemMgr.IsCostItem(this.expendTyep, MathTool.toInt(this.expendNum)))
        {
            return CommodityIsAcquire.CostItem;
        }
        return CommodityIsAcquire.May;
    }

    /// <summary>
    /// 执行购买操作
    /// </summary>
    public void GetCommodityItem()
    {
        var itemMgr = GameUtils.ItemMgr;
        for (int i = 0; i < this.commodityItems.Count; i++)
        {
            var itemDat = this.commodityItems[i];
            // A multi-id slot grants one of each id and ignores Num. For example, idBag [5,7] with
            // Num 3 adds one item 5 and one item 7, while a single-id slot adds Num copies of Id.
            if (itemDat.idBag.Count > 1)
            {
                for (int l = 0; l < itemDat.idBag.Count; l++)
                {
                    itemMgr.AddItem(itemDat.idBag[l], 1);
                }
            }
            else
            {
                itemMgr.AddItem(itemDat.Id, itemDat.Num);
            }
        }
    }

    public string GetIconUrl()
    {
        string url = string.Empty;
        if (commodityItems.Count <= 0)
        {
            return url;
        }
        var itemDat = commodityItems[0];

        // Armor icons come from the computed armor's Icon in the EquipIcon atlas; other items use
        // the atlas and icon of their Items row.
        if (commodityItems[0].type == (int)ItemType.Armor)
        {
            var armor = GameUtils.GetModule<ArmorManager>().CalcArmor(itemDat.Id);
            var data = CSV.EquipInfo.getline(itemDat.Id);
            url = IconManager.GetUrlByFairyAtals("EquipIcon", armor.Icon);
        }
        else
        {
            var data = CSV.Items.getline(itemDat.Id);
            url = IconManager.GetUrlByFairyAtals(data.atlas, data.icon);
        }

        return url;
    }


    public string GetIconQuanUrl()
    {
        string url = string.Empty;
        if (commodityItems.Count <= 0)
        {
            return url;
        }
        var itemDat = commodityItems[0];

        // The frame uses armor quality for equipment and the item's level column otherwise.
        if (commodityItems[0].type == (int)ItemType.Armor)
        {
            var armor = GameUtils.GetModule<ArmorManager>().CalcArmor(itemDat.Id);
            var data = CSV.EquipInfo.getline(itemDat.Id);
            url = IconManager.GetQualityFrame(armor.Quality);
        }
        else
        {
            var data = CSV.Items.getline(itemDat.Id);
            url = IconManager.GetQualityFrame((int)data.level);
        }

        return url;
    }


    /// <summary>
    /// Debug text; it indexes commodityItems[0], so it needs at least one slot.
    /// </summary>
    public string toString()
    {
        return $"名字{Getdata().name}" + $"   id:{id} type:{type} 货币类型{expendTyep} 价格{expendNum} 第一格物品 id {commodityItems[0].Id}, type {commodityItems[0].type},num {commodityItems[0].Num}";
    }
}

/*
 * ShopItemData builds one shop entry from a Shop CSV row. Bundle rows, meaning rows with at least
 * one bundle item, take name, icon, description, quality, currency and price from the bundle
 * columns and always sell one fixed unit. Single-item rows take display data from the CSV.Items
 * row for itemID and take price and currency from the shop row. Buy has an effect only for unique
 * entries: it saves their id through SaveManager and broadcasts "RefreshShopItems".
 */
using UnityEngine;

/// <summary>
/// 商店物品数据
/// </summary>
public class ShopItemData
{

    public int Id;
    public CSV.Shop.line CsvData;

    public ShopLabel Label;
    public int SubLabel;
    public int ItemId;
    public int Num;

    public string Name;
    public string Atlas;
    public string Icon;
    public string Desc;
    public int Quality;

    public AssetType Currency;
    public float Price;

    public bool IsUnique;
    public bool IsFixNum;

    public bool IsBundle;
    public BundleData Bundle;

    public ShopItemData(CSV.Shop.line _csvData)
    {
        Id = (int)_csvData.id;
        CsvData = _csvData;

        Label = ObscuredTool.toEnum<ShopLabel>(_csvData.label);
        SubLabel = (int)_csvData.subLabel;
        // An entry is unique only when the unique column equals 1.
        IsUnique = (int)_csvData.unique == 1;
        // Whether the entry is a bundle depends only on the count of bundleItems.
        IsBundle = _csvData.bundleItems.Count > 0;

        if (IsBundle)
        {
            Bundle = new BundleData(_csvData);

            Name = _csvData.bundleName;
            Atlas = _csvData.bundleAtlas;
            Icon = _csvData.bundleIcon;
            Desc = _csvData.bundleDesc;
            Quality = (int)_csvData.bundleQuality;

            Currency = ObscuredTool.toEnum<AssetType>(_csvData.bundleCurrency);
            Price = (float)_csvData.bundlePrice;

            Num = 1;
            IsFixNum = true;
        }
        else
        {
            Bundle = null;

            ItemId = (int)_csvData.itemID;
            var itemData = CSV.Items.getline(ItemId);

            Name = itemData.name;
            Atlas = itemData.atlas;
            // The string "-1" in specialIcon means the item's normal icon is used.
            if (itemData.specialIcon != "-1")
            {
                Icon = itemData.specialIcon;
            }
            else
            {
                Icon = itemData.icon;
            }

            Desc = itemData.describe;
            Quality = (int)itemData.level;

            Currency = ObscuredTool.toEnum<AssetType>(_csvData.currency);
            Price = (float)_csvData.price;

            // An empty num column means the quantity is not fixed and defaults to 1. A filled
            // column fixes the quantity to that value.
            if (GameUtils.CsvFieldNotEmpty(_csvData.num))
            {
                Num = (int)_csvData.num;
                IsFixNum = true;
            }
            else
            {
                Num = 1;
                IsFixNum = false;
            }
        }
    }

    public void Buy()
    {
        // Non-unique entries do nothing here. Unique ones are recorded by id before the refresh
        // event is sent.
        if (IsUnique)
        {
            if (IsUnique)
            {
                Singleton<SaveManager>.Instance.SaveShopUniqueItem(Id);
            }

            vp_GlobalEvent.Send("RefreshShopItems");

        }
    }

    /// <summary>
    /// BundleData keeps the row's bundle item array and count array as the row provides them.
    /// </summary>
    public class BundleData
    {
        public CSV.ArrayInt Items;
        public CSV.ArrayInt Nums;

        public BundleData(CSV.Shop.line _csvData)
        {
            Items = _csvData.bundleItems;
            Nums = _csvData.bundleItemNums;
        }
    }
}

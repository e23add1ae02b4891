/*
 * Rolls one merchant shop slot with the same two-stage weighted pick as mail rewards, then prices
 * it and lets the player bargain the price down. Price is always recomputed from SinglePrice,
 * Discount and Num. Every change is saved under the item's Slot, so each slot keeps its own stored
 * state.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using CSV;
using UnityEngine;

/// <summary>
/// 商人物品数据
/// </summary>
public class MerchantItemData
{
    public int Slot;
    public int Type;
    public int Quality;
    public int ItemId;
    public int Num;//每次数量
    public CSV.Items.line ItemData;//物品数据
    public int Discount;//折扣
    public int SinglePrice;//单个价格
    public int Price;//总价
    public AssetType Currency;
    public bool Sold;

    public MerchantItemData(int _slot, int _type, List<Merchant.line> _list)
    {
        Slot = _slot;
        Type = _type;
        int index;
        Merchant.line data = _list[0];
        //物品品质随机
        if (_list.Count > 1)
        {
            var lq = new List<int>();
            for (var i = 0; i < _list.Count; i++)
            {
                lq.Add(CustomVars.Instance.MERCHANT_CONFIG.QuaWeight[i]);
            }
            index = GameUtils.CalcGroupWeight(lq);
            data = _list[index];
        }
        var li = new List<int>();
        for (var i = 0; i < data.Weight.Count; i++)
        {
            li.Add(data.Weight[i]);
        }
        index = GameUtils.CalcGroupWeight(li);
        Quality = data.Quality;
        ItemId = data.Goods[index];
        Num = data.Num[index];
        ItemData = Items.getline(ItemId);
        // Discount is counted in tenths: 10 means full price, so the starting Price equals
        // SinglePrice * Num.
        Discount = 10;
        SinglePrice = data.Price;
        // Example: SinglePrice 50, Discount 7 and Num 3 give 50*7/10f*3 = 105. Any fractional part
        // of the float result is truncated by the int cast.
        Price = (int)(SinglePrice * Discount / 10f * Num);
        Currency = ObscuredTool.toEnum<AssetType>(data.Currency);
        Sold = false;
        Singleton<SaveManager>.Instance.SaveMerchantData(SaveManager.MerchantSaveKey.GoodsItem, this, Slot);
    }

    public void Buy()
    {
        Sold = true;
        Singleton<SaveManager>.Instance.SaveMerchantData(SaveManager.MerchantSaveKey.GoodsItem, this, Slot);
    }

    /// <summary>
    /// 砍价（概率计算）
    /// </summary>
    public void DoBargain()
    {
        // A weighted roll over the configured discount bands picks a band, then a uniform integer
        // is drawn inside it. The +1 makes max reachable, because Random.Range on ints excludes
        // its upper bound.
        var li = new List<int>();
        var discounts = CustomVars.Instance.MERCHANT_CONFIG.Discounts;
        for (var i = 0; i < discounts.Length; i++)
        {
            li.Add(discounts[i].weight);
        }
        var index = GameUtils.CalcGroupWeight(li);
        var interval = discounts[index].interval; 
        var newDiscount = Random.Range(interval.min, interval.max + 1);
        //如果新生成的折扣比现有折扣大，则要在现有折扣基础上的折扣
        if (newDiscount >= Discount)
        {
            debug.log("随机的折扣为: " + newDiscount + " 大于现有折扣: " + Discount);
            // A roll that does not beat the current discount still lowers it by one tenth, clamped
            // at MIN_DISCOUNT. Example: Discount 8 and a roll of 9 give 7.
            Discount--;
            if (Discount < CustomVars.Instance.MIN_DISCOUNT)
            {
                Discount = CustomVars.Instance.MIN_DISCOUNT;
            }
        }
        else
        {
            Discount = newDiscount;
        }

        Price = (int)(SinglePrice * Discount / 10f * Num);
            
        Singleton<SaveManager>.Instance.SaveMerchantData(SaveManager.MerchantSaveKey.GoodsItem, this, Slot);
        debug.log("槽: " + Slot + ", 类型: " + Type + ", ID: " + ItemId + ", 数量: " + Num + ", 折扣: " + Discount);
    }
}

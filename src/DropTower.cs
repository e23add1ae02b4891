/// <summary>
/// 塔掉落物
/// </summary>
using CodeStage.AntiCheat.ObscuredTypes;
using FairyGUI;
using System.Collections.Generic;
using System;

public class DropTower : Singleton<DropTower>
{
    public List<ItemInfo> drops = new List<ItemInfo>();
    public List<ItemInfo> Curdrops = new List<ItemInfo>();

    /// <summary>
    /// Rolls each source i against weight[i]. On a hit it draws a count from num[i] and that many
    /// indices below contentNum[i], then adds one of each TowerAward item keyed "id_index". id,
    /// weight, contentNum and num are read as parallel lists, and each num[i] needs two entries.
    /// Both lists are cleared first, so each call replaces the last result.
    /// </summary>
    public void DropList(List<int> id, List<float> weight, List<int> contentNum, List<List<int>> num)
    {
        drops.Clear();
        Curdrops.Clear();
        for (int i = 0; i < id.Count; i++)
        {
            if (GameUtils.InRand(weight[i]))
            {
                // A zero upper bound of the quantity range means this source gives nothing, even
                // when the weight roll succeeds.
                if (num[i][1] == 0)
                {//数量为0不掉落
                    continue;
                }
                int n = GameUtils.Range(num[i][0], num[i][1]);//获取随机数量
                List<int> list = GameUtils.GetRandomIndexList(contentNum[i], n);//随机获取多个数
                for (int j = 0; j < list.Count; j++)
                {
                    CSV.TowerAward.line data = CSV.TowerAward.getline(string.Format("{0}_{1}", id[i], list[j]));//从配置表中获取掉落物
                    drops.Add(new ItemInfo((int)data.itemID, 1));
                }
            }
        }
        // Merges duplicate items into counts. For ids [5,7,5], i=0 finds a match at j=2, so m=2
        // and slot 2 is reset. Curdrops then gets (5,2) and (7,1), and the reset slot is skipped
        // when its itemId reads 0.
        for (int i = 0; i < drops.Count; i++)
        {
            int m = 1;//初始化倍数为1
            for (int j = drops.Count - 1; j > i; j--)
            {
                if (drops[i].itemId == drops[j].itemId)//判断前与后面的物品是否相同
                {
                    m++;//如果相同，倍数加一
                    drops[j] = new ItemInfo();//相应的元素归零
                }
            }
            if (drops[i].itemId != 0)
            {
                Curdrops.Add(new ItemInfo(drops[i].itemId, m));
            }
        }
    }
}

/*
 * Builds a mail reward by a two-stage weighted roll. When several quality rows are offered, the
 * mail config's quality weights pick one row, and that row's own weights then pick one goods entry
 * and its count. The item is saved when it is created and again when it is doubled.
 */
using System.Collections.Generic;
using CSV;

/// <summary>
/// 邮件物品数据
/// </summary>
public class MailItemData
{
    public int ItemId;
    public int Num;//数量
    public string Desc;
    public string Name;
    public CSV.Items.line ItemData;//物品数据
    public bool Doubled;

    public MailItemData(int _type, List<Mail.line> _list)
    {
        int index;
        Mail.line data = _list[0];
        //物品品质随机
        if (_list.Count > 1)
        {
            var lq = new List<int>();
            for (var i = 0; i < _list.Count; i++)
            {
                // The i-th config weight belongs to the i-th row of _list, so the config must hold
                // at least as many weights as there are rows.
                lq.Add(CustomVars.Instance.MAIL_CONFIG.QuaWeight[i]);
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
        // Goods, Num and Weight are parallel lists, read at the same rolled index.
        ItemId = data.Goods[index];
        Num = data.Num[index];
        Desc = data.Desc;
        Name = data.Name;
        ItemData = Items.getline(ItemId);
        Doubled = false;

        Singleton<SaveManager>.Instance.SaveMerchantData(SaveManager.MerchantSaveKey.MailItem, this);
    }

    public void DoDouble()
    {
        Num *= 2;
        Doubled = true;
        Singleton<SaveManager>.Instance.SaveMerchantData(SaveManager.MerchantSaveKey.MailItem, this);
    }
}

/*
 * Resolves rows of the CommodityRandom table into item or equipment ids. Calculate reads randType
 * and dispatches to one generator, which takes its parameters from the string columns N1 to N10.
 * Generators that filter the Items table treat -2 as match-anything. MakeData builds such a row in
 * memory, so CommodityBag and RandomBagToItems can reuse the generators without a table entry.
 * RandomBagToItems picks another row id and calls Calculate again, so rows can chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CommodityRandoms
{
    public enum RandomType
    {
        Prob = 1,//普通概率
        Equip = 2,
        ItemType = 3,
        LevelItemType = 4,
        Randem = 5,
        ItemTypeNun = 6,
        Equip2 = 7,//根据品质的装备生成
        RandomBagToItem = 8,//从Bag生成一个Item
        SeekItemType = 9,//允许 有ID 反过来找type
    }

    /// <summary>
    /// Filter wildcard: a filter column that parses to -2 matches every value of that Items field.
    /// </summary>
    private static int neglect = -2;

    public static bool isdebug = false;
    /// <summary>
    /// Copies the first ten values into N1 to N10 in order; any further values are dropped, and
    /// missing ones leave their fields at the defaults.
    /// </summary>
    public static CSV.CommodityRandom.line MakeData(int randType, params string[] vs)
    {
        var d = new CSV.CommodityRandom.line();
        d.randType = randType;

        if (vs.Length > 0) d.N1 = vs[0];
        if (vs.Length > 1) d.N2 = vs[1];
        if (vs.Length > 2) d.N3 = vs[2];
        if (vs.Length > 3) d.N4 = vs[3];
        if (vs.Length > 4) d.N5 = vs[4];
        if (vs.Length > 5) d.N6 = vs[5];
        if (vs.Length > 6) d.N7 = vs[6];
        if (vs.Length > 7) d.N8 = vs[7];
        if (vs.Length > 8) d.N9 = vs[8];
        if (vs.Length > 9) d.N10 = vs[9];

        return d;
    }

    /// <summary>
    /// 解算随机 出一个 ID
    /// </summary>
    public static List<int> Calculate(int CommodityRandomsID)
    {
        var data = CSV.CommodityRandom.getline(CommodityRandomsID);
        return Calculate(data);
    }

    public static List<int> Calculate(CSV.CommodityRandom.line data)
    {
        var ret = new List<int>();
        // A randType with no case here leaves ret empty, which is logged below and returned as is.
        switch (ObscuredTool.toEnum<RandomType>(data.randType))
        {
            case RandomType.Prob:
                ret.Add(CommodityRandoms.Probs(data));
                break;
            case RandomType.Equip:
                ret.Add(CommodityRandoms.Equips(data));
                break;
            case RandomType.Equip2:
                ret.Add(CommodityRandoms.Equips2(data));
                break;
            case RandomType.ItemType:
                ret.Add(CommodityRandoms.ItemTypes(data));
                break;
            case RandomType.LevelItemType:
                ret.Add(CommodityRandoms.LevelItemTypes(data));
                break;
            case RandomType.Randem:
                ret.Add(CommodityRandoms.Randems(data));
                break;
            case RandomType.ItemTypeNun:
                // These two types yield a whole list of ids instead of a single one.
                ret = CommodityRandoms.ItemTypeNuns(data);
                break;
            case RandomType.RandomBagToItem:
                ret = CommodityRandoms.RandomBagToItems(data);
                break;
            case RandomType.SeekItemType:
                ret.Add(CommodityRandoms.SeekItemTypes(data));
                break;
        }
        if (ret.Count <= 0)
        {
            debug.log(debug.Level.Fatal, "随机到错误的 ID", data.id, "结果", ret);
        }
        return ret;
    }

    /// <summary>
    /// 获取Item
    /// </summary>
    /// <param name="com">机率 权重</param>
    /// <param name="odds">最后一个权重 补差 这个为最后 补差的 </param>
    /// <returns></returns>
    public static int Prob(List<int> com, List<float> odds)
    {
        var listCom = com;
        var listOdds = odds;
        // The fallback is com at index odds.Count-1, so odds must not be longer than com. The odds
        // are tried in order, and the first InRand success wins. For example, with com [10,20,30]
        // and odds [0.5,0.3,0.2], the method returns 10 if the first roll passes, else 20 if the
        // second passes, and otherwise 30.
        var ret = MathTool.toInt(listCom[listOdds.Count - 1]);
        for (int i = 0; i < listOdds.Count; i++)
        {
            if (GameUtils.InRand(listOdds[i]))
            {
                ret = MathTool.toInt(listCom[i]);
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// 获取Item
    /// </summary>
    public static int Probs(CSV.CommodityRandom.line data)
    {
        // N1 holds the ids and N2 their odds, both separated by '|', for example "10|20|30" and
        // "0.5|0.3|0.2".
        var lstIds = data.N1.toIntList('|');
        var lstOdds = data.N2.toFloatList('|');
        var retId = Prob(lstIds, lstOdds);
        return retId;
    }

    public static int Equips(CSV.CommodityRandom.line data)
    {
        var armorManager = GameUtils.GetModule<ArmorManager>();
        var roomManager = GameUtils.GetModule<RoomManager>();
        // The current chapter id serves as the level, or 1 outside a chapter; it raises the affix
        // count below.
        var level = roomManager.CurChapterData == null ? 1 : (int)roomManager.CurChapterData.id;
        //品质
        var lstType = data.N1.toIntList('|');
        //部位
        var lstPlaces = data.N2.toIntList('|');
        var lstPlacesOdd = data.N3.toFloatList('|');
        //词缀
        var lsttCount = data.N4.toIntList('|');
        var lsttCountOdd = data.N5.toFloatList('|');

        // Quality is one entry of N1 picked by toLucky and clamped to 1..7.
        var type = MathTool.toLucky(lstType).toClamp(1, 7);


        // The slot defaults to the last listed slot and is replaced by the first slot whose odd
        // passes, then clamped to 1..5.
        var place = lstPlaces[lstPlaces.Count - 1];
        for (int i = 0; i < lstPlacesOdd.Count; i++)
        {
            if (GameUtils.InRand(lstPlacesOdd[i]))
            {
                place = MathTool.toInt(lstPlaces[i]);
                break;
            }
        }
        place = place.toClamp(1, 5);

        var tCount = MathTool.toInt(lsttCount[lsttCount.Count - 1]);
        for (int i = 0; i < lsttCountOdd.Count; i++)
        {
            if (GameUtils.InRand(lsttCountOdd[i]))
            {
                tCount = MathTool.toInt(lsttCount[i]);
                break;
            }
        }
        // The affix count is shifted by the chapter level and clamped to 1..10. For example, a
        // rolled 3 in chapter 4 becomes 7, while in chapter 9 it becomes 12 and clamps to 10.
        tCount = (tCount + level).toClamp(1, 10);

        var atmorInfo = armorManager.CalcArmor(type, place, tCount);
        var retId = atmorInfo.Id;
        return retId;
    }


    /// <summary>
    /// Same roll as Equips, except the affix count is not shifted by the chapter level.
    /// </summary>
    public static int Equips2(CSV.CommodityRandom.line data)
    {
        var armorManager = GameUtils.GetModule<ArmorManager>();
        //品质
        var lstType = data.N1.toIntList('|');
        //部位
        var lstPlaces = data.N2.toIntList('|');
        var lstPlacesOdd = data.N3.toFloatList('|');
        //词缀
        var lsttCount = data.N4.toIntList('|');
        var lsttCountOdd = data.N5.toFloatList('|');

        var type = MathTool.toLucky(lstType).toClamp(1, 7);


        var place = lstPlaces[lstPlaces.Count - 1];
        for (int i = 0; i < lstPlacesOdd.Count; i++)
        {
            if (GameUtils.InRand(lstPlacesOdd[i]))
            {
                place = MathTool.toInt(lstPlaces[i]);
                break;
            }
        }
        place = place.toClamp(1, 5);

        var tCount = MathTool.toInt(lsttCount[lsttCount.Count - 1]);
        for (int i = 0; i < lsttCountOdd.Count; i++)
        {
            if (GameUtils.InRand(lsttCountOdd[i]))
            {
                tCount = MathTool.toInt(lsttCount[i]);
                break;
            }
        }
        tCount = (tCount).toClamp(1, 10);

        var atmorInfo = armorManager.CalcArmor(type, place, tCount);
        var retId = atmorInfo.Id;
        return retId;
    }

    /// <summary>
    /// item 库 
    /// </summary>
    /// <param name="data">type genre category</param>
    public static int ItemTypes(CSV.CommodityRandom.line data)
    {
        var tType = StringTool.toInt(data.N1);
        var tGenre = StringTool.toInt(data.N2);
        var tCategory = StringTool.toInt(data.N3);
        var tlevel = StringTool.toInt(data.N4);
        var lstRet = new List<int>();
        // Scans every Items row and keeps ids whose type, genre, category and level match N1 to
        // N4; any filter set to -2 is ignored. For example, N1 "3", N2 "-2", N3 "-2" and N4 "2"
        // keep every type 3 item of level 2. One id is then drawn from the matches with toLucky.
        for (int i = 0; i < CSV.Items.Instance().num(); i++)
        {
            var tID = CSV.Items.Instance().get(i, "id");
            var csvdata = CSV.Items.getline(tID);
            if (tType == neglect || csvdata.type == tType)
            {
                if (tGenre == neglect || csvdata.genre == tGenre)
                {
                    if (tCategory == neglect || csvdata.category == tCategory)
                    {
                        if (tlevel == neglect || csvdata.level == tlevel)
                            lstRet.Add(csvdata.id);
                    }
                }
            }
        }

        var retId = MathTool.toLucky(lstRet);
        return retId;
    }

    /// <summary>
    /// item 规定等级
    /// </summary>
    /// <param name="data">当前房间 type genre category</param>
    public static int LevelItemTypes(CSV.CommodityRandom.line data)
    {
        var roomManager = GameUtils.GetModule<RoomManager>();
        var level = roomManager.CurChapterData == null ? 1 : (int)roomManager.CurChapterData.id;
        var tType = StringTool.toInt(data.N1);
        var tGenre = StringTool.toInt(data.N2);
        var tCategory = StringTool.toInt(data.N3);

        // Item level is the chapter level halved and clamped to 1..4: chapter 1 gives 0 and then
        // 1, chapter 5 gives 2, and chapter 10 gives 5 and then 4. Unlike ItemTypes, level is
        // always filtered and N4 is not read.
        var tlevel = Mathf.Clamp((int)(level / 2), 1, 4);
        var lstRet = new List<int>();
        for (int i = 0; i < CSV.Items.Instance().num(); i++)
        {
            var tID = CSV.Items.Instance().get(i, "id");
            var csvdata = CSV.Items.getline(tID);
            if (csvdata.level == tlevel)
            {
                if (tType == neglect || csvdata.type == tType)
                {
                    if (tGenre == neglect || csvdata.genre == tGenre)
                    {
                        if (tCategory == neglect || csvdata.category == tCategory)
                            lstRet.Add(csvdata.id);
                    }
                }
            }
        }
        var retId = MathTool.toInt(MathTool.toLucky(lstRet));
        return retId;
    }


    /// <summary>
    /// item 随机
    /// </summary>
    /// <param name="data">id</param>
    public static int Randems(CSV.CommodityRandom.line data)
    {
        // Draws one id from the '|'-separated list in N1.
        var lstIds = data.N1.toIntList('|');
        var retId = (MathTool.toLucky(lstIds));
        return retId;
    }

    /// <summary>
    /// item 库 随机n个ID
    /// </summary>
    /// <param name="data">type genre category n</param>
    public static List<int> ItemTypeNuns(CSV.CommodityRandom.line data)
    {
        var lstRet = new List<int>();
        var tType = StringTool.toInt(data.N1);
        var tGenre = StringTool.toInt(data.N2);
        var tCategory = StringTool.toInt(data.N3);
        var tlevel = StringTool.toInt(data.N4);
        var tN = StringTool.toInt(data.N5);

        var lstNun = new List<int>();
        for (int i = 0; i < CSV.Items.Instance().num(); i++)
        {
            var tID = CSV.Items.Instance().get(i, "id");
            var csvdata = CSV.Items.getline(tID);
            if (tType == neglect || csvdata.type == tType)
            {
                if (tGenre == neglect || csvdata.genre == tGenre)
                {
                    if (tCategory == neglect || csvdata.category == tCategory)
                    {
                        if (tlevel == neglect || csvdata.level == tlevel)
                        {
                            // Rows with an id of 0 or below are logged and left out of the pool.
                            if (csvdata.id <= 0)
                            {
                                debug.log(debug.Level.Fatal, data);
                            }
                            else
                            {
                                lstNun.Add(csvdata.id);
                            }
                        }
                    }
                }
            }
        }


        // Draws N5 times from the same pool; an N5 of zero or less returns an empty list, which
        // Calculate then logs.
        for (int i = 0; i < tN; i++)
        {
            var temp = MathTool.toLucky(lstNun);
            lstRet.Add(temp);
        }

        return lstRet;
    }

    /// <summary>
    /// item 库 随机n个ID
    /// </summary>
    /// <param name="data">type genre category n</param>
    public static List<int> RandomBagToItems(CSV.CommodityRandom.line data)
    {
        var lstRet = new List<int>();
        // N1 and N2 are treated as a Prob row of CommodityRandom ids and odds. The picked row is
        // then resolved by Calculate, so it may be of any type, including another bag.
        var BagID = CommodityRandoms.Probs(CommodityRandoms.MakeData((int)CommodityRandoms.RandomType.Prob, data.N1, data.N2));
        lstRet = CommodityRandoms.Calculate(BagID);
        return lstRet;
    }


    /// <summary>
    /// item 库 反查找itemType
    /// </summary>
    /// <param name="data">type genre category n</param>
    public static int SeekItemTypes(CSV.CommodityRandom.line data)
    {
        var ID = -1;
        var str = data.N1;
        // N1 is used as an id string: an Items row gives its own type, an EquipInfo row gives
        // Armor, and an id found in neither table gives -1.
        var csvdata = CSV.Items.getline(str);
        if (csvdata.id >= 0)
        {
            ID = csvdata.type;
        }
        else
        {
            var equipData = CSV.EquipInfo.getline(str);
            if (equipData.id >= 0)
            {
                //装备：
                ID = (int)ItemType.Armor;
            }
        }

        return ID;
    }

}

/*
 * Builds one piece of armor, either from a rolled type, quality, set flag and level or from an
 * existing table id. It then rolls the armor's attribute values from the Equip table row. Each
 * value is kept in the flat AttrSave list and summed into fixed, random and total ArmorAttr sets,
 * which Rebuild recomputes from that list. Attribute rolling, NewClick, SetLoakState and Rebuild
 * each end with GameUtils.ArmorMag.AddSaveEquipData, which queues this object for saving under
 * SoleKey. QualityTag grades how high the rolled values sit within their table ranges.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;


public class ArmorData
{
    public int Id;
    public string SoleKey;
    public CSV.EquipInfo.line CsvInfo;
    public CSV.Equip.line CsvData;
    public int ArmorType;
    public int Quality;
    public bool isSet;
    public int Level;
    public string Name;
    public string Icon;
    public bool IsNew;
    public bool IsLock;

    public ArmorAttr FixAttrs;
    public ArmorAttr RandAttrs;
    public ArmorAttr TotalAttrs;

    public List<AttrSave> Attrs;

    public bool isdebug;


    public class AttrSave
    {
        public AttrType attr;

        public float value;

        public bool isFix;

        public AttrSave(AttrType _type,float _value,bool _isFix)
        {
            attr = _type;
            value = _value;
            isFix = _isFix;
        }

        public void RebuildValue(float _value)
        {
            value = _value;
        }
    }

    public ArmorData(int _type, int _quality, bool _isSet, int _level,bool _twoFix)
    {
        // Key digits are 6, then type (2), quality (2), set flag (1) and level (3): type 3,
        // quality 4, set, level 7 gives "6030410007". GlobalConfig.SoleKey is appended to form the
        // per-item SoleKey, while Id is parsed from the bare key.
        var key = string.Format("6{0:D2}{1:D2}{2}{3:D3}", _type, _quality, _isSet ? 1:0, _level);
        SoleKey =key + GlobalConfig.SoleKey;
        Id = StringTool.toInt(key);

        debug.log(isdebug, "随机装备ID: " + Id + ", 唯一ID: " + SoleKey);

        CsvInfo = CSV.EquipInfo.getline(Id);
        CsvData = CSV.Equip.getline(Id);
        ArmorType = _type;
        Quality = _quality;
        isSet = _isSet;
        Level = _level;
        Name = CsvInfo.name;
        // Icon uses only type and level, so every quality and set variant of one slot and level
        // shares an icon, e.g. "60307".
        Icon = string.Format("6{0:D2}{1:D2}", ArmorType, Level);
        IsNew = true;
        IsLock = false;

        CalcAttrs(_twoFix);
    }

    public ArmorData(int _id)
    {
        Id = _id;
        SoleKey = Id.toString() + GlobalConfig.SoleKey;

        debug.log(isdebug, "随机装备ID: " + Id + ", 唯一ID: " + SoleKey);

        CsvInfo = CSV.EquipInfo.getline(Id);
        CsvData = CSV.Equip.getline(Id);
        ArmorType = (int)CsvInfo.type;
        Quality = (int)CsvInfo.quality;
        isSet = (int)CsvInfo.isSet == 1;
        Level = (int)CsvInfo.lv;
        Name = CsvInfo.name;
        Icon = string.Format("6{0:D2}{1:D2}", ArmorType, Level);
        IsNew = true;
        IsLock = false;


        CalcAttrs();
    }

    /// <summary>
    /// Called only from the constructors and replaces all three sets and the list, so fixed
    /// attributes always sit first in Attrs; QualityTag relies on this when it maps list position i
    /// to column fixSector(i+1).
    /// </summary>
    void CalcAttrs(bool _twoFix = false)
    {
        FixAttrs = new ArmorAttr();
        RandAttrs = new ArmorAttr();

        TotalAttrs = new ArmorAttr();

        Attrs = new List<AttrSave>();

        //固定1
        var fixAttrIndex = UnityEngine.Random.Range(0, CsvData.fixAttr1.Count);
        // Table attribute numbers are 1-based; subtracting 1 gives the AttrType value, and
        // QualityTag adds the 1 back to find the randSector columns.
        var attrType = (CsvData.fixAttr1[fixAttrIndex] - 1).toEnum<AttrType>();
        var attrValue = ranges(CsvData.fixSector1[0], CsvData.fixSector1[1]);
        FixAttrs.SetAdd(attrType, attrValue);
        TotalAttrs.SetAdd(attrType, attrValue);
        Attrs.Add(new AttrSave(attrType,attrValue,true));

        if (_twoFix)
        {
            //固定2
            fixAttrIndex = UnityEngine.Random.Range(0, CsvData.fixAttr2.Count);
            attrType = (CsvData.fixAttr2[fixAttrIndex] - 1).toEnum<AttrType>();
            attrValue = ranges(CsvData.fixSector2[0], CsvData.fixSector2[1]);
            FixAttrs.SetAdd(attrType, attrValue);
            TotalAttrs.SetAdd(attrType, attrValue);
            Attrs.Add(new AttrSave(attrType, attrValue,true));
        }

        //随机
        var randAttrs = CsvData.randAttrs.toList().GetRandomSubList((int)CsvData.randNum);
        for (int i = 0; i < randAttrs.Count; i++)
        {
            attrType = (randAttrs[i] - 1).toEnum<AttrType>();

            var vec = CSV.Equip.Instance().getArrayFloatById(Id.toString(), "randSector" + randAttrs[i]);
            var mii = vec[0];
            var max = vec[1];
            // The roll is clamped to 0..10000 and then capped at the column's max, so a stored
            // value never exceeds the upper bound that QualityTag divides by.
            attrValue = MathTool.toClamp(ranges(mii, max),0,10000);
            if (attrValue >= max)
            {
                attrValue = max;
            }

            RandAttrs.SetAdd(attrType, attrValue);
            TotalAttrs.SetAdd(attrType, attrValue);
            Attrs.Add(new AttrSave(attrType, attrValue,false));
        }
        GameUtils.ArmorMag.AddSaveEquipData(SoleKey, this);
    }

    /// <summary>
    /// Rolls only within the lowest 30% of the range: mini 10 and max 20 give Random.Range(10, 13).
    /// </summary>
    public float ranges(float mini, float max)
    {
        float move = 0.3f;
        var valuemax = mini + (max - mini) * move;
        return UnityEngine.Random.Range(mini, valuemax);
    }

    /// <summary>
    /// Normalizes each value to (value - min) / (max - min), counting a value equal to max as 1.
    /// The results are folded into a running average that halves the weight of earlier values: 0.2,
    /// 0.6, 0.8 give 0.2, then 0.4, then 0.6. The final score maps to tier 0 below 0.3, then tiers
    /// 1, 2 and 3 in steps of 0.2, and tier 4 from 0.9 to 1.
    /// </summary>
    public int QualityTag()
    {
        int resQuality = 0;
        float evalTotal = 0;
        for (int i = 0; i < Attrs.Count; i++)
        {
            float curValue = 0;
            float mii = 0f;
            float max = 0f;
            if (Attrs[i].isFix)
            {
                curValue = Attrs[i].value;
                var index = i + 1;
                var vec =CSV.Equip.Instance().getArrayFloatById(Id.toString(), "fixSector" + index);
                mii = vec[0];
                max = vec[1];
            }
            else
            {
                curValue = Attrs[i].value;
                var index = (int)Attrs[i].attr + 1;
                CSV.ArrayFloat vec = CSV.Equip.Instance().getArrayFloatById(Id.toString(), "randSector" + index);
                max = vec[1];
                mii = vec[0];

            }

            if (curValue == max)
            {
                curValue = 1;
            }
            else
            {
                curValue -= mii;
                max -= mii;
                curValue /= max;
            }

            // A running total of exactly 0 counts as empty, so a first value at its minimum is
            // replaced by the next value rather than averaged with it.
            if (evalTotal == 0)
            {
                evalTotal = curValue;
            }
            else
            {
                evalTotal = (evalTotal + curValue) / 2;
            }
            evalTotal = MathTool.toClamp(evalTotal, 0, 1);
        }

        if (evalTotal >= 0.3f && evalTotal < 0.5f)
        {
            resQuality = 1;
        } else
        if (evalTotal >= 0.5f && evalTotal < 0.7f)
        {
            resQuality = 2;
        }
        else
        if (evalTotal >= 0.7f && evalTotal < 0.9f)
        {
            resQuality = 3;
        }
        else
        if (evalTotal >= 0.9f && evalTotal <= 1)
        {
            resQuality = 4;
        }
        else
        {
            resQuality = 0;
        }

        return resQuality;
    }

    /// <summary>
    /// 首次打开装备详情界面，消除某个装备的新装备提示
    /// </summary>
    public bool NewClick()
    {
        //装备详情界面，消除装备新装注提示
        if (IsNew)//标记
        {
            IsNew = false;
            GameUtils.ArmorMag.AddSaveEquipData(SoleKey, this);
            return true;
        }

        return false;
    }

    public void SetLoakState(bool losk)
    {
        IsLock = losk;
        GameUtils.ArmorMag.AddSaveEquipData(SoleKey, this);
    }

    /// <summary>
    /// An index past the end of the list is ignored. After the new value is written, all three sets
    /// are rebuilt from Attrs, the item is queued for saving and ArmorRebuildRefresh is broadcast.
    /// </summary>
    public void Rebuild(int _index, float _value)
    {
        if (_index >= Attrs.Count)
        {
            return;
        }
        Attrs[_index].value = _value;
        FixAttrs = new ArmorAttr();
        RandAttrs = new ArmorAttr();
        TotalAttrs = new ArmorAttr();

        for (int i = 0; i < Attrs.Count; i++)
        {
            if (Attrs[i].isFix)
            {
                FixAttrs.SetAdd(Attrs[i].attr, Attrs[i].value);
                TotalAttrs.SetAdd(Attrs[i].attr, Attrs[i].value);
            }
            else
            {
                RandAttrs.SetAdd(Attrs[i].attr, Attrs[i].value);
                TotalAttrs.SetAdd(Attrs[i].attr, Attrs[i].value);
            }
        }
        GameUtils.ArmorMag.AddSaveEquipData(SoleKey, this);
        vp_GlobalEvent.Send("ArmorRebuildRefresh");
    }

    public string toString()
    {
        return string.Format("部位{0} 品质{1} 等级{2} 名称{3} id{4}", ArmorType, Quality, Level, Name, Id);
    }
}

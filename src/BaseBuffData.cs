/*
 * Builds a buff's effect description from its BuffInfo table row and applies it to or reverts it
 * from a role. The constructor parses the row's attribute string into AttrBag entries and its tag
 * strings into bit masks. Add stacks and calls Affect, Affect changes HP, MP or other attributes
 * through the role's attribute strategy, and Remove reverts attribute changes. The buff logic
 * classes drive these calls and read the masks to decide immunity.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

[Serializable]
public struct AddBuffInfo
{
    public AffectTriggerType triggerType;
    public int id;
    public int prop;
    public TargetType target;

    public AddBuffInfo(AffectTriggerType triggerType, int id, int prop, TargetType target)
    {
        this.triggerType = triggerType;
        this.id = id;
        this.prop = prop;
        this.target = target;
    }
}

/// <summary>
/// buff数据
/// </summary>
public class BaseBuffData
{
    public string id;
    public bool isIncrease;
    public int pileRate;

    private static Dictionary<string, BaseBuffData> _buffDataCaches = new Dictionary<string, BaseBuffData>();

    public static bool isdebug = DebugUI.battleBuff;

    private List<AttrBag> listBag;
    private Role role;

    /// <summary>
    /// One parsed change: id is the attribute number (5 for HP and 6 for MP get special handling in
    /// Affect), v the amount, and isRatio the mode, where 1 scales by the maximum, 2 is an absolute
    /// amount and 3 is passed to AddAttr as a ratio.
    /// </summary>
    public class AttrBag
    {
        public int id;
        public float v;
        public int isRatio;
        public AttrBag(int id, float v, int isRatio)
        {
            this.id = id;
            this.v = v;
            this.isRatio = isRatio;
        }
    }

    public BaseBuffData(string _id,Role _role)
    {
        id = _id;
        role = _role;
        Data = CSV.BuffInfo.getline(_id);
        isIncrease = Data.sign == 1;
        listBag = new List<AttrBag>();

        Data = CSV.BuffInfo.getline(_id);
        debug.log(isdebug, "初始化 buff", _id, Data.name, Data.attribute);

        // The attribute string is a '/'-separated list of id|values|mode entries; the values part
        // is a '^'-separated float list reduced to one number by MathTool.toExtent, and entries
        // with fewer than three parts are skipped.
        string[] att = StringTool.toSplit(Data.attribute, '/');
        for (int j = 0; j < att.Length; ++j)
        {
            string[] sub = StringTool.toSplit(att[j], '|');

            if (sub.Length >= 3)
            {
                AttrBag b = new AttrBag(
                    StringTool.toInt(sub[0]),
                    MathTool.toExtent(StringTool.toFloatList(sub[1], '^')),
                    StringTool.toInt(sub[2])
                    );

                listBag.Add(b);
            }
        }

        if (!StringTool.StringSame(Data.tags, "-1"))
        {
            int[] vArr = StringTool.toIntArr(Data.tags, '|');

            for (int i = 0; i < vArr.Length; i++)
            {
                // Each tag is a bit index, so tags 2|5 set bits 4 and 32 for a mask of 36; the
                // string -1 means no tags.
                buffSign |= (BuffSignType)(1 << vArr[i]);
            }
        }

        if (!StringTool.StringSame(Data.immue_sign, "-1"))
        {
            int[] vArr = StringTool.toIntArr(Data.immue_sign, '|');

            for (int i = 0; i < vArr.Length; i++)
            {
                immueSign |= (BuffSignType)(1 << vArr[i]);
            }
        }
    }

    public static BaseBuffData GetBuffData(string _id, Role role)
    {
        BaseBuffData buffData = new BaseBuffData(_id, role);
        return buffData;
    }

    /// <summary>
    /// 策划数据
    /// </summary>
    public CSV.BuffInfo.line Data { get; private set; }
    public BuffSignType buffSign { get; private set; }
    public BuffSignType immueSign { get; private set; }

    /// <summary>
    /// 添加时 会调用
    /// </summary>
    public virtual void Init()
    {
        pileRate = 0;
    }

    /// <summary>
    /// 删除或消失的时候会调用
    /// </summary>
    public virtual void Release()
    {
    }

    /// <summary>
    /// 添加或增加叠加层时候调用
    /// </summary>
    public virtual void Add()
    {
        // A call at the stack limit does nothing; each accepted call raises the stack count and
        // applies the effect once more, so the stacks add up.
        if (pileRate < Data.limitPileRate
            || Data.limitPileRate < 0)
        {
            pileRate = Mathf.Min(pileRate + 1, Data.limitPileRate);
            ReAdd();
        }
    }

    public void ReAdd()
    {
        Affect();

    }

    /// <summary>
    /// 属性生效
    /// </summary>
    public virtual void Affect()
    {
        bool showTips = false;

        // A dead role gets no changes, including ones from later stacks or interval ticks.
        if (role.m_AttrStrategy.IsDie())
            return;

        for (int i = 0; i < listBag.Count; i++)
        {
            var item = listBag[i];
            debug.log(isdebug, role.name, "生效属性 id", item.id, item.v, item.isRatio);
            if (item.id == 5 && item.isRatio != 3)
            {
                float c = 0;
                if (item.isRatio == 1)
                {
                    // Mode 1 is a fraction of maximum HP: v of -0.1 on 500 max HP gives -50, and a
                    // negative result is shown as a 50-point hit number.
                    c = item.v * role.GetCurAttr().MaxHp;
                    role.m_AttrStrategy.HpChange(c);
                }
                else
                    if (item.isRatio == 2)
                {
                    c = item.v;
                    role.m_AttrStrategy.HpChange(item.v);
                }

                if (c < 0)
                {
                    BattleAttack.Emit(role.transform, MathTool.toInt(MathTool.toAbs(c)), false, false, role.roleCamp == CampType.PLAYER);

                }

            }
            else
                if (item.id == 6 && item.isRatio != 3)
                {
                    float c = 0;
                    if (item.isRatio == 1)
                    {
                        // MP amounts are negated, so a positive v drains: v of 0.2 in mode 1 with
                        // 100 max MP gives -20.
                        c = -item.v * role.GetCurAttr().MaxMp;
                    }
                    else if (item.isRatio == 2)
                    {
                        c = -item.v;
                    }

                    bool r = role.m_AttrStrategy.MpChange(c);

                    if (!r)
                    {
                        c=role.m_AttrStrategy.GetCurAttr().Mp;
                        role.m_AttrStrategy.MpChange(c);
                        //最后一口了
                        debug.log(isdebug, "扣除魔法,到0了!!! ");
                    }

                } else
            {
                // Any other attribute, and HP or MP in mode 3, goes to AddAttr with modes 1 and 3
                // treated as ratios; only a positive amount on this path turns on the tip text.
                role.m_AttrStrategy.AddAttr(listBag[i].id, listBag[i].v, listBag[i].isRatio == 1 || listBag[i].isRatio == 3);
                if (listBag[i].v > 0)
                    showTips = true;
            }
        }

        if (showTips)
        {
            ShowTips();
        }

    }

    void ShowTips()
    {
        // Outside battle nothing is shown; in battle each entry gets its own line, with the id
        // mapped to AttrType by subtracting 1 and a plus sign added only for positive amounts.
        if (GameUtils.InBattle)
        {
            for (int i = 0; i < listBag.Count; i++)
            {

                GameUtils.GetText();
                var s = listBag[i].v;

                AttrType atype = MathTool.toEnum<AttrType>(listBag[i].id - 1);
                string att = Attr.TypeGetName(atype);
                string add = Attr.TypeGetValueName(atype, s);
                string sub = s > 0 ? "+" : string.Empty;

                GameUtils.AddText(att);
                GameUtils.AddText(" ");
                GameUtils.AddText(sub);
                GameUtils.AddText(add);

                GameUtils.ShowUiTxt(GameUtils.GetText());
            }
        }
    }

    /// <summary>
    /// 删除属性/效果
    /// </summary>
    public virtual void Remove()
    {
        // Stats are reverted only for pile type 0, and HP and MP changes are never reverted. Modes
        // 1 and 3 are removed as ratios, matching how they are applied.
        if (Data.pileType == 0)
        {
            for (int i = 0; i < listBag.Count; i++)
            {
                if (listBag[i].id != 5 && listBag[i].id != 6)
                {
                    role.m_AttrStrategy.AddAttr(listBag[i].id, -listBag[i].v, listBag[i].isRatio == 1 || listBag[i].isRatio == 3);
                }
            }
        }
    }

}

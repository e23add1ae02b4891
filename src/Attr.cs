/*
 * Keeps one character's combat stats as ObscuredFloat values from the CodeStage Anti-Cheat
 * Toolkit, which holds numbers encoded in memory, and lets callers reach each stat either through
 * its property or by an AttrType key. Set, SetAdd and Get, and the two indexers that forward to
 * Get and Set, switch on the key and route to the matching property, so keyed writes to Hp and Mp
 * pass through their clamping setters. Keys without a case drop into protected virtual hooks that
 * a subclass can override. GetName and GetValueName pair each key with a display label and a
 * formatted value through the static TypeGetName and TypeGetValueName tables, and toString walks
 * the enum to build one summary line. Copy pushes the stat values onto another existing Attr,
 * writing each maximum before the value it bounds.
 */
using System.Text;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class Attr
{
    /// <summary>
    /// Primary stats such as this one are plain stores: writing them does no clamping and updates
    /// nothing else, unlike Hp and Mp below.
    /// </summary>
    private ObscuredFloat str;//力量
    public ObscuredFloat Str
    {
        get { return str; }
        set { str = value; }
    }
    private ObscuredFloat agi; //敏捷
    public ObscuredFloat Agi
    {
        get { return agi; }
        set { agi = value; }
    }
    private ObscuredFloat sta; //体力
    public ObscuredFloat Sta
    {
        get { return sta; }
        set { sta = value; }
    }
    private ObscuredFloat elem; //智力
    public ObscuredFloat Elem
    {
        get { return elem; }
        set { elem = value; }
    }
    /// <summary>
    /// Holds the health amount that is bounded by MaxHp, and each write through the property also
    /// updates CurHp as the matching fraction.
    /// </summary>
    private ObscuredFloat hp; //生命值上限
    public ObscuredFloat Hp
    {
        get { return hp; }
        set
        {
            // The incoming value goes through MathTool.toInt before any check, so the comparisons
            // below work on that converted number rather than on the raw value.
            hp = MathTool.toInt(value);
            // With MaxHp at zero or below there is nothing to clamp against, so hp is stored as
            // converted and CurHp keeps what it held, 1 by default; for this reason MaxHp has to
            // be set before Hp, as Copy does.
            if (MaxHp > 0)
            {
                if (hp > MaxHp)
                {
                    // Overflow case: with MaxHp 200, writing 250 stores 200 and sets the ratio to
                    // exactly 1.
                    hp = MaxHp;
                    CurHp = 1f;
                }
                else if (hp <= 0)
                {
                    // Zero or negative input floors at 0 and empties the ratio, so writing -30
                    // stores 0 and sets CurHp to 0.
                    hp = 0;
                    CurHp = 0;
                }
                else if (hp > 0)
                {
                    // Normal case: with MaxHp 200, writing 50 gives CurHp 50 / 200 = 0.25; a value
                    // equal to MaxHp also lands here and gives 1, since the branches above only
                    // catch values strictly above MaxHp or at most 0.
                    CurHp = Mathf.Clamp((float)hp / (float)MaxHp, 0f, 1f);
                }
            }

        }
    }
    /// <summary>
    /// MaxHp has a plain setter, so lowering it neither re-clamps hp nor recomputes CurHp; both
    /// only change on the next write to Hp.
    /// </summary>
    private ObscuredFloat maxHp;
    public ObscuredFloat MaxHp
    {
        get { return maxHp; }
        set { maxHp = value; }
    }
    /// <summary>
    /// Fraction of MaxHp that Hp represents, kept between 0 and 1 when the Hp setter computes it;
    /// it starts at 1 so a fresh holder reads as full. Its own setter checks nothing, so a direct
    /// write can leave it outside that range or out of step with Hp.
    /// </summary>
    private ObscuredFloat curHp = 1f;
    public ObscuredFloat CurHp
    {
        get { return curHp; }
        set { curHp = value; }
    }
    /// <summary>
    /// Mp follows Hp's rules against MaxMp and CurMp, except that the value is stored as given,
    /// with no MathTool.toInt step.
    /// </summary>
    private ObscuredFloat mp;    //魔法值上限
    public ObscuredFloat Mp
    {
        get { return mp; }
        set
        {
            mp = value;
            // If MaxMp is zero or below, mp is kept unclamped and CurMp is left unchanged; with
            // MaxMp 100, writing 40 gives CurMp 0.4, and writing 120 stores 100 with CurMp 1.
            if (MaxMp > 0)
            {
                if (mp > MaxMp)
                {
                    mp = MaxMp;
                    CurMp = 1f;
                }
                else if (mp <= 0)
                {
                    mp = 0;
                    CurMp = 0;
                }
                else if (mp > 0)
                {
                    CurMp = Mathf.Clamp((float)mp / (float)MaxMp, 0f, 1f);
                }
            }
        }
    }
    private ObscuredFloat maxMp;
    public ObscuredFloat MaxMp
    {
        get { return maxMp; }
        set { maxMp = value; }
    }
    /// <summary>
    /// Starts at 1 so a new holder reports a full ratio before Mp is first written; like CurHp, it
    /// is only kept between 0 and 1 when the Mp setter computes it.
    /// </summary>
    private ObscuredFloat curMp = 1f;
    public ObscuredFloat CurMp
    {
        get { return curMp; }
        set { curMp = value; }
    }
    private ObscuredFloat atk;    //攻击
    public ObscuredFloat Atk
    {
        get { return atk; }
        set { atk = value; }
    }
    private ObscuredFloat def;    //防御
    public ObscuredFloat Def
    {
        get { return def; }
        set { def = value; }
    }
    /// <summary>
    /// TypeGetValueName multiplies this by 100 before formatting, so the stored value is one
    /// hundredth of the number handed to the formatter; Dod is treated the same way.
    /// </summary>
    private ObscuredFloat acc;    //命中等级
    public ObscuredFloat Acc
    {
        get { return acc; }
        set { acc = value; }
    }
    private ObscuredFloat dod; //闪避等级
    public ObscuredFloat Dod
    {
        get { return dod; }
        set { dod = value; }
    }

    private ObscuredFloat elemAdd; //元素伤害
    public ObscuredFloat ElemAdd
    {
        get { return elemAdd; }
        set { elemAdd = value; }
    }
    private ObscuredFloat atkSpd; //攻击速度
    public ObscuredFloat AtkSpd
    {
        get { return atkSpd; }
        set { atkSpd = value; }
    }
    /// <summary>
    /// Shown through ObscuredTool.toPercentage, as are ElemAdd, AtkSpd, Cthd, MoSpd and CodAc.
    /// </summary>
    private ObscuredFloat cthr; //暴击几率
    public ObscuredFloat Cthr
    {
        get { return cthr; }
        set { cthr = value; }
    }
    private ObscuredFloat cthd; //暴击伤害
    public ObscuredFloat Cthd
    {
        get { return cthd; }
        set { cthd = value; }
    }
    private ObscuredFloat moSpd; //移动速度
    public ObscuredFloat MoSpd
    {
        get { return moSpd; }
        set { moSpd = value; }
    }
    /// <summary>
    /// Has no AttrType case in Get, Set or SetAdd, yet GetValueName reads it for the MoSpd row, so
    /// the displayed movement speed only changes when this field changes, not when MoSpd does.
    /// </summary>
    private ObscuredFloat addMoSpd; //最终速度
    public ObscuredFloat AddMoSpd
    {
        get { return addMoSpd; }
        set { addMoSpd = value; }
    }
    private ObscuredFloat hpRes; //回血力度
    public ObscuredFloat HpRes
    {
        get { return hpRes; }
        set { hpRes = value; }
    }
    private ObscuredFloat mpRes; //回魔力度
    public ObscuredFloat MpRes
    {
        get { return mpRes; }
        set { mpRes = value; }
    }
    private ObscuredFloat codAc; //冷却加速
    public ObscuredFloat CodAc
    {
        get { return codAc; }
        set { codAc = value; }
    }
    private ObscuredFloat firAtk; //火元素攻击
    public ObscuredFloat FirAtk
    {
        get { return firAtk; }
        set { firAtk = value; }
    }
    private ObscuredFloat iceAtk; //冰元素元素攻击
    public ObscuredFloat IceAtk
    {
        get { return iceAtk; }
        set { iceAtk = value; }
    }
    private ObscuredFloat poiAtk; //毒元素攻击
    public ObscuredFloat PoiAtk
    {
        get { return poiAtk; }
        set { poiAtk = value; }
    }
    private ObscuredFloat eleAtk; //电元素攻击
    public ObscuredFloat EleAtk
    {
        get { return eleAtk; }
        set { eleAtk = value; }
    }
    private ObscuredFloat ligAtk; //光元素元素攻击
    public ObscuredFloat LigAtk
    {
        get { return ligAtk; }
        set { ligAtk = value; }
    }
    private ObscuredFloat darAtk; //暗元素攻击
    public ObscuredFloat DarAtk
    {
        get { return darAtk; }
        set { darAtk = value; }
    }
    private ObscuredFloat firDef; //火元素抗性
    public ObscuredFloat FirDef
    {
        get { return firDef; }
        set { firDef = value; }
    }
    private ObscuredFloat iceDef; //冰元素抗性
    public ObscuredFloat IceDef
    {
        get { return iceDef; }
        set { iceDef = value; }
    }
    private ObscuredFloat poiDef; //毒元素抗性
    public ObscuredFloat PoiDef
    {
        get { return poiDef; }
        set { poiDef = value; }
    }
    private ObscuredFloat eleDef; //电元素抗性
    public ObscuredFloat EleDef
    {
        get { return eleDef; }
        set { eleDef = value; }
    }
    private ObscuredFloat ligDef; //光元素抗性
    public ObscuredFloat LigDef
    {
        get { return ligDef; }
        set { ligDef = value; }
    }
    private ObscuredFloat darDef; //暗元素抗性
    public ObscuredFloat DarDef
    {
        get { return darDef; }
        set { darDef = value; }
    }
    /// <summary>
    /// Has key cases in Set, SetAdd and Get, but Copy does not assign it.
    /// </summary>
    private ObscuredFloat weight;    //重量
    public ObscuredFloat Weight
    {
        get { return weight; }
        set { weight = value; }
    }
    /// <summary>
    /// Shield, MaxShield, Immune and PysImmune have no case in Set, SetAdd or Get, so keyed access
    /// to them goes to the virtual hooks; of these four, only Shield has entries in the label and
    /// value tables.
    /// </summary>
    private ObscuredFloat shield;    //护盾
    public ObscuredFloat Shield
    {
        get { return shield; }
        set { shield = value; }
    }
    private ObscuredFloat maxShield;    //护盾
    public ObscuredFloat MaxShield
    {
        get { return maxShield; }
        set { maxShield = value; }
    }
    private ObscuredFloat immune;    //减伤比
    public ObscuredFloat Immune
    {
        get { return immune; }
        set { immune = value; }
    }
    private ObscuredFloat pysImmune; //物理免伤
    public ObscuredFloat PysImmune
    {
        get { return pysImmune; }
        set { pysImmune = value; }
    }
    /// <summary>
    /// Adds v to the stat named by types by reading and writing its property, so additions to Hp
    /// and Mp are clamped: with MaxHp 200 and Hp 180, adding 50 leaves Hp at 200 and CurHp at 1. A
    /// negative v subtracts.
    /// </summary>
    public void SetAdd(AttrType types, ObscuredFloat v)
    {
        switch (types)
        {
            case AttrType.Str:
                Str += v;
                break;
            case AttrType.Agi:
                Agi += v;
                break;
            case AttrType.Sta:
                Sta += v;
                break;
            case AttrType.Elem:
                Elem += v;
                break;
            case AttrType.Hp:
                // The sum goes back through the Hp setter, so it is converted by MathTool.toInt
                // and bounded by MaxHp just like a direct write.
                Hp += v;
                break;
            case AttrType.Mp:
                Mp += v;
                break;
            case AttrType.Atk:
                Atk += v;
                break;
            case AttrType.Def:
                Def += v;
                break;
            case AttrType.Acc:
                Acc += v;
                break;
            case AttrType.Dod:
                Dod += v;
                break;
            case AttrType.ElemAdd:
                ElemAdd += v;
                break;
            case AttrType.AtkSpd:
                AtkSpd += v;
                break;
            case AttrType.Cthr:
                Cthr += v;
                break;
            case AttrType.Cthd:
                Cthd += v;
                break;
            case AttrType.MoSpd:
                MoSpd += v;
                break;
            case AttrType.HpRes:
                HpRes += v;
                break;
            case AttrType.MpRes:
                MpRes += v;
                break;
            case AttrType.CodAc:
                CodAc += v;
                break;
            case AttrType.FirAtk:
                FirAtk += v;
                break;
            case AttrType.IceAtk:
                IceAtk += v;
                break;
            case AttrType.PoiAtk:
                PoiAtk += v;
                break;
            case AttrType.EleAtk:
                EleAtk += v;
                break;
            case AttrType.LigAtk:
                LigAtk += v;
                break;
            case AttrType.DarAtk:
                DarAtk += v;
                break;
            case AttrType.FirDef:
                FirDef += v;
                break;
            case AttrType.IceDef:
                IceDef += v;
                break;
            case AttrType.PoiDef:
                PoiDef += v;
                break;
            case AttrType.EleDef:
                EleDef += v;
                break;
            case AttrType.LigDef:
                LigDef += v;
                break;
            case AttrType.DarDef:
                DarDef += v;
                break;
            case AttrType.Weight:
                Weight += v;
                break;
            // Any key without a case here, Shield included, goes to AddSetAdd, which does nothing
            // in this class unless a subclass overrides it.
            default:
                AddSetAdd(types, v);
                break;
        }
    }
    /// <summary>
    /// Overwrites one stat by key. Writing Hp or Mp here runs the same clamping as the property,
    /// and neither maximum has a key case, so set MaxHp or MaxMp through its property first.
    /// </summary>
    public void Set(AttrType types, ObscuredFloat v)
    {
        switch (types)
        {
            case AttrType.Str:
                Str = v;
                break;
            case AttrType.Agi:
                Agi = v;
                break;
            case AttrType.Sta:
                Sta = v;
                break;
            case AttrType.Elem:
                Elem = v;
                break;
            case AttrType.Hp:
                Hp = v;
                break;
            case AttrType.Mp:
                Mp = v;
                break;
            case AttrType.Atk:
                Atk = v;
                break;
            case AttrType.Def:
                Def = v;
                break;
            case AttrType.Acc:
                Acc = v;
                break;
            case AttrType.Dod:
                Dod = v;
                break;
            case AttrType.ElemAdd:
                ElemAdd = v;
                break;
            case AttrType.AtkSpd:
                AtkSpd = v;
                break;
            case AttrType.Cthr:
                Cthr = v;
                break;
            case AttrType.Cthd:
                Cthd = v;
                break;
            case AttrType.MoSpd:
                MoSpd = v;
                break;
            case AttrType.HpRes:
                HpRes = v;
                break;
            case AttrType.MpRes:
                MpRes = v;
                break;
            case AttrType.CodAc:
                CodAc = v;
                break;
            case AttrType.FirAtk:
                FirAtk = v;
                break;
            case AttrType.IceAtk:
                IceAtk = v;
                break;
            case AttrType.PoiAtk:
                PoiAtk = v;
                break;
            case AttrType.EleAtk:
                EleAtk = v;
                break;
            case AttrType.LigAtk:
                LigAtk = v;
                break;
            case AttrType.DarAtk:
                DarAtk = v;
                break;
            case AttrType.FirDef:
                FirDef = v;
                break;
            case AttrType.IceDef:
                IceDef = v;
                break;
            case AttrType.PoiDef:
                PoiDef = v;
                break;
            case AttrType.EleDef:
                EleDef = v;
                break;
            case AttrType.LigDef:
                LigDef = v;
                break;
            case AttrType.DarDef:
                DarDef = v;
                break;
            case AttrType.Weight:
                Weight = v;
                break;
            default:
                // Unhandled keys go to AddSet, which does nothing in this class.
                AddSet(types, v);
                break;
        }
    }
    /// <summary>
    /// Returns the stat for a key; keys with no case take their result from AddGet, which yields 0
    /// in this class, so an unknown key reads as zero instead of failing.
    /// </summary>
    public ObscuredFloat Get(AttrType types)
    {
        switch (types)
        {
            case AttrType.Str:
                return Str;
            case AttrType.Agi:
                return Agi;
            case AttrType.Sta:
                return Sta;
            case AttrType.Elem:
                return Elem;
            case AttrType.Hp:
                return Hp;
            case AttrType.Mp:
                return Mp;
            case AttrType.Atk:
                return Atk;
            case AttrType.Def:
                return Def;
            case AttrType.Acc:
                return Acc;
            case AttrType.Dod:
                return Dod;
            case AttrType.ElemAdd:
                return ElemAdd;
            case AttrType.AtkSpd:
                return AtkSpd;
            case AttrType.Cthr:
                return Cthr;
            case AttrType.Cthd:
                return Cthd;
            case AttrType.MoSpd:
                return MoSpd;
            case AttrType.HpRes:
                return HpRes;
            case AttrType.MpRes:
                return MpRes;
            case AttrType.CodAc:
                return CodAc;
            case AttrType.FirAtk:
                return FirAtk;
            case AttrType.IceAtk:
                return IceAtk;
            case AttrType.PoiAtk:
                return PoiAtk;
            case AttrType.EleAtk:
                return EleAtk;
            case AttrType.LigAtk:
                return LigAtk;
            case AttrType.DarAtk:
                return DarAtk;
            case AttrType.FirDef:
                return FirDef;
            case AttrType.IceDef:
                return IceDef;
            case AttrType.PoiDef:
                return PoiDef;
            case AttrType.EleDef:
                return EleDef;
            case AttrType.LigDef:
                return LigDef;
            case AttrType.DarDef:
                return DarDef;
            case AttrType.Weight:
                return Weight;
            default:
                return AddGet(types);
        }
    }
    /// <summary>
    /// Builds the display label for a key by calling the static TypeGetName table with the same
    /// key, so for every listed key the result equals TypeGetName(types).
    /// </summary>
    public string GetName(AttrType types)
    {
        string a = string.Empty;
        switch (types)
        {
            case AttrType.Str:
                a = TypeGetName(AttrType.Str);
                break;
            case AttrType.Agi:
                a = TypeGetName(AttrType.Agi);
                break;
            case AttrType.Sta:
                a = TypeGetName(AttrType.Sta);
                break;
            case AttrType.Elem:
                a = TypeGetName(AttrType.Elem);
                break;
            case AttrType.Hp:
                a = TypeGetName(AttrType.Hp);
                break;
            case AttrType.Mp:
                a = TypeGetName(AttrType.Mp);
                break;
            case AttrType.Atk:
                a = TypeGetName(AttrType.Atk);
                break;
            case AttrType.Def:
                a = TypeGetName(AttrType.Def);
                break;
            case AttrType.Acc:
                a = TypeGetName(AttrType.Acc);
                break;
            case AttrType.Dod:
                a = TypeGetName(AttrType.Dod);
                break;
            case AttrType.ElemAdd:
                a = TypeGetName(AttrType.ElemAdd);
                break;
            case AttrType.AtkSpd:
                a = TypeGetName(AttrType.AtkSpd);
                break;
            case AttrType.Cthr:
                a = TypeGetName(AttrType.Cthr);
                break;
            case AttrType.Cthd:
                a = TypeGetName(AttrType.Cthd);
                break;
            case AttrType.MoSpd:
                a = TypeGetName(AttrType.MoSpd);
                break;
            case AttrType.HpRes:
                a = TypeGetName(AttrType.HpRes);
                break;
            case AttrType.MpRes:
                a = TypeGetName(AttrType.MpRes);
                break;
            case AttrType.CodAc:
                a = TypeGetName(AttrType.CodAc);
                break;
            case AttrType.FirAtk:
                a = TypeGetName(AttrType.FirAtk);
                break;
            case AttrType.IceAtk:
                a = TypeGetName(AttrType.IceAtk);
                break;
            case AttrType.PoiAtk:
                a = TypeGetName(AttrType.PoiAtk);
                break;
            case AttrType.EleAtk:
                a = TypeGetName(AttrType.EleAtk);
                break;
            case AttrType.LigAtk:
                a = TypeGetName(AttrType.LigAtk);
                break;
            case AttrType.DarAtk:
                a = TypeGetName(AttrType.DarAtk);
                break;
            case AttrType.FirDef:
                a = TypeGetName(AttrType.FirDef);
                break;
            case AttrType.IceDef:
                a = TypeGetName(AttrType.IceDef);
                break;
            case AttrType.PoiDef:
                a = TypeGetName(AttrType.PoiDef);
                break;
            case AttrType.EleDef:
                a = TypeGetName(AttrType.EleDef);
                break;
            case AttrType.LigDef:
                a = TypeGetName(AttrType.LigDef);
                break;
            case AttrType.DarDef:
                a = TypeGetName(AttrType.DarDef);
                break;
            case AttrType.Weight:
                a = TypeGetName(AttrType.Weight);
                break;
            // Shield has a label case here even though Set, SetAdd and Get send it to the hooks.
            case AttrType.Shield:
                a=TypeGetName(AttrType.Shield);
                break;
            default:
                AddGetName(types);
                break;
        }
        return a;
    }
        /// <summary>
        /// Formats a stat's current value for display by pairing each key with its field and
        /// handing both to TypeGetValueName, which picks the number format for that key; keys
        /// without a case get AddGetValue's result, an empty string in this class.
        /// </summary>
        public string GetValueName(AttrType types)
    {
        string a = string.Empty;
        switch (types)
        {
            case AttrType.Str:
                a=TypeGetValueName(AttrType.Str, Str);
                break;
            case AttrType.Agi:
                a=TypeGetValueName(AttrType.Agi, Agi);
                break;
            case AttrType.Sta:
                a=TypeGetValueName(AttrType.Sta, Sta);
                break;
            case AttrType.Elem:
                a=TypeGetValueName(AttrType.Elem, Elem);
                break;
            case AttrType.Hp:
                a=TypeGetValueName(AttrType.Hp, Hp);
                break;
            case AttrType.Mp:
                a=TypeGetValueName(AttrType.Mp, Mp);
                break;
            case AttrType.Atk:
                a=TypeGetValueName(AttrType.Atk, Atk);
                break;
            case AttrType.Def:
                a=TypeGetValueName(AttrType.Def, Def);
                break;
            case AttrType.Acc:
                a=TypeGetValueName(AttrType.Acc, Acc);
                break;
            case AttrType.Dod:
                a=TypeGetValueName(AttrType.Dod, Dod);
                break;
            case AttrType.ElemAdd:
                a=TypeGetValueName(AttrType.ElemAdd, ElemAdd);
                break;
            case AttrType.AtkSpd:
                a=TypeGetValueName(AttrType.AtkSpd, AtkSpd);
                break;
            case AttrType.Cthr:
                a=TypeGetValueName(AttrType.Cthr, Cthr);
                break;
            case AttrType.Cthd:
                a=TypeGetValueName(AttrType.Cthd, Cthd);
                break;
            case AttrType.MoSpd:
                // This row passes AddMoSpd, not MoSpd, so the movement speed shown is the value
                // held in AddMoSpd.
                a=TypeGetValueName(AttrType.MoSpd, AddMoSpd);
                break;
            case AttrType.HpRes:
                a=TypeGetValueName(AttrType.HpRes, HpRes);
                break;
            case AttrType.MpRes:
                a=TypeGetValueName(AttrType.MpRes, MpRes);
                break;
            case AttrType.CodAc:
                a=TypeGetValueName(AttrType.CodAc, CodAc);
                break;
            case AttrType.FirAtk:
                a=TypeGetValueName(AttrType.FirAtk, FirAtk);
                break;
            case AttrType.IceAtk:
                a=TypeGetValueName(AttrType.IceAtk, IceAtk);
                break;
            case AttrType.PoiAtk:
                a=TypeGetValueName(AttrType.PoiAtk, PoiAtk);
                break;
            case AttrType.EleAtk:
                a=TypeGetValueName(AttrType.EleAtk, EleAtk);
                break;
            case AttrType.LigAtk:
                a=TypeGetValueName(AttrType.LigAtk, LigAtk);
                break;
            case AttrType.DarAtk:
                a=TypeGetValueName(AttrType.DarAtk, DarAtk);
                break;
            case AttrType.FirDef:
                a=TypeGetValueName(AttrType.FirDef, FirDef);
                break;
            case AttrType.IceDef:
                a=TypeGetValueName(AttrType.IceDef, IceDef);
                break;
            case AttrType.PoiDef:
                a=TypeGetValueName(AttrType.PoiDef, PoiDef);
                break;
            case AttrType.EleDef:
                a=TypeGetValueName(AttrType.EleDef, EleDef);
                break;
            case AttrType.LigDef:
                a=TypeGetValueName(AttrType.LigDef, LigDef);
                break;
            case AttrType.DarDef:
                a=TypeGetValueName(AttrType.DarDef, DarDef);
                break;
            case AttrType.Weight:
                a=TypeGetValueName(AttrType.Weight, Weight);
                break;
            case AttrType.Shield:
                // Shield gets a formatted value here, although Get has no Shield case.
                a=TypeGetValueName(AttrType.Shield, Shield);
                break;
            default:
                a=AddGetValue(types);
                break;
        }
        return a;
    }
    /// <summary>
    /// Static label lookup that needs no instance; a key without a case returns an empty string.
    /// </summary>
    public static string TypeGetName(AttrType types)
    {
            string a = string.Empty;
        switch (types)
        {
            case AttrType.Str:
                a="力量";
                break;
            case AttrType.Agi:
                a="敏捷";
                break;
            case AttrType.Sta:
                a="体力";
                break;
            case AttrType.Elem:
                a="智力";
                break;
            case AttrType.Hp:
                a="生命值";
                break;
            case AttrType.Mp:
                a="能量";
                break;
            case AttrType.Atk:
                a="攻击力";
                break;
            case AttrType.Def:
                a="防御力";
                break;
            case AttrType.Acc:
                a="命中等级";
                break;
            case AttrType.Dod:
                a="闪避等级";
                break;
            case AttrType.ElemAdd:
                a="元素伤害加成";
                break;
            case AttrType.AtkSpd:
                a="攻击速度";
                break;
            case AttrType.Cthr:
                a="暴击几率";
                break;
            case AttrType.Cthd:
                a="暴击伤害";
                break;
            case AttrType.MoSpd:
                a="移动速度";
                break;
            case AttrType.HpRes:
                a="回血加成";
                break;
            case AttrType.MpRes:
                a="能量恢复";
                break;
            case AttrType.CodAc:
                a="冷却加速";
                break;
            case AttrType.FirAtk:
                a="火元素攻击";
                break;
            case AttrType.IceAtk:
                a="冰元素攻击";
                break;
            case AttrType.PoiAtk:
                a="毒元素攻击";
                break;
            case AttrType.EleAtk:
                a="电元素攻击";
                break;
            case AttrType.LigAtk:
                a="光元素攻击";
                break;
            case AttrType.DarAtk:
                a="暗元素攻击";
                break;
            case AttrType.FirDef:
                a="火元素抗性";
                break;
            case AttrType.IceDef:
                a="冰元素抗性";
                break;
            case AttrType.PoiDef:
                a="毒元素抗性";
                break;
            case AttrType.EleDef:
                a="电元素抗性";
                break;
            case AttrType.LigDef:
                a="光元素抗性";
                break;
            case AttrType.DarDef:
                a="暗元素抗性";
                break;
            case AttrType.Weight:
                a="重量";
                break;
            case AttrType.Shield:
                a="护盾";
                break;
            default:
                break;
        }
        return a;
    }
    /// <summary>
    /// Static formatter that picks how each stat is written. Flat stats such as Str, Hp, Atk, the
    /// elemental values, HpRes, MpRes, Weight and Shield go through ObscuredTool.toString with 0 as
    /// the second argument. ElemAdd, AtkSpd, Cthr, Cthd, MoSpd and CodAc go through
    /// ObscuredTool.toPercentage with 2. Keys without a case return an empty string.
    /// </summary>
    public static string TypeGetValueName(AttrType types, ObscuredFloat v)
    {
            string a = string.Empty;
        switch (types)
        {
            case AttrType.Str:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.Agi:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.Sta:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.Elem:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.Hp:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.Mp:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.Atk:
                a = ObscuredTool.toString(v,0);
                break;
            case AttrType.Def:
                a = ObscuredTool.toString(v,0);
                break;
            case AttrType.Acc:
                // Acc and Dod are scaled by 100 and then formatted by StringTool rather than
                // ObscuredTool, so a stored 0.35 is passed on as 35.
                a=StringTool.toString((float)v*100,0);
                break;
            case AttrType.Dod:
                a=StringTool.toString((float)v*100,0);
                break;
            case AttrType.ElemAdd:
                // Percentage rows pass the stored value unscaled, unlike Acc and Dod, and leave
                // any scaling to ObscuredTool.toPercentage.
                a=ObscuredTool.toPercentage(v,2);
                break;
            case AttrType.AtkSpd:
                a=ObscuredTool.toPercentage(v,2);
                break;
            case AttrType.Cthr:
                a=ObscuredTool.toPercentage(v,2);
                break;
            case AttrType.Cthd:
                a=ObscuredTool.toPercentage(v,2);
                break;
            case AttrType.MoSpd:
                a=ObscuredTool.toPercentage(v,2);
                break;
            case AttrType.HpRes:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.MpRes:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.CodAc:
                a=ObscuredTool.toPercentage(v,2);
                break;
            case AttrType.FirAtk:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.IceAtk:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.PoiAtk:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.EleAtk:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.LigAtk:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.DarAtk:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.FirDef:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.IceDef:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.PoiDef:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.EleDef:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.LigDef:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.DarDef:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.Weight:
                a=ObscuredTool.toString(v,0);
                break;
            case AttrType.Shield:
                a=ObscuredTool.toString(v,0);
                break;
            default:
                break;
        }
        return a;
    }
    /// <summary>
    /// Fallback for GetValueName on keys it does not list; returns an empty string.
    /// </summary>
    protected string AddGetValue(AttrType types)
    {
        return string.Empty;
    }
    /// <summary>
    /// Hook a subclass can override to supply labels for keys this class does not list.
    /// </summary>
    protected virtual string AddGetName(AttrType types)
    {
        return string.Empty;
    }
    /// <summary>
    /// Hooks for subclasses that hold more stats: SetAdd and Set forward the keys they do not
    /// handle, and in this class both hooks do nothing, so such writes are dropped without any
    /// error.
    /// </summary>
    protected virtual void AddSetAdd(AttrType types, ObscuredFloat v) { }
    protected virtual void AddSet(AttrType types, ObscuredFloat v) { }
    /// <summary>
    /// Fallback read for Get and both indexers; returns 0 for every unhandled key unless a subclass
    /// overrides it.
    /// </summary>
    protected virtual ObscuredFloat AddGet(AttrType types)
    {
        return 0;
    }
    /// <summary>
    /// Casts the integer straight to AttrType with no range check; a number with no matching case
    /// falls through to the hooks, so in this class it reads 0 and ignores writes.
    /// </summary>
    public ObscuredFloat this[int index]
    {
        get { return Get((AttrType)index); }
        set { Set((AttrType)index, value); }
    }
    /// <summary>
    /// Routes through the same Get and Set as the integer indexer, so attr[AttrType.Hp] = x clamps
    /// exactly like writing the Hp property.
    /// </summary>
    public ObscuredFloat this[AttrType index]
    {
        get { return Get(index); }
        set { Set(index, value); }
    }
    /// <summary>
    /// Builds one summary string in which each key adds its label, a colon, its formatted value and
    /// two spaces, in enum order.
    /// </summary>
    public string toString()
    {
        StringBuilder sb = new StringBuilder();
        // Walks AttrType values 0 through 31 by number, so the output depends on the enum's
        // numbering: a key numbered 32 or higher is not printed, and a number without a label or
        // value case adds only a colon and the spaces.
        for (int i = 0; i < 32; ++i)
        {
            AttrType a = (AttrType)i;
            // Each pair comes from GetName and GetValueName, so subclass label hooks and the
            // AddMoSpd display rule apply here as well.
            sb.Append(GetName(a)); sb.Append(":"); sb.Append(GetValueName(a)); sb.Append("  ");
        }
        return sb.ToString();
    }
    /// <summary>
    /// Writes this holder's stats onto an existing Attr whose members are assigned directly, so
    /// ToValue must not be null. Weight, AddMoSpd, Immune and PysImmune are not assigned, so the
    /// target keeps its own values for those.
    /// </summary>
    public void Copy(ref Attr ToValue)
    {
        // Primary stats have plain setters, so the order of these four assignments does not
        // matter.
        ToValue.Str = Str; ToValue.Agi = Agi; ToValue.Sta = Sta; ToValue.Elem = Elem;
        // MaxHp is set before Hp, so its clamping uses the copied MaxHp. The CurHp
        // copy that follows then overwrites whatever ratio that setter computed.
        ToValue.MaxHp = MaxHp;ToValue.Hp = Hp;ToValue.CurHp = CurHp;ToValue.Shield = Shield;ToValue.MaxShield = MaxShield;
        // Mp follows the same order: the clamp uses the copied MaxMp, and CurMp is copied last,
        // so this holder's ratio is the one that stays.
        ToValue.MaxMp = MaxMp; ToValue.Mp = Mp;ToValue.CurMp = CurMp;
        // The remaining stats have plain setters and carry over unchanged; only the health and
        // energy group above depends on order.
        ToValue.Atk = Atk; ToValue.Def = Def; ToValue.Acc = Acc;
        ToValue.Dod = Dod;
        ToValue.ElemAdd = ElemAdd; ToValue.AtkSpd = AtkSpd; ToValue.Cthr = Cthr; ToValue.Cthd = Cthd; ToValue.MoSpd = MoSpd;
        ToValue.HpRes = HpRes;
        ToValue.MpRes = MpRes;
        ToValue.CodAc = CodAc;
        ToValue.FirAtk = FirAtk; ToValue.IceAtk = IceAtk; ToValue.PoiAtk = PoiAtk; ToValue.EleAtk = EleAtk; ToValue.LigAtk = LigAtk; ToValue.DarAtk = DarAtk;
        // Elemental resistances are the last values written; nothing after this step recomputes
        // CurHp or CurMp, so the ratios copied above stay as copied.
        ToValue.FirDef = FirDef; ToValue.IceDef = IceDef; ToValue.PoiDef = PoiDef; ToValue.EleDef = EleDef; ToValue.LigDef = LigDef; ToValue.DarDef = DarDef;
    }
}

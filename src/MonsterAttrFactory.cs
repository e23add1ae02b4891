/*
 * Builds a monster's attributes. The constructor takes the attribute object from the builder and
 * sets its id from the game manager's ID. InitArr then copies that id's CSV row into the base
 * attributes, and CountMonsterAttr derives the current attributes from them using the distance
 * factor, layer number and tower config. InitArr must run first, because the calculation reads
 * m_Data and m_BaseAttr. RangDef is separate: it picks which of three defence slots are active for
 * a layer.
 */
using System.Collections.Generic;
using UnityEngine;
using CSV;

/// <summary>
/// 敌人属性工厂，用以生成敌人属性。
/// </summary>
public class MonsterAttrFactory : AttrFactory
{
    public MonsterAttr m_RoleAttr;

    //怪物的属性生成
    public MonsterAttrFactory(MonsterAttrBuilder pa)
    {
        // The builder's attribute must be a MonsterAttr; otherwise the as cast gives null and the
        // next line throws a NullReferenceException.
        m_RoleAttr = pa.m_RoleAttr as MonsterAttr;
        m_RoleAttr.m_Id = StringTool.toString(pa.m_gameManager.ID);
        Init();
    }

    public void Init()
    {
        InitArr(m_RoleAttr.m_Id);
        CountMonsterAttr();
    }

    //初始化属性，BaseAttr即为csv表格数据
    public void InitArr(string id)
    {
        // The row is also kept in m_Data, because CountMonsterAttr takes its growth coefficients
        // (HpAdd, FirDefAdd and so on) from it.
        EnemAttr.line tem = EnemAttr.getline(id);
        m_RoleAttr.m_Data = tem;
        Attr baseAttr = m_RoleAttr.m_BaseAttr;

        baseAttr.Hp = tem.Hp;
        baseAttr.Atk = tem.Atk;
        baseAttr.Def = tem.Def;
        baseAttr.Acc = tem.Acc;
        baseAttr.Dod = tem.Dod;
        baseAttr.AtkSpd = tem.AtkSpd;
        baseAttr.Cthr = tem.Cthr;
        baseAttr.Cthd = tem.Cthd;
        baseAttr.MoSpd = tem.MoSpd;
        baseAttr.HpRes = tem.HpRes;
        baseAttr.FirAtk = tem.FirAtk;
        baseAttr.IceAtk = tem.IceAtk;
        baseAttr.PoiAtk = tem.PoiAtk;
        baseAttr.EleAtk = tem.EleAtk;
        baseAttr.LigAtk = tem.LigAtk;
        baseAttr.DarAtk = tem.DarAtk;
        baseAttr.FirDef = tem.FirDef;
        baseAttr.IceDef = tem.IceDef;
        baseAttr.PoiDef = tem.PoiDef;
        baseAttr.EleDef = tem.EleDef;
        baseAttr.LigDef = tem.LigDef;
        baseAttr.DarDef = tem.DarDef;
        baseAttr.Weight = tem.Weight;
        baseAttr.Immune = tem.Immune;
        baseAttr.PysImmune = tem.PysImmune;
    }

    //数值计算
    private void CountMonsterAttr()
    {
        float distanceNum = m_RoleAttr.m_DisNum;//距离系数
        int layerNum = m_RoleAttr.m_LayerNum;//层数系数
        float roleAtrBase = CustomVars.Instance.TOWER_CONFIG.ArrBase;//100层后的基础属性系数
        float roleAtrSuper = CustomVars.Instance.TOWER_CONFIG.ArrSuper;//100层后的额外属性系数
        int interLayer = CustomVars.Instance.TOWER_CONFIG.InterLayer;//变化层数
        int beginLayer = CustomVars.Instance.TOWER_CONFIG.DefBeginLayer;//防御力开启层数
        int weaponDifficulty = 0;
        Attr baseAttr = m_RoleAttr.m_BaseAttr;//原始属性
        Attr attr = m_RoleAttr.m_CurAttr;//计算完成的结果
        EnemAttr.line tem = m_RoleAttr.m_Data;
        // A missing tower row is replaced by a default line, so the tower terms below read from
        // that line instead of dereferencing null.
        TowerInfo.line towerattr = m_RoleAttr.m_towerAttr ?? new TowerInfo.line();

        float baseAll;
        if (layerNum > 100) 
        {
            // This is float division, so an InterLayer of zero yields infinity rather than an
            // exception. For example, with ArrBase 2, ArrSuper 0.5, InterLayer 10 and layer 120,
            // baseAll is 2 + 0.5*20/10 = 3.
            baseAll = roleAtrBase + roleAtrSuper * (layerNum - 100) / interLayer;
        }
        else
        {
            // For example, at layer 10 with a tower baseAll of 0.05, the result is 1 + 10*0.05 =
            // 1.5.
            baseAll = 1 + layerNum * (towerattr.baseAll);
        }

        Dictionary<string, int> curDef = null;
        // Below the start layer curDef stays null, and every defence multiplier below falls back
        // to 1.
        if (layerNum >= beginLayer)
            curDef = GameUtils.CurDef;

        // weaponDifficulty is 0, so the difficulty factor is 1. With Hp 100, HpAdd 0.1, distance 2
        // and layer 3, Hp is 100*(1+0.2+0.3)*baseAll = 150*baseAll.
        attr.Hp = baseAttr.Hp * (1 + tem.HpAdd * distanceNum + tem.HpAdd * layerNum) * (1 + weaponDifficulty * 0.05f) * baseAll;
        attr.MaxHp = baseAttr.Hp * (1 + tem.HpAdd * distanceNum + tem.HpAdd * layerNum) * (1 + weaponDifficulty * 0.05f) * baseAll;
        attr.Atk = baseAttr.Atk * (1 + tem.AtkAdd * distanceNum + tem.AtkAdd * layerNum) * (1 + weaponDifficulty * 0.05f) * baseAll;
        // Def grows only with distance; it is not multiplied by baseAll.
        attr.Def = baseAttr.Def * (1 + tem.DefAdd * distanceNum) * (1 + weaponDifficulty * 0.01f);
        // By precedence, the difficulty factor multiplies only the distance term, not the base
        // value.
        attr.Acc = baseAttr.Acc + tem.AccAdd * distanceNum * (1 + weaponDifficulty * 0.01f);
        attr.Dod = baseAttr.Dod + tem.DodAdd * distanceNum * (1 + weaponDifficulty * 0.01f);
        attr.AtkSpd = baseAttr.AtkSpd + tem.AtkSpdAdd * distanceNum * (1 + weaponDifficulty * 0.01f);
        attr.Cthr = baseAttr.Cthr + tem.CthrAdd * distanceNum * (1 + weaponDifficulty * 0.01f);
        attr.Cthd = baseAttr.Cthd + tem.CthdAdd * distanceNum * (1 + weaponDifficulty * 0.03f);
        attr.MoSpd = baseAttr.MoSpd + tem.MoSpdAdd * distanceNum * (1 + weaponDifficulty * 0.03f);

        attr.FirAtk = baseAttr.FirAtk + tem.FirAtkAdd * distanceNum;
        attr.IceAtk = baseAttr.IceAtk + tem.IceAtkAdd * distanceNum;
        attr.PoiAtk = baseAttr.PoiAtk + tem.PoiAtkAdd * distanceNum;
        attr.EleAtk = baseAttr.EleAtk + tem.EleAtkAdd * distanceNum;
        attr.LigAtk = baseAttr.LigAtk + tem.LigAtkAdd * distanceNum;
        attr.DarAtk = baseAttr.DarAtk + tem.DarAtkAdd * distanceNum;

        //传入当前关卡的防御属性值
        attr.FirDef = (curDef == null ? 1 : curDef["33"]) * baseAttr.FirDef * (1 + layerNum * tem.FirDefAdd) + (curDef == null ? 1 : curDef["33"]) * towerattr.FirDef * baseAll + tem.FirDefAdd * distanceNum;
        attr.IceDef = (curDef == null ? 1 : curDef["11"]) * baseAttr.IceDef * (1 + layerNum * tem.IceDefAdd) + (curDef == null ? 1 : curDef["11"]) * towerattr.IceDef * baseAll + tem.IceDefAdd * distanceNum;
        attr.PoiDef = (curDef == null ? 1 : curDef["22"]) * baseAttr.PoiDef * (1 + layerNum * tem.PoiDefAdd) + (curDef == null ? 1 : curDef["22"]) * towerattr.PoiDef * baseAll + tem.PoiDefAdd * distanceNum;
        attr.EleDef = baseAttr.EleDef * (1 + layerNum * tem.EleDefAdd) + towerattr.EleDef * baseAll + tem.EleDefAdd * distanceNum;
        attr.LigDef = baseAttr.LigDef * (1 + layerNum * tem.LigDefAdd) + towerattr.LigDef * baseAll + tem.LigDefAdd * distanceNum;
        attr.DarDef = baseAttr.DarDef * (1 + layerNum * tem.DarDefAdd) + towerattr.DarDef * baseAll + tem.DarDefAdd * distanceNum;
        attr.Weight = baseAttr.Weight;
        // Immunities add the CSV value and the tower value.
        attr.Immune = (float)baseAttr.Immune + (float)towerattr.Immune;
        attr.PysImmune = (float)baseAttr.PysImmune + (float)towerattr.PysImmune;
    }

    public void AddAttr(int id, float v, bool isRatio)
    {
    }


    /// <summary>
    /// Returns three 0/1 flags. ThreeDefLayer and TwoDefLayer must each hold at least two entries,
    /// a start and an end. An end of 0 in ThreeDefLayer removes the upper bound.
    /// </summary>
    public List<int> RangDef(int curLay)
    {
        List<int> threeLay = CustomVars.Instance.TOWER_CONFIG.ThreeDefLayer;
        List<int> twoLay = CustomVars.Instance.TOWER_CONFIG.TwoDefLayer;
        List<int> defListAll = new List<int>() { 1, 1, 1 };
        if (curLay >= threeLay[0] && (threeLay[1] == 0 || curLay <= threeLay[1]))
        {
            return defListAll;
        }
        else if (curLay >= twoLay[0] && curLay <= twoLay[1])
        {
            // In the two-defence range, the slot picked by GameUtils.Range(0, 2) is cleared.
            defListAll[GameUtils.Range(0, 2)] = 0;
            return defListAll;
        }
        else
        {
            // Outside both ranges, all flags are cleared and then one picked slot is set back to
            // 1.
            for (int i = 0; i < defListAll.Count; i++)
            {
                defListAll[i] = 0;
            }
            defListAll[GameUtils.Range(0, 2)] = 1;
            return defListAll;
        }
    }
}

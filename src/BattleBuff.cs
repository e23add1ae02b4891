/*
 * Holds one role's active buff logic objects and ticks each of them every frame with Time.time.
 * AddBuff builds data from the buff id, checks the immunity and tag rules, then creates the logic
 * class that matches the table's buff type and appends it. Each addition is a new entry and is not
 * merged with an existing buff of the same id. The removal methods go through the logic's Close,
 * which calls back into RemoveBuff.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UniRx;
using UnityEngine;


/// <summary>
/// 战斗buff 状态机 已添加
/// </summary>
[RequireComponent(typeof(Role))]
public class BattleBuff : MonoBehaviour
{
    public Role role
    {
        get;
        set;
    }

    public List<BaseBuffLogic> buffs = new List<BaseBuffLogic>();

    public static bool isdebug
    {
        get
        {
            return DebugUI.battleBuff;
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        var curTime = Time.time;
        for (int i = 0; i < buffs.Count; i++)
        {
            buffs[i].Update(curTime);
        }
    }

    /// <summary>
    /// 战斗状态或者道具技能等附带的BUF状态
    /// </summary>
    /// <param name="id">Id.</param>
    public void AddBuff(int id)
    {
        var dad = transform;
        debug.log(isdebug, "添加Buff", dad.name);

        var data = BaseBuffData.GetBuffData(StringTool.toString(id), role);
        if (!CheckAndProcessBuffSign(data))
        {
            return;
        }

        BaseBuffLogic bf = CreateBuff(data);
        buffs.Add(bf);

    }

    public void ClearAllBuffs()
    {
        debug.log(isdebug, "删除全部buff", transform.name);
        OnDestroy();
    }


    /// <summary>
    /// 自己是否包含有sign类型BUFF
    /// </summary>
    /// <returns><c>true</c>, if stateal sign was buffed, <c>false</c> otherwise.</returns>
    /// <param name="sign">Sign.</param>
    public bool BattleCheckSigns(BuffSignType sign)
    {
        return FinData(sign) != null;
    }

    BaseBuffLogic FinData(string id)
    {
        for (int i = 0; i < buffs.Count; i++)
        {
            if (buffs[i].data.id == id)
            {
                return buffs[i];
            }
        }
        return null;
    }

    public BaseBuffLogic FinData(BuffSignType id)
    {
        for (int i = 0; i < buffs.Count; i++)
        {
            // Matches any shared bit, so a buff carrying extra tags is still found.
            if ((buffs[i].data.buffSign & id) != 0)
            {
                return buffs[i];
            }
        }
        return null;
    }

    public BaseBuffLogic CreateBuff(BaseBuffData data)
    {
        // Types other than the four listed keep the plain base logic, which only expires on its
        // timer.
        BaseBuffLogic buff = new BaseBuffLogic();

        switch ((BuffType)ObscuredTool.toEnum<BuffType>(data.Data.type))
        {
            case BuffType.Sustained:
                buff = new SustainBuffLogic();
                break;
            case BuffType.Interval:
                buff = new IntervalBuffLogic();
                break;
            case BuffType.NotHurt:
                buff = new NotHurtBuffLogic();
                break;
            case BuffType.MonitorProp:
                buff = new MonitorPropBuffLogic();
                break;
        }
        buff.Init(data, role);

        return buff;
    }

    /// <summary>
    /// Close calls role.m_Buff.RemoveBuff before this Remove runs; List.Remove returns false when
    /// the entry is already gone, so the second removal has no further effect.
    /// </summary>
    public void RemoveBuff<T>(T buffLogic) where T : BaseBuffLogic
    {
        if (buffLogic != null)
        {
            debug.log(isdebug, "移除 buff : " + buffLogic.data.id, this.gameObject);
            buffLogic.Close();
            buffs.Remove(buffLogic);
        }
    }

    public void RemoveBuff(int id)
    {
        BaseBuffLogic buff = FinData(StringTool.toString(id));
        if (buff != null)
        {
            debug.log(isdebug, "移除 buff : " + buff.data.id, this.gameObject);
            buff.Close();
            buffs.Remove(buff);
        }
    }

    void OnDestroy()
    {
        int count = buffs.Count;
        // Walks backward because each Close can remove its own entry from buffs while the loop is
        // running.
        for (int i = count - 1; i >= 0; i--)
        {
            buffs[i].Close();
        }
        buffs.Clear();
    }

    /// <summary>
    /// 检测和处理 给了  免疫 suchas  unchanged  可驱散  speed 控制
    /// </summary>
    /// <returns><c>true</c>, if add was buffed, <c>false</c> otherwise.</returns>
    /// <param name="data">Data.</param>
    private bool CheckAndProcessBuffSign(BaseBuffData data)
    {
        // A new buff is refused when the role's battle immunity or any active buff's immunity
        // shares a bit with its tags, or when an active YourDaddy-tagged buff exists and the new
        // buff is not an increase.
        bool flag = true;
        BuffSignType curImmueSig = role.battleObj.immueSign;
        if ((curImmueSig & data.buffSign) != 0)
        {
            flag = false;
        }
        else
        {
            var cnt = buffs.Count;
            for (int i = 0; i < cnt; i++)
            {
                BaseBuffLogic buff = buffs[i];
                if ((buff.data.immueSign & data.buffSign) != 0 ||
                (((buff.data.buffSign & BuffSignType.YourDaddy) != 0) && !data.isIncrease))
                {
                    flag = false;
                    break;
                }
            }
        }

        if (flag)
        {
            // Once the new buff is accepted, active buffs it is immune to, or every non-increase
            // buff when it carries YourDaddy, are collected first and removed afterward, because
            // removal changes buffs.
            List<BaseBuffLogic> tempList = new List<BaseBuffLogic>();

            var cnt = buffs.Count;
            for (int i = 0; i < cnt; i++)
            {
                BaseBuffLogic buff = buffs[i];
                if ((data.immueSign & buff.data.buffSign) != 0 ||
                (((data.buffSign & BuffSignType.YourDaddy) != 0) && !buff.data.isIncrease))
                {
                    tempList.Add(buff);
                }
            }

            for (int i = 0; i < tempList.Count; i++)
            {
                RemoveBuff(tempList[i]);
            }
        }

        return flag;
    }

}

/*
 * Applies a buff only while one role attribute meets a condition from the buff's table row. Init
 * parses the condition, checks it once, then subscribes to changes of that attribute and checks
 * again on each change. AddAttr and ReduceAttr apply or revert the effect only when the state
 * changes. Timing is ignored, so the buff lasts until it is closed.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UniRx;
using UnityEngine;

/// <summary>
/// 按照监控属性来进行buff
/// </summary>
public class MonitorPropBuffLogic : BaseBuffLogic
{
    private Timer.TimerProc tp;
    private BaseBuffData m_data;
    private bool isAddAttr = false;
    private bool isReduceAttr = false;
    /// <summary>
    /// 监控属性buf条件说明 currAttr|OperatorType
    /// </summary>
    private string m_parameter;
    /// <summary>
    /// 条件监控
    /// </summary>
    CompositeDisposable m_disposable = new CompositeDisposable();

    public override void Init(BaseBuffData data, Role role)
    {
        base.Init(data, role);
        m_parameter  = data.Data.condition;
        this.Start();
    }

    /// <summary>
    /// 监控属性
    /// </summary>
    public void Start()
    {

        // The condition reads attrId|threshold|operator, with a 1-based attribute id.
        string[] vArr = StringTool.toSplit(m_parameter, '|');
        AttrType vAttrType =MathTool.toEnum<AttrType>(StringTool.toInt(vArr[0]) - 1);
        Role role = this.role;
        if (role)
        {
            //比较属性 operatorType
            float AttrValue = StringTool.toFloat(vArr[1]);
            float operatorType = StringTool.toInt(vArr[2]);//"1"//高于  >  "2"//低于  < "3"//等于 ==

            // HP and MP thresholds are fractions of the maximum: 0.3 with 200 max HP becomes 60,
            // so operator 2 holds while the value is below 60.
            if(vAttrType == AttrType.Hp)
            {
                AttrValue *= role.GetCurAttr().MaxHp;
            }
            else if(vAttrType == AttrType.Mp)
            {
                AttrValue *= role.GetCurAttr().MaxMp;
            }
              
            float pd = role.GetCurAttr().Get(vAttrType) - AttrValue;

            if ((operatorType == 1 && pd > 0) || (operatorType == 2 && pd < 0) || (operatorType == 3 && pd == 0))
            {
                this.AddAttr();

            }
            else
            {
                this.ReduceAttr();
            }


            m_disposable = new CompositeDisposable();

            // ObserveEveryValueChanged polls the value each frame and emits on change; the
            // subscription ends when the role is destroyed or when m_disposable is disposed.
            role.ObserveEveryValueChanged(b => b.GetCurAttr()[vAttrType])
            .Subscribe(bv =>
            {

                pd = (float)bv - AttrValue;
                if ((operatorType == 1 && pd > 0) || (operatorType == 2 && pd < 0) || (operatorType == 3 && pd == 0))
                {
                    this.AddAttr();

                }
                else
                {
                    this.ReduceAttr();
                }

            }).AddTo(role)
            .AddTo(m_disposable);

        }

    }

    public override void Dispose()
    {
        if (m_disposable != null)
        {
            m_disposable.Dispose();
        }
 
    }

    public void AddAttr()
    {
        if (!isAddAttr)
        {
            isAddAttr = true;
            data.Affect();
        }
    }

    public void ReduceAttr()
    {
        if(isAddAttr)
        {
            isAddAttr = false;
            data.Remove();
        }
 
    }

    public override void Update(float time)
    {

    }

    public override void Replace(float time, BaseBuffData data)
    {

    }

    /// <summary>
    /// base.Close runs Dispose, which ends the subscription before the effect is reverted, so no
    /// later change can apply it again.
    /// </summary>
    public override void Close()
    {
        base.Close();
        if(isAddAttr)
        {
            isAddAttr = false;
            data.Remove();
        }

        if (m_disposable != null)
        {
            m_disposable.Dispose();
        }
    }
}

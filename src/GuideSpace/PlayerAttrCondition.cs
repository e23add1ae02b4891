/*
 * Condition that waits for a hero attribute to compare in a given way with a target. The parameter
 * is "attr|value|qv". The attr field is 1-based and mapped to AttrType after subtracting 1. For Hp
 * and Mp, value is a fraction of the maximum. qv 1 needs the attribute above the target, 2 below
 * it, and 3 equal to it. The condition checks at once; otherwise it observes the attribute and
 * re-tests on every change.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UniRx;

namespace GuideSpace
{
    /// <summary>
    /// 监听主角某个属性达到某个值(key|qv)
    /// </summary>
    public class PlayerAttrCondition : Condition
    {
        CompositeDisposable m_disposable=new CompositeDisposable();

        public override void Start()
        {
            debug.log(isdebug, m_stepsId, "监听主角属性期望某个值", m_parameter);
            var data = StringTool.toSplit(m_parameter, '|');
            AttrType type = MathTool.toEnum<AttrType>(StringTool.toInt(data[0]) - 1);
            Player play = GameUtils.Hero;
            // Without a hero nothing is checked or observed, so the condition does not finish.
            if(play)
            {
                float val = StringTool.toFloat(data[1]);
                // Parsed as an int, so qv only ever holds whole numbers and the exact 1f, 2f and
                // 3f tests below can match.
                float qv = StringTool.toInt(data[2]);
                if (type == AttrType.Hp)
                {
                    // For example, with MaxHp 200 a value of 0.5 becomes 100, and qv 2 then
                    // finishes once Hp drops below 100.
                    val *= (float)play.GetCurAttr().MaxHp;
                }
                else if(type== AttrType.Mp)
                {
                    val *= (float)play.GetCurAttr().MaxMp;
                }
                //满足条件就不用监听了
                float dis= (float)play.GetCurAttr().Get(type) - val;
                if((qv== 1f&&dis > 0)|| (qv == 2f && dis < 0)|| (qv == 3f && dis ==0))
                {
                    Over();
                }
                else
                {
                    m_disposable = new CompositeDisposable();
                    // The subscription is tied both to the player object's lifetime and to
                    // m_disposable, so Dispose or the player's destruction ends it.
                    play.ObserveEveryValueChanged(_ => _.GetCurAttr()[type])
                        .Subscribe(bv => {
                            dis = (float)bv - val;
                            if ((qv == 1f && dis > 0) || (qv == 2f && dis < 0) || (qv == 3f && dis == 0))
                            {
                                m_disposable.Dispose();
                                Over();
                            }
                        }).AddTo(play)
                        .AddTo(m_disposable);
                }
            }
        }

        public override void Dispose()
        {
            if(m_disposable!=null)
                m_disposable.Dispose();
            
        }
    }
}

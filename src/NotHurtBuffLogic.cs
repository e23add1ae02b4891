/*
 * Applies a buff's effect once the role has gone interval seconds without a Beaten event, cancels
 * or reverts it whenever that event fires, and then starts waiting again.
 */
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;

/// <summary>
/// 非受伤类buff
/// </summary>
public class NotHurtBuffLogic : BaseBuffLogic
{
    private Timer.TimerProc tp;
    private BaseBuffData m_data;
    private bool isAddAttr = false;
    public override void Init(BaseBuffData data, Role role)
    {
        base.Init(data, role);
        vp_GlobalEvent.Register("Beaten", Beaten);
        isAddAttr = false;
        AddAttr();
    }



    private void AddAttr()
    {
        tp = Timer.Instance.Add((float)data.Data.interval, 1, () =>
        {
            if (!isAddAttr)
            {
                data.Affect();
                isAddAttr = true;
            }
            tp = null;
        });
    }

    /// <summary>
    /// A hit during the wait cancels the pending timer, and a hit after it reverts the effect;
    /// either way the wait restarts, so with an interval of 3 a hit at 10 s applies the effect at
    /// 13 s if no other hit follows.
    /// </summary>
    private void Beaten()
    {
        if(tp!=null)
        {
            Timer.Instance.Remove(tp);
        }
        else
        if (isAddAttr)
        {
            data.Remove();
            isAddAttr = false;
        }

        AddAttr();
    }


    public override void Update(float time)
    {

    }

    public override void Replace(float time, BaseBuffData data)
    {

    }

    public override void Dispose()
    {

    }

    public override void Close()
    {
        base.Close();
        vp_GlobalEvent.Unregister("Beaten", Beaten);
        if (tp != null)
        {
            Timer.Instance.Remove(tp);
            tp = null;
        }
    }
}

using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// 间隔型
/// </summary>
public class IntervalBuffLogic : BaseBuffLogic
{

    private float lastAffectTime;
    private bool _removed;

    public override void Init(BaseBuffData data, Role role)
    {
        base.Init(data, role);
        // 添加进去
        data.Add();
        lastAffectTime = Time.time;//重置生效时间

        _removed = false;
        // Affects again one frame later unless the buff was disposed first.
        MainThreadDispatcher.StartCoroutine(NextCall());
    }

    /// <summary>
    /// 每帧先转
    /// </summary>
    /// <param name="time"></param>
    public override void Update(float time)
    {
        base.Update(time);
        //间隔时间到
        if (time - lastAffectTime >= data.Data.interval)
        {
            lastAffectTime = time;
            Affect();
        }
    }

    /// <summary>
    /// 替换
    /// </summary>
    /// <param name="time"></param>
    /// <param name="data"></param>
    public override void Replace(float time, BaseBuffData data)
    {
        base.Replace(time, data);

        // Effect-pile stacking applies another stack at once; SingleEffect-pile stacking applies one more
        // effect with no new stack.
        if ((PileType)(int)data.Data.pileType == PileType.Effect)
        {
            this.data.Add();
        }
        else
            if ((PileType)(int)data.Data.pileType == PileType.SingleEffect)
        {
            Affect();
        }
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        _removed = true;
        data.Remove();
    }

    /// <summary>
    /// 每次属性生效表现
    /// </summary>
    private void Affect()
    {
        data.Affect();
    }

    System.Collections.IEnumerator NextCall()
    {
        yield return null;
        if (!_removed)
            Affect();
    }
}

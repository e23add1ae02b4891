/*
 * Two value structs hold settings for a parabolic move and a straight-line move; they only store
 * numbers for other code to read and perform no motion themselves.
 */
using UnityEngine;
using DG.Tweening;

public struct ParabolaMotionArgs
{
    public float height;                //抛物线运动的高度
    public float duration;              //抛物线运动的时长
    public float waitDuration;          // 等待持续时间
    public float beginToWaitTime;          //等待时间

    /// <summary>
    /// The optional arguments give waitDuration 0 and beginToWaitTime 1000 when a caller passes
    /// only height and duration.
    /// </summary>
    public ParabolaMotionArgs(float height, float duration, float waitDuration = 0f, float beginToWaitTime = 1000f)
    {
        this.height = height;
        this.duration = duration;
        this.waitDuration = waitDuration;
        this.beginToWaitTime = beginToWaitTime;
    }
}

public struct LineMotionArgs
{
	public Vector3 targetPos;           //直线运动的目标位置
	public float time;                  //直线运动持续时间   //一般配成极短的时间模拟跳跃的瞬间变化效果
    public float waitDuration;          // 等待持续时间

    /// <summary>
    /// waitDuration is 0 unless the caller passes it.
    /// </summary>
    public LineMotionArgs(Vector3 targetPos, float time, float waitDuration = 0f)
    {
		this.targetPos = targetPos;
		this.time = time;
		this.waitDuration = waitDuration;
    }
}

using UnityEngine;
using UniRx;
using DG.Tweening;

#region 结构体
/// <summary>
/// 地图坐标边界类
/// </summary>
public struct MapBound
{
    /// <summary>
    /// X轴最小值
    /// </summary>
    public int MinX;
    /// <summary>
    /// X轴最大值
    /// </summary>
    public int MaxX;
    /// <summary>
    /// Y轴最小值
    /// </summary>
    public int MinY;
    /// <summary>
    /// Y轴最大值
    /// </summary>
    public int MaxY;
    /// <summary>
    /// 扩大后X轴最大值
    /// </summary>
    public int MaxExpandX;
    /// <summary>
    /// 扩大后Y轴最大值
    /// </summary>
    public int MaxExpandY;

    /// <summary>
    /// Min values start at the largest bounds and Max at 0, so the first point folded in sets both.
    /// </summary>
    public MapBound(int _maxExpandX, int _maxExpandY)
    {
        MinX = _maxExpandX;
        MinY = _maxExpandY;
        MaxX = 0;
        MaxY = 0;
        MaxExpandX = _maxExpandX;
        MaxExpandY = _maxExpandY;
    }
}

#endregion

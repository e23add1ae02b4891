using UnityEngine;

/// <summary>
/// 矿工释放类型枚举
/// </summary>
public enum ExcavatorReleaseType
{
    /// <summary>
    /// Values follow declaration order, from 0 to 2. Inserting a member renumbers every member
    /// after it.
    /// </summary>
    Continued,  //连续
    Line,   //直线
    Sphere, //球形
}

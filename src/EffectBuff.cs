/*
 * Holds a buff's visual effect object and its buff id; RemoveEffect destroys the object if there
 * is one.
 */
using System;
using UniRx;
using UnityEngine;

/// <summary>
/// buff特效
/// </summary>
public class EffectBuff
{
    public int id;
    public GameObject go;

    /// <summary>
    /// 释放
    /// </summary>
    public void RemoveEffect()
    {
        if (go != null)
        {
            UnityEngine.Object.Destroy(go);
        }
    }

}

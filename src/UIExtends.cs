/*
 * Provides attributes that carry editor display data (enum labels and orders, field and element
 * names, a bitmask type), a name search over a transform's children, and 2D overlap queries. The
 * overlap queries return their hits in one shared 16-slot buffer.
 */
using FairyGUI;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum)]
public class EnumLabelAttribute : PropertyAttribute
{
    public string label;
    /// <summary>
    /// Defaults to an empty array, so the label-only constructor never leaves orders null.
    /// </summary>
    public int[] orders = new int[0];
    public EnumLabelAttribute(string label)
    {
        this.label = label;
    }

    public EnumLabelAttribute(string label, params int[] orders)
    {
        this.label = label;
        this.orders = orders;
    }
}
public class BitMaskAttribute : PropertyAttribute
{
    public System.Type propType;
    public BitMaskAttribute(System.Type aType)
    {
        propType = aType;
    }
}
public static class UnityEngineExtends {
    /// <summary>
    /// GetComponentsInChildren includes trans itself but by default skips inactive children. Names
    /// must match exactly, and the result is an empty array when nothing matches.
    /// </summary>
    public static Transform[] FindChilds(this Transform trans, string name) {
        var conms = new List<Transform>();
        var trans2 =  trans.GetComponentsInChildren<Transform>();
        for(var i=0;i< trans2.Length;i++) {
            if(trans2[i].name == name){
                conms.Add(trans2[i]);
            }
        }
        return conms.ToArray();
    }

    /// <summary>
    /// 获取碰撞体碰撞信息
    /// </summary>
    public static OverlapCollider OverlapColliderDefault(this Collider2D collider2D)
    {
        // num is how many hits were written, at most 16, and only result[0..num) is valid. Because
        // result is the shared static array, the next overlap call from anywhere overwrites it.
        var overlap = new OverlapCollider
        {
            num = collider2D.OverlapCollider(LayersMgr.ContactFilter2D, OverlapCollider.resultArray),
            result = OverlapCollider.resultArray
        };
        return overlap;
    }
    public static OverlapCollider OverlapColliderTrap(this Collider2D collider2D)
    {
        // Same query as OverlapColliderDefault, but filtered by the trap contact filter.
        var overlap = new OverlapCollider
        {
            num = collider2D.OverlapCollider(LayersMgr.TrapContactFilter2D, OverlapCollider.resultArray),
            result = OverlapCollider.resultArray
        };
        return overlap;
    }
}

public struct OverlapCollider {
    public int num;
    public Collider2D[] result;
    /// <summary>
    /// One buffer shared by every caller of both overlap helpers.
    /// </summary>
    public static Collider2D[] resultArray = new Collider2D[16];
}
public class EnumFlagsAttribute : PropertyAttribute
{
	public EnumFlagsAttribute()
	{
	}
}

[AttributeUsage(AttributeTargets.Field)]
public class FieldNameAttribute : PropertyAttribute
{
    private string drawName;

    public FieldNameAttribute(string drawName)
    {
        this.drawName = drawName;
    }

    public string DrawName
    {
        get
        {
            return this.drawName;
        }
    }
}

[AttributeUsage(AttributeTargets.Field)]
public class ElementNameAttribute : PropertyAttribute
{
    private string[] drawNames;                 //绘制元素 元素名称 根据元素绘制顺序绘制元素

    public ElementNameAttribute(params string[] drawNames)
    {
        this.drawNames = drawNames;
    }

    public string[] DrawNames
    {
        get
        {
            return this.drawNames;
        }
    }

}

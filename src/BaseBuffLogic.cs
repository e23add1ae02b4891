/*
 * Runs one buff on a role: Init resets the data, sets an expiry time and attaches a visual effect,
 * Update closes the buff once that time passes, and Replace refreshes or extends the timer when
 * the buff is reapplied. Close removes the buff from the role's list, destroys the effect and
 * releases the data. Subclasses override these steps to use their own timing.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// buff 逻辑
/// </summary>
public class BaseBuffLogic
{
    public BaseBuffData data;
    public float endTime = 0;
    public Role role;
    bool isDispose = false;
    EffectBuff effect;
    GameObject parent;

    public virtual void Init(BaseBuffData data, Role role)
    {
        isDispose = false;
        data.Init();
        this.data = data;
        this.role = role;
        float duration = data.Data.duration;
        // A positive duration sets an end time; otherwise endTime keeps its value, 0 on a new
        // object, so a zero duration closes on the first Update and a negative one never expires.
        if (duration > 0)
        {
            endTime = Time.time + duration;
        }

        if (role && role.avatar && role.avatar.skel && role.avatar.skel.gameObject)
        {
            parent= role.avatar.skel.gameObject;
        }
        else
        {
            parent = role.gameObject;
        }
        CreationEff();
    }

    public virtual void CreationEff()
    {
        if (effect == null && 
            !StringTool.StringSame(data.Data.effectName, "-1"))
        {
            effect = new EffectBuff();
            effect.id = int.Parse(data.id);
            GameObject effGo = ObjLoadManager.LoadBuffEff(data.Data.effectName);
            if (effect == null || effGo == null)
            {
                if (effGo)
                {
                    UnityEngine.Object.Destroy(effGo);
                }
                return;
            }

            effect.go = effGo;

            effect.go.transform.localScale = Vector3.one * (float)data.Data.zoom;
            // Above 10, zoom also scales the particles by (zoom - 10) times a factor taken from
            // the area of the first child polygon collider: area 15 gives r = 1 + 15/15 = 2, so
            // zoom 12 gives 4; with no collider, r of 1 becomes 1.1.
            if ((float)data.Data.zoom > 10)
            {
                var r = 1f;
                //获取多边形的顶点
                PolygonCollider2D poly = parent.transform.GetComponentInChildren<PolygonCollider2D>();

                if (poly)
                {
                    Vector2[] points = poly.points;
                    r = GameUtils.ComputePolygonArea(new List<Vector2>(points));
                }
                
                if (r < 10)
                {
                    r = 1 + r / 10;
                }
                else if (r < 20)
                {
                    r = 1+r / 15;
                }
                else if (r < 30)
                {
                    r = 1 + r / 20;
                }

                float codes = ((float)data.Data.zoom - 10) * r;
                GameUtils.ScaleParticleSystem(effect.go, codes);
            }
            
            // Parenting with worldPositionStays false keeps the zoom scale as a local scale under
            // the skeleton or role object.
            effect.go.transform.SetParent(parent.transform, false);
            effect.go.transform.localPosition = data.Data.effectOffsetPos;

            Renderer effectSort = effect.go.GetComponent<Renderer>();
            if (effectSort != null)
            {
                effectSort.sortingOrder = (int)data.Data.layer;
            }
        }
    }

    /// <summary>
    /// 每帧先转
    /// </summary>
    /// <param name="time"></param>
    public virtual void Update(float time)
    {
        //非永久 && 时间到
        if (data.Data.duration >= 0 &&
            time >= endTime)
        {
            Close();
        }
    }

    /// <summary>
    /// 结束buff
    /// </summary>
    public virtual void Close()
    {
        if (isDispose)
            return;
        // The flag is set before RemoveBuff because RemoveBuff calls Close again; that second call
        // returns here instead of recursing.
        isDispose = true;
        role.m_Buff.RemoveBuff<BaseBuffLogic>(this);

        if (effect != null)
        {
            effect.RemoveEffect();
            effect = null;
        }
        data.Release();
        Dispose();
    }

    public virtual void Dispose()
    {

    }

    /// <summary>
    /// 替换
    /// </summary>
    /// <param name="time"></param>
    /// <param name="data"></param>
    public virtual void Replace(float time, BaseBuffData data)
    {
        this.data = data;
        float duration = data.Data.duration;
        if ((PileType)ObscuredTool.toEnum<PileType>(data.Data.pileType) == PileType.Replace)
        {
            endTime = time + duration;
        }

        if ((PileType)ObscuredTool.toEnum<PileType>(data.Data.pileType) == PileType.Time
         && data.pileRate < data.Data.limitPileRate)
        {
            // Time-pile stacking extends the current end time, so an end time of 10 with a
            // duration of 5 becomes 15, until the stack count reaches the limit.
            endTime += duration;
            data.pileRate = Mathf.Min(data.pileRate + 1, data.Data.limitPileRate);
        }
    }

}

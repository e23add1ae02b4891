/*
 * Runs callback timers on two independent schedules, one stepped by Update with the frame delta
 * and one by FixedUpdate with the fixed delta. Timer is a plain class, so its owner must call
 * Update and FixedUpdate; the constructor publishes the instance through Instance and Dispose
 * clears it. Add, Reset and Remove only queue work in pending lists; each tick merges pending
 * additions, applies pending removals, then counts down every active TimerProc and fires those
 * reaching zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 自制计时器

public class Timer
{
    /// <summary>
    /// One scheduled callback: time counts down from duration, and loop sets how many firings
    /// remain, with a negative value repeating forever.
    /// </summary>
    public class TimerProc
    {
        public float duration; // 循环持续时间
        public float time;     // 时间
        public int loop = -1;      // 默认为-1无限循环
        public bool beScale = true; // 是否受倍速影响
        public Action Call = () => { };//执行的函数

        public void SubTime(float deltaTime, float noScaleTime)
        {
            // beScale picks the time-scaled delta, so slowed or paused game time also slows the
            // timer; otherwise real time is used.
            float tempDelta = beScale ? deltaTime : noScaleTime;
            time -= tempDelta;
        }
    };

    public static Timer Instance { get; private set; }

    /// <summary>
    /// list holds active timers; addList and removeList buffer changes made between ticks or from
    /// inside callbacks, so list is not altered mid-loop.
    /// </summary>
    List<TimerProc> list;
    List<TimerProc> addList;
    List<TimerProc> removeList;

    List<TimerProc> Fixedlist;
    List<TimerProc> FixedaddList;
    List<TimerProc> FixedremoveList;

    public Timer()
    {
        Instance = this;
        list = new List<TimerProc>();
        addList = new List<TimerProc>();
        removeList = new List<TimerProc>();

        Fixedlist = new List<TimerProc>();
        FixedaddList = new List<TimerProc>();
        FixedremoveList = new List<TimerProc>();
    }

    public void Dispose()
    {
        // TimerProc objects held by callers stay alive but no longer tick.
        Instance = null;
        list.Clear();
        addList.Clear();
        removeList.Clear();

        Fixedlist.Clear();
        FixedaddList.Clear();
        FixedremoveList.Clear();
    }

    public TimerProc Add(float duration, int loop, Action call, bool beScale)
    {
        TimerProc proc = new TimerProc();
        proc.duration = duration;
        proc.time = duration;
        proc.loop = loop;
        proc.Call = call;
        proc.beScale = beScale;
        addList.Add(proc);
        return proc;
    }

    /// <summary>
    /// This overload passes beScale false, so the timer runs on unscaled time despite the field's
    /// default of true.
    /// </summary>
    public TimerProc Add(float duration, int loop, Action call)
    {
        return Add(duration, loop, call, false);
    }

    /// 每duration秒执行一个,直到全部执行完
    public TimerProc Add(float duration, List<Action> call)
    {
        TimerProc tp = null;
        int id = 0;
        // loop equals the action count and id advances after each firing, so three actions with
        // duration 1 fire at 1, 2 and 3 seconds; an action that throws leaves id unchanged and the
        // whole timer is dropped.
        tp = Add(duration, call.Count, () =>
        {
            call[id]();
            id++;
        });
        return tp;
    }

    public void Reset(object timer, float duration, int loop, Action call, bool  beScale)
    {
        TimerProc proc = timer as TimerProc;
        proc.duration = duration;
        proc.time = duration;
        proc.loop = loop;
        proc.Call = call;
        proc.beScale = beScale;
        // Queued again only when neither active nor pending, so a finished timer restarts and a
        // running one isn't duplicated; a pending removal still goes ahead.
        if (!list.Contains(proc) && !addList.Contains(proc))
        {
            addList.Add(proc);
        }
    }

    public void Reset(object timer, float duration, int loop)
    {
        TimerProc proc = timer as TimerProc;
        proc.duration = duration;
        proc.time = duration;
        proc.loop = loop;

        if (!list.Contains(proc) && !addList.Contains(proc))
        {
            addList.Add(proc);
        }
    }

    public void Remove(object proc)
    {
        if (proc == null)
        {
            return;
        }
        TimerProc tp = proc as TimerProc;
        // Removal waits for the next tick, so a timer removed during a tick can still fire later
        // in that same pass.
        removeList.Add(tp);
    }

    public void Update()
    {
        float deltaTime = Time.deltaTime;
        float noScaleTime = Time.unscaledDeltaTime;

        // 保证list的添加删除不报错
        DelayAddTimer();
        // Removals run after additions, so a timer added and removed before the same tick never
        // fires.
        DelayRemoveTimer();
        // Walking backward lets RemoveAt(i) drop the current entry without shifting entries still
        // to visit.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            TimerProc proc = list[i];
            proc.SubTime(deltaTime, noScaleTime);

            if (proc.time <= 0)
            {
                try
                {
                    proc.Call();
                }
                catch (Exception e)
                {
                    //执行出错的事件，直接移除
                    list.RemoveAt(i);
                    // continue skips the loop bookkeeping for the removed timer.
                    debug.log(true, debug.Level.Error, "事件", proc.Call, "\n -------\n", e);
                    continue;
                }

                // 循环次数
                if (proc.loop > 0)
                {
                    // A count of N fires N times: 3 drops to 2, 1, 0 and the last firing removes
                    // it, and a starting loop of 0 fires once. Adding duration instead of
                    // resetting keeps overshoot, so time -0.02 with duration 1 becomes 0.98.
                    proc.loop--;
                    proc.time += proc.duration;
                }

                if (proc.loop == 0)
                {
                    list.RemoveAt(i);
                }
                else if (proc.loop < 0)
                {
                    // One firing happens per tick; any leftover below zero carries over, so a tick
                    // longer than duration makes the timer fire on following ticks too.
                    proc.time += proc.duration;
                }
            }
        }
    }

    void DelayAddTimer()
    {
        if (addList.Count > 0)
        {
            list.AddRange(addList);
            addList.Clear();
        }
    }

    void DelayRemoveTimer()
    {
        if (removeList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < removeList.Count; i++)
        {
            list.Remove(removeList[i]);
        }
        removeList.Clear();
    }


    /// <summary>
    /// AddFixed and its siblings mirror the per-frame API on the fixed-step lists, which only
    /// FixedUpdate reads.
    /// </summary>
    public TimerProc AddFixed(float duration, int loop, Action call, bool beScale)
    {
        TimerProc proc = new TimerProc();
        proc.duration = duration;
        proc.time = duration;
        proc.loop = loop;
        proc.Call = call;
        proc.beScale = beScale;
        FixedaddList.Add(proc);
        return proc;
    }

    public TimerProc AddFixed(float duration, int loop, Action call)
    {
        return AddFixed(duration, loop, call, false);
    }

    /// 每duration秒执行一个,直到全部执行完
    public TimerProc AddFixed(float duration, List<Action> call)
    {
        TimerProc tp = null;
        int id = 0;
        tp = AddFixed(duration, call.Count, () =>
        {
            call[id]();
            id++;
        });
        return tp;
    }

    public void ResetFixed(object timer, float duration, int loop, Action call, bool beScale)
    {
        TimerProc proc = timer as TimerProc;
        proc.duration = duration;
        proc.time = duration;
        proc.loop = loop;
        proc.Call = call;
        proc.beScale = beScale;
        if (!Fixedlist.Contains(proc) && !FixedaddList.Contains(proc))
        {
            FixedaddList.Add(proc);
        }
    }

    public void ResetFixed(object timer, float duration, int loop)
    {
        TimerProc proc = timer as TimerProc;
        proc.duration = duration;
        proc.time = duration;
        proc.loop = loop;

        if (!Fixedlist.Contains(proc) && !FixedaddList.Contains(proc))
        {
            FixedaddList.Add(proc);
        }
    }

    public void RemoveFixed(object proc)
    {
        if (proc == null)
        {
            return;
        }
        TimerProc tp = proc as TimerProc;
        FixedremoveList.Add(tp);
    }

    public void FixedUpdate()
    {
        // Fixed-step timers advance by the fixed delta, scaled or unscaled by beScale.
        float deltaTime = Time.fixedDeltaTime;
        float noScaleTime = Time.fixedUnscaledDeltaTime;

        // 保证list的添加删除不报错
        DelayAddFixedTimer();
        DelayRemoveFixedTimer();
        for (int i = Fixedlist.Count - 1; i >= 0; i--)
        {
            TimerProc proc = Fixedlist[i];
            proc.SubTime(deltaTime, noScaleTime);

            if (proc.time <= 0)
            {
                try
                {
                    proc.Call();
                }
                catch (Exception e)
                {
                    //执行出错的事件，直接移除
                    Fixedlist.RemoveAt(i);
                    debug.log(true, debug.Level.Error, "事件", proc.Call, "\n -------\n", e);
                    continue;
                }

                // 循环次数
                if (proc.loop > 0)
                {
                    proc.loop--;
                    proc.time += proc.duration;
                }

                if (proc.loop == 0)
                {
                    Fixedlist.RemoveAt(i);
                }
                else if (proc.loop < 0)
                {
                    proc.time += proc.duration;
                }
            }
        }
    }

    void DelayAddFixedTimer()
    {
        if (FixedaddList.Count > 0)
        {
            Fixedlist.AddRange(FixedaddList);
            FixedaddList.Clear();
        }
    }

    void DelayRemoveFixedTimer()
    {
        if (FixedremoveList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < FixedremoveList.Count; i++)
        {
            Fixedlist.Remove(FixedremoveList[i]);
        }
        FixedremoveList.Clear();
    }
}

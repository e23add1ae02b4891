// Stand-in for UniRx's main-thread scheduling (FrameCountType, Scheduler.MainThread, the per-frame runner behind timers and frame observables); own code written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public enum FrameCountType
    {
        Update,
        FixedUpdate,
        EndOfFrame,
    }

    public interface IScheduler
    {
        DateTimeOffset Now { get; }
    }

    public static class Scheduler
    {
        private sealed class MainThreadScheduler : IScheduler
        {
            public DateTimeOffset Now
            {
                get { return DateTimeOffset.Now; }
            }
        }

        /// <summary>The frame loop; timers on it count scaled time (Time.deltaTime).</summary>
        public static IScheduler MainThread { get; } = new MainThreadScheduler();
    }

    /// <summary>
    /// Per-frame work on the engine loop. An item runs once per frame, from the frame after the one it was
    /// added in, until its step returns false or it is disposed. Update items run on EngineLoop.OnUpdate,
    /// EndOfFrame items on EngineLoop.OnEndOfFrame (after LateUpdate). A step that throws is logged and dropped,
    /// as Unity logs an exception from a coroutine. EngineLoop.OnReset drops everything.
    /// </summary>
    internal static class FrameRunner
    {
        private sealed class Item : IDisposable
        {
            public Func<bool> Step;
            public int Frame;
            public bool Dead;

            public void Dispose()
            {
                Dead = true;
            }
        }

        private static readonly List<Item> s_update = new List<Item>();
        private static readonly List<Item> s_endOfFrame = new List<Item>();

        static FrameRunner()
        {
            EngineLoop.OnUpdate += () => Run(s_update);
            EngineLoop.OnEndOfFrame += () => Run(s_endOfFrame);
            EngineLoop.OnReset += () =>
            {
                s_update.Clear();
                s_endOfFrame.Clear();
                MainThreadDispatcher.Forget();
            };
        }

        /// <summary>Makes sure the loop hooks are in place.</summary>
        public static void Ensure()
        {
        }

        public static IDisposable Add(FrameCountType type, Func<bool> step)
        {
            Item item = new Item { Step = step, Frame = Time.frameCount };
            (type == FrameCountType.EndOfFrame ? s_endOfFrame : s_update).Add(item);
            return item;
        }

        private static void Run(List<Item> items)
        {
            int frame = Time.frameCount;
            int n = items.Count;
            for (int i = 0; i < n && i < items.Count; i++)
            {
                Item item = items[i];
                if (item.Dead || item.Frame >= frame)
                {
                    continue;
                }
                try
                {
                    if (!item.Step())
                    {
                        item.Dead = true;
                    }
                }
                catch (Exception e)
                {
                    item.Dead = true;
                    Debug.LogException(e);
                }
            }
            items.RemoveAll(x => x.Dead);
        }
    }
}

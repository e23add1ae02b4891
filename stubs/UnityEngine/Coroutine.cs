// Stand-in for Unity's coroutine types (Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction) and their scheduler; own code written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Routine,
            Custom,
            Async
        }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_WaitFrame;
        internal float m_Until;
        internal object m_WaitObject;

        internal Coroutine()
        {
        }
    }

    /// <summary>Runs the coroutines of all MonoBehaviours; driven by EngineLoop.</summary>
    internal static class CoroutineScheduler
    {
        private static List<Coroutine> s_Active = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if ((object)owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy || owner.m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Routine = routine;
            c.m_Stack.Push(routine);
            s_Active.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    c.m_Done = true;
                    return;
                }
                if (c.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        c.m_Done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                c.m_WaitFrame = Time.frameCount;
                c.m_WaitObject = null;
                if (y == null)
                {
                    c.m_Wait = Coroutine.Wait.NextFrame;
                }
                else if (y is WaitForSeconds)
                {
                    c.m_Wait = Coroutine.Wait.Seconds;
                    c.m_Until = Time.time + ((WaitForSeconds)y).m_Seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    c.m_Wait = Coroutine.Wait.EndOfFrame;
                }
                else if (y is Coroutine)
                {
                    c.m_Wait = Coroutine.Wait.Routine;
                    c.m_WaitObject = y;
                }
                else if (y is CustomYieldInstruction)
                {
                    c.m_Wait = Coroutine.Wait.Custom;
                    c.m_WaitObject = y;
                }
                else if (y is AsyncOperation)
                {
                    c.m_Wait = Coroutine.Wait.Async;
                    c.m_WaitObject = y;
                }
                else if (y is IEnumerator)
                {
                    c.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                else
                {
                    c.m_Wait = Coroutine.Wait.NextFrame;
                }
                return;
            }
        }

        private static bool Ready(Coroutine c)
        {
            if (Time.frameCount <= c.m_WaitFrame)
            {
                return false;
            }
            switch (c.m_Wait)
            {
                case Coroutine.Wait.NextFrame:
                    return true;
                case Coroutine.Wait.Seconds:
                    return Time.time >= c.m_Until;
                case Coroutine.Wait.Routine:
                    return ((Coroutine)c.m_WaitObject).m_Done;
                case Coroutine.Wait.Custom:
                    try
                    {
                        return !((CustomYieldInstruction)c.m_WaitObject).keepWaiting;
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        return true;
                    }
                case Coroutine.Wait.Async:
                    return ((AsyncOperation)c.m_WaitObject).isDone;
                default:
                    return false;
            }
        }

        private static bool OwnerGone(Coroutine c)
        {
            MonoBehaviour o = c.m_Owner;
            return o.m_Destroyed || (object)o.m_GameObject == null || !o.m_GameObject.activeInHierarchy;
        }

        /// <summary>Resumes the coroutines whose wait is over (after Update).</summary>
        internal static void RunUpdatePhase()
        {
            foreach (Coroutine c in s_Active.ToArray())
            {
                if (c.m_Done || c.m_Wait == Coroutine.Wait.EndOfFrame)
                {
                    continue;
                }
                if (OwnerGone(c))
                {
                    c.m_Done = true;
                    continue;
                }
                if (Ready(c))
                {
                    Advance(c);
                }
            }
            s_Active.RemoveAll(x => x.m_Done);
        }

        /// <summary>Resumes the coroutines waiting for the end of the frame.</summary>
        internal static void RunEndOfFramePhase()
        {
            foreach (Coroutine c in s_Active.ToArray())
            {
                if (c.m_Done || c.m_Wait != Coroutine.Wait.EndOfFrame || c.m_WaitFrame > Time.frameCount)
                {
                    continue;
                }
                if (OwnerGone(c))
                {
                    c.m_Done = true;
                    continue;
                }
                Advance(c);
            }
            s_Active.RemoveAll(x => x.m_Done);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == owner)
            {
                routine.m_Done = true;
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_Active)
            {
                if (c.m_Owner == owner && c.m_Routine == routine)
                {
                    c.m_Done = true;
                }
            }
        }

        internal static void StopByName(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in s_Active)
            {
                if (c.m_Owner == owner && c.m_MethodName == methodName)
                {
                    c.m_Done = true;
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Active)
            {
                if (ReferenceEquals(c.m_Owner, owner))
                {
                    c.m_Done = true;
                }
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine c in s_Active)
            {
                c.m_Done = true;
            }
            s_Active = new List<Coroutine>();
        }
    }

    /// <summary>Invoke / InvokeRepeating timers; driven by EngineLoop.</summary>
    internal static class InvokeScheduler
    {
        private sealed class Entry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Rate;
            public bool Cancelled;
        }

        private static List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float delay, float rate)
        {
            Entry e = new Entry();
            e.Owner = owner;
            e.Method = method;
            e.Due = Time.time + Math.Max(0f, delay);
            e.Rate = rate;
            s_Entries.Add(e);
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_Entries)
            {
                if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method))
                {
                    e.Cancelled = true;
                }
            }
            s_Entries.RemoveAll(x => x.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_Entries)
            {
                if (!e.Cancelled && ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void Run()
        {
            foreach (Entry e in s_Entries.ToArray())
            {
                if (e.Cancelled)
                {
                    continue;
                }
                if (e.Owner.m_Destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (Time.time < e.Due)
                {
                    continue;
                }
                if (e.Rate > 0f)
                {
                    e.Due += e.Rate;
                }
                else
                {
                    e.Cancelled = true;
                }
                if (!Lifecycle.Call(e.Owner, e.Method))
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                }
            }
            s_Entries.RemoveAll(x => x.Cancelled);
        }

        internal static void Clear()
        {
            s_Entries = new List<Entry>();
        }
    }
}

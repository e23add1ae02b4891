/*
 * Two small helpers that sequence work through callbacks. PerformQueue runs queued actions one at
 * a time and hands each action its own Next method as the continuation, so each action decides
 * when the following one starts. After the last action it resets, empties itself and calls the
 * finish callback. TaskPlan tracks named tasks as unfinished flags. It calls its finish callback
 * once every registered name is marked finished, then forgets them all.
 */
using System;
using System.Collections.Generic;

namespace Util
{
    public class PerformQueue
    {
        private int m_id;
        private readonly List<Action<Action>> m_list = new List<Action<Action>>();
        private readonly Action m_finish;
        public float time;
        public PerformQueue(Action finish = null)
        {
            m_finish = finish;
        }
        public void Add(Action<Action> action)
        {
            m_list.Add(action);
        }
        /// <summary>
        /// An action advances the queue by calling the callback it receives, once. An action that
        /// never calls it stalls the queue.
        /// </summary>
        public void Next()
        {
            try {
                if (m_id >= m_list.Count)
                {
                    Over();
                    return;
                }
                m_list[m_id++](Next);
            }
            catch (Exception e)
            {
                // A throwing action is logged and skipped, and the queue moves on to the next one.
                UnityEngine.Debug.Log(e);
                Next();
            }
        }
        public void Over()
        {
            m_id = 0;
            m_list.Clear();
            if (m_finish != null)
            {
                m_finish();
            }
        }
    }
    public class TaskPlan
    {
        private readonly Action m_finish;
        private readonly Dictionary<string, bool> m_dic = new Dictionary<string, bool>();
        public TaskPlan(Action finish = null)
        {
            m_finish = finish;
        }
        public void Add(string name)
        {
            if (!m_dic.ContainsKey(name))
            {
                m_dic.Add(name, false);
            }
        }
        public void Finish(string name)
        {
            // An unknown name is added as already finished, without throwing.
            m_dic[name] = true;
            if (IsAllFinish())
            {
                m_dic.Clear();
                if (m_finish != null)
                {
                    m_finish();
                }
            }
        }
        /// <summary>
        /// An empty plan counts as all finished.
        /// </summary>
        public bool IsAllFinish()
        {
            using (var ator = m_dic.GetEnumerator())
            {
                while (ator.MoveNext())
                {
                    if (!ator.Current.Value)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Counts the names whose flag is still false, that is, the tasks not yet finished.
        /// </summary>
        public int IsFinishNum()
        {
            int finishNum = 0;
            using (var ator = m_dic.GetEnumerator())
            {
                while (ator.MoveNext())
                {
                    if (!ator.Current.Value)
                    {
                        finishNum++;
                    }
                }
            }

            return finishNum;
        }
    }
}

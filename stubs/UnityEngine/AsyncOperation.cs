// Stand-in for UnityEngine.AsyncOperation (done flag, progress, completed event; a coroutine waits on it); own code written from the game's calls.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_Completed;

        public AsyncOperation()
        {
        }

        public bool isDone { get; private set; }

        public float progress { get; private set; }

        public int priority { get; set; }

        public bool allowSceneActivation { get; set; } = true;

        /// <summary>Raised when the operation completes; a handler added afterwards is called at once.</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    m_Completed += value;
                }
            }
            remove
            {
                m_Completed -= value;
            }
        }

        internal void SetDone()
        {
            if (isDone)
            {
                return;
            }
            isDone = true;
            progress = 1f;
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            if (handlers != null)
            {
                try
                {
                    handlers(this);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}

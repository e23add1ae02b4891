// Stand-in for the Unity player's frame loop (each fixed step: FixedUpdates, then the 2D trigger messages): the start program and the tests drive it.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Drives frames the way the Unity player does, and holds the stand-in's settings.
    /// Other stand-ins (UniRx, DOTween, Spine, FairyGUI, PlayMaker) hook their per-frame work onto the events below.
    /// </summary>
    public static class EngineLoop
    {
        /// <summary>Seconds per frame before Time.timeScale.</summary>
        public static float FrameSeconds = 1f / 60f;

        /// <summary>
        /// Real HTTP requests in flight (WWW, BestHTTP). While one is, a frame lasts at least its real time, so the
        /// game's frame-time timeouts (TimeNet's 2 s) cannot run out before a local server has had time to answer.
        /// </summary>
        public static int PendingRequests;

        /// <summary>Folder of the game's Resources (Resources.Load reads files below it). Setting: GAME_DATA_DIR.</summary>
        public static string ResourcesPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR")
            ?? System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Application.persistentDataPath. Setting: GAME_SAVE_DIR.</summary>
        public static string PersistentDataPath = Environment.GetEnvironmentVariable("GAME_SAVE_DIR")
            ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-saves");

        /// <summary>SystemInfo.deviceUniqueIdentifier. Setting: GAME_DEVICE_ID.</summary>
        public static string DeviceId = Environment.GetEnvironmentVariable("GAME_DEVICE_ID") ?? "device-0001";

        /// <summary>Raised once per frame after the MonoBehaviour Updates and coroutines, before LateUpdate.</summary>
        public static event Action OnUpdate;
        /// <summary>Raised once per frame after LateUpdate (end of frame).</summary>
        public static event Action OnEndOfFrame;
        /// <summary>Raised by Reset(), so each stand-in can drop its static state.</summary>
        public static event Action OnReset;

        /// <summary>True while Step is running a frame.</summary>
        public static bool InFrame { get; private set; }

        /// <summary>Runs the given number of frames.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                RunFrame();
            }
        }

        /// <summary>Runs frames until the given (scaled or unscaled) seconds have passed.</summary>
        public static void RunFor(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameSeconds - 1e-4);
            Step(Math.Max(1, frames));
        }

        /// <summary>Runs frames until the condition holds (checked after each frame) or maxFrames ran; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                RunFrame();
            }
            return condition();
        }

        /// <summary>Sends a message (OnApplicationPause(bool), OnApplicationFocus(bool), OnApplicationQuit, ...) to every active behaviour.</summary>
        public static void Broadcast(string message, object arg = null)
        {
            foreach (MonoBehaviour mb in ObjectRegistry.Behaviours())
            {
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                {
                    Lifecycle.SendMessageTo(mb, message, arg);
                }
            }
        }

        /// <summary>A fresh engine: destroys every object, clears scenes, time, input and PlayerPrefs, raises OnReset.</summary>
        public static void Reset()
        {
            ObjectRegistry.Clear();
            CoroutineScheduler.Clear();
            InvokeScheduler.Clear();
            Time.ResetClock();
            Input.ResetState();
            PlayerPrefs.ResetState();
            Resources.ResetState();
            SceneManager.ResetState();
            Application.ResetState();
            Screen.ResetState();
            UnitySynchronizationContext.Main.Clear();
            InFrame = false;
            Raise(OnReset);
        }

        private static bool Runnable(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_EnableCalled && mb.m_Enabled;
        }

        private static void EnsureStarted(MonoBehaviour mb)
        {
            if (!mb.m_Started)
            {
                mb.m_Started = true;
                Lifecycle.Call(mb, "Start");
            }
        }

        private static void CallAll(MonoBehaviour[] all, string message)
        {
            foreach (MonoBehaviour mb in all)
            {
                if (!Runnable(mb))
                {
                    continue;
                }
                EnsureStarted(mb);
                if (Runnable(mb))
                {
                    Lifecycle.Call(mb, message);
                }
            }
        }

        private static void RunFrame()
        {
            InFrame = true;
            try
            {
                if (System.Threading.Volatile.Read(ref PendingRequests) > 0)
                {
                    System.Threading.Thread.Sleep((int)(FrameSeconds * 1000));
                }
                Input.BeginFrame();
                Time.Advance(FrameSeconds);
                Guard(SceneManager.ProcessPending);

                MonoBehaviour[] all = ObjectRegistry.Behaviours();
                foreach (MonoBehaviour mb in all)
                {
                    if (Runnable(mb))
                    {
                        EnsureStarted(mb);
                    }
                }

                Time.s_InFixedUpdate = true;
                try
                {
                    while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
                    {
                        Time.fixedTime += Time.fixedDeltaTime;
                        CallAll(ObjectRegistry.Behaviours(), "FixedUpdate");
                        Guard(Physics2D.TriggerStep);
                    }
                }
                finally
                {
                    Time.s_InFixedUpdate = false;
                }

                CallAll(ObjectRegistry.Behaviours(), "Update");
                Guard(UnitySynchronizationContext.Main.Run);
                Guard(CoroutineScheduler.RunUpdatePhase);
                Guard(InvokeScheduler.Run);
                Raise(OnUpdate);
                CallAll(ObjectRegistry.Behaviours(), "LateUpdate");
                Guard(CoroutineScheduler.RunEndOfFramePhase);
                Raise(OnEndOfFrame);
                Guard(ObjectRegistry.ProcessPendingDestroys);
            }
            finally
            {
                InFrame = false;
            }
        }

        private static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Raise(Action e)
        {
            if (e == null)
            {
                return;
            }
            foreach (Delegate d in e.GetInvocationList())
            {
                try
                {
                    ((Action)d)();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }
    }
}

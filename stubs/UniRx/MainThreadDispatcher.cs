// Stand-in for UniRx's MainThreadDispatcher (a kept host object that runs coroutines for non-MonoBehaviour code); own code written from the game's calls.
using System.Collections;
using UnityEngine;

namespace UniRx
{
    public class MainThreadDispatcher : MonoBehaviour
    {
        private static MainThreadDispatcher s_instance;

        /// <summary>Creates the host object (kept across scene loads) if it is not there.</summary>
        public static void Initialize()
        {
            FrameRunner.Ensure();
            if (s_instance == null)
            {
                GameObject go = new GameObject("MainThreadDispatcher");
                s_instance = go.AddComponent<MainThreadDispatcher>();
                DontDestroyOnLoad(go);
            }
        }

        public static new Coroutine StartCoroutine(IEnumerator routine)
        {
            Initialize();
            return ((MonoBehaviour)s_instance).StartCoroutine(routine);
        }

        /// <summary>Called on EngineLoop.OnReset: the engine has destroyed the host.</summary>
        internal static void Forget()
        {
            s_instance = null;
        }
    }
}

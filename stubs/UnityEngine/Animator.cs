// Stand-in for UnityEngine.Animator: plays nothing, remembers the requested state and parameters; own code written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        /// <summary>
        /// This is fixed at 1 whatever controller is assigned, whereas Unity reports the number of
        /// layers in the controller.
        /// </summary>
        public int layerCount { get { return 1; } }

        /// <summary>Name of the last state asked for with Play (the game reads nothing back from the animation).</summary>
        public string currentStateName { get; private set; }
        public int currentStateHash { get; private set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name ?? string.Empty) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentStateName = stateName;
            currentStateHash = StringToHash(stateName);
        }

        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            currentStateName = null;
            currentStateHash = stateNameHash;
        }

        /// <summary>
        /// The state switches at once and the duration is ignored, whereas Unity blends into the
        /// new state over that time.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer); }

        /// <summary>
        /// A trigger stays true until ResetTrigger clears it, because no transition consumes it
        /// here as one would in Unity.
        /// </summary>
        public void SetTrigger(string name) { m_Params[StringToHash(name)] = true; }
        public void SetTrigger(int id) { m_Params[id] = true; }
        public void ResetTrigger(string name) { m_Params[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { m_Params[id] = false; }
        public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_Params[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { object v; return m_Params.TryGetValue(id, out v) && v is bool b && b; }
        public void SetFloat(string name, float value) { m_Params[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_Params[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { object v; return m_Params.TryGetValue(id, out v) && v is float f ? f : 0f; }
        public void SetInteger(string name, int value) { m_Params[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_Params[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { object v; return m_Params.TryGetValue(id, out v) && v is int i ? i : 0; }

        public void Rebind() { }
    }
}

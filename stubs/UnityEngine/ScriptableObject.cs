// Stand-in for UnityEngine.ScriptableObject (CreateInstance with Awake/OnEnable); own code written from the game's calls.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.InitSerializedDefaults(so);
            so.Loaded();
            return so;
        }

        /// <summary>The messages Unity sends once an instance exists (after its fields were read, for a loaded asset).</summary>
        internal void Loaded()
        {
            Lifecycle.Call(this, "Awake");
            Lifecycle.Call(this, "OnEnable");
        }
    }
}

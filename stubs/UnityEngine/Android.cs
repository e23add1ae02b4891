// Stand-in for UnityEngine's Android bridge (AndroidJavaObject/Class, AndroidJavaRunnable, AndroidJNI, AndroidJNIHelper, jvalue): inert, with a hook a platform stand-in can answer through; own code written from the game's calls.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    [StructLayout(LayoutKind.Explicit)]
    public struct jvalue
    {
        [FieldOffset(0)] public bool z;
        [FieldOffset(0)] public sbyte b;
        [FieldOffset(0)] public char c;
        [FieldOffset(0)] public short s;
        [FieldOffset(0)] public int i;
        [FieldOffset(0)] public long j;
        [FieldOffset(0)] public float f;
        [FieldOffset(0)] public double d;
        [FieldOffset(0)] public IntPtr l;
    }

    /// <summary>
    /// No Java side: calls do nothing unless <see cref="OnCall"/> is set. Contract: Call and CallStatic invoke OnCall(className, methodName, args); className is the name given to the constructor
    /// ("" for an object from GetStatic). The game posts its work with Call("runOnUiThread", AndroidJavaRunnable):
    /// a hook that wants the posted work to happen must invoke that runnable itself (args[0]).
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Set by a platform stand-in to observe and answer the calls. (className-or-"", method, args)</summary>
        public static Action<string, string, object[]> OnCall;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className ?? string.Empty;
            constructorArgs = args;
        }

        internal AndroidJavaObject()
        {
            className = string.Empty;
        }

        /// <summary>The Java class name it was created with ("" when unknown).</summary>
        public string className { get; protected set; }
        public object[] constructorArgs { get; private set; }

        protected void Raise(string methodName, object[] args)
        {
            Action<string, string, object[]> hook = OnCall;
            if (hook != null) hook(className, methodName, args ?? new object[0]);
        }

        public void Call(string methodName, params object[] args) { Raise(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Raise(methodName, args); }

        /// <summary>A blank AndroidJavaObject when FieldType is one; default otherwise.</summary>
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(FieldType)))
            {
                return (FieldType)(object)new AndroidJavaObject();
            }
            return default(FieldType);
        }


        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return IntPtr.Zero; }
        public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { }
        public static IntPtr FindClass(string name) { return IntPtr.Zero; }
        public static void DeleteLocalRef(IntPtr obj) { }
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName) { return IntPtr.Zero; }
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { return IntPtr.Zero; }
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature, bool isStatic) { return IntPtr.Zero; }
        public static jvalue[] CreateJNIArgArray(object[] args) { return new jvalue[args == null ? 0 : args.Length]; }
        public static void DeleteJNIArgArray(object[] args, jvalue[] jniArgs) { }
    }
}

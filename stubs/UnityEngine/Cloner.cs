// Part of the UnityEngine stand-in: Object.Instantiate's copy of an object tree (serialized fields copied, references into the tree re-pointed to the clones); own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly object Keep = new object();
        private static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Transform parent, bool worldStays, bool setPose, Vector3 pos, Quaternion rot)
        {
            if ((object)original == null || original.m_Destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcRoot = original as GameObject;
            if ((object)srcRoot == null && original is Component)
            {
                srcRoot = ((Component)original).m_GameObject;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if ((object)srcRoot == null)
            {
                Object copy = (Object)CreateInstance(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject)
                {
                    Lifecycle.Call(copy, "Awake");
                    Lifecycle.Call(copy, "OnEnable");
                }
                return copy;
            }

            // 1. objects and components
            List<GameObject> srcObjects = Lifecycle.Affected(srcRoot, true);
            List<(Component src, Component dst)> pairs = new List<(Component, Component)>();
            foreach (GameObject src in srcObjects)
            {
                GameObject dst = new GameObject(src.name, false);
                dst.m_IsAsset = false;
                dst.m_ActiveSelf = src == srcRoot ? false : src.m_ActiveSelf;
                dst.layer = src.layer;
                dst.tag = src.tag;
                map[src] = dst;
                foreach (Component c in src.m_Components)
                {
                    if (c.m_Destroyed)
                    {
                        continue;
                    }
                    Component d = c is Transform ? Transform.Create() : (Component)CreateInstance(c.GetType());
                    map[c] = d;
                    pairs.Add((c, d));
                }
            }
            GameObject root = (GameObject)map[srcRoot];
            root.name = srcRoot.name + "(Clone)";

            // 2. transforms and the tree
            foreach (GameObject src in srcObjects)
            {
                Transform st = src.m_Transform;
                Transform dt = (Transform)map[st];
                dt.CopyLocalFrom(st);
                if (src != srcRoot)
                {
                    Transform dp = (Transform)map[st.m_Parent];
                    dt.m_Parent = dp;
                }
            }
            foreach (GameObject src in srcObjects)
            {
                Transform dt = (Transform)map[src.m_Transform];
                foreach (Transform child in src.m_Transform.m_Children)
                {
                    dt.m_Children.Add((Transform)map[child]);
                }
            }

            // 3. fields
            foreach ((Component src, Component dst) in pairs)
            {
                if (src is Transform)
                {
                    continue;
                }
                Behaviour sb = src as Behaviour;
                if ((object)sb != null)
                {
                    ((Behaviour)dst).m_Enabled = sb.m_Enabled;
                }
                CopyFields(src, dst, map);
            }

            // 4. attach (no callbacks yet: the root is inactive)
            foreach ((Component src, Component dst) in pairs)
            {
                GameObject dgo = (GameObject)map[src.m_GameObject];
                dgo.AttachComponent(dst);
                Lifecycle.ComponentAdded(dst);
            }

            // 5. place
            Transform rt = root.m_Transform;
            Transform srt = srcRoot.m_Transform;
            if (setPose)
            {
                rt.SetParent(parent, false);
                rt.position = pos;
                rt.rotation = rot;
            }
            else if (parent != null)
            {
                rt.SetParent(parent, false);
                if (worldStays)
                {
                    rt.position = srt.position;
                    rt.rotation = srt.rotation;
                }
            }
            else
            {
                rt.position = srt.position;
                rt.rotation = srt.rotation;
            }

            // 6. activate (Awake / OnEnable as Unity does after instantiation)
            root.SetActive(srcRoot.m_ActiveSelf);
            return (Object)map[original];
        }

        private static object CreateInstance(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(ValueType);
        }

        private static bool IsStubType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        /// <summary>Unity's serializer never leaves a serialized array, list, string or [Serializable] class field null on a new component or asset.</summary>
        internal static void InitSerializedDefaults(object o, int depth = 0)
        {
            // Below three levels of nesting, fields are left null in this stub, while Unity's
            // serializer keeps filling nested serializable classes further down.
            if (o == null || depth > 3 || IsStubType(o.GetType()))
            {
                return;
            }
            for (Type t = o.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.GetValue(o) != null)
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    if (ft == typeof(string))
                    {
                        f.SetValue(o, "");
                    }
                    else if (ft.IsArray)
                    {
                        f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(o, Activator.CreateInstance(ft));
                    }
                    else if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft)
                        && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object v = Activator.CreateInstance(ft);
                        InitSerializedDefaults(v, depth + 1);
                        f.SetValue(o, v);
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral)
            {
                return false;
            }
            if (f.IsPublic)
            {
                return true;
            }
            foreach (CustomAttributeData a in f.CustomAttributes)
            {
                string n = a.AttributeType.Name;
                if (n == "SerializeField" || n == "SerializeReference")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Copies the fields of src into dst (same type); stand-in types copy every field, game types their serialized ones.</summary>
        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool stub = IsStubType(t);
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsLiteral || f.IsStatic)
                    {
                        continue;
                    }
                    if (!stub && !IsSerialized(f))
                    {
                        continue;
                    }
                    if (stub && f.IsInitOnly && !f.FieldType.IsValueType)
                    {
                        continue;
                    }
                    object v = CopyValue(f.GetValue(src), stub, map);
                    if (!ReferenceEquals(v, Keep))
                    {
                        f.SetValue(dst, v);
                    }
                }
            }
        }

        private static bool IsUserType(Type t)
        {
            string ns = t.Namespace ?? "";
            return t.Assembly != typeof(object).Assembly && !ns.StartsWith("System");
        }

        private static object CopyValue(object v, bool stub, Dictionary<object, object> map)
        {
            if (v == null)
            {
                return null;
            }
            Object uo = v as Object;
            if ((object)uo != null)
            {
                object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal)
            {
                return v;
            }
            if (t.IsValueType)
            {
                if (!IsUserType(t) || IsStubType(t))
                {
                    return v;
                }
                if (!t.IsDefined(typeof(SerializableAttribute), false) && !stub)
                {
                    return Keep;
                }
                object box = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, box, map);
                return box;
            }
            object done;
            if (map.TryGetValue(v, out done))
            {
                return done;
            }
            if (v is Delegate)
            {
                return stub ? v : Keep;
            }
            Array arr = v as Array;
            if (arr != null)
            {
                if (arr.Rank != 1)
                {
                    return stub ? v : Keep;
                }
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = copy;
                for (int i = 0; i < arr.Length; i++)
                {
                    object e = CopyValue(arr.GetValue(i), stub, map);
                    copy.SetValue(ReferenceEquals(e, Keep) ? null : e, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList copy = (IList)Activator.CreateInstance(t, src.Count);
                map[v] = copy;
                foreach (object e in src)
                {
                    object c = CopyValue(e, stub, map);
                    copy.Add(ReferenceEquals(c, Keep) ? null : c);
                }
                return copy;
            }
            if (IsUserType(t) && t.IsDefined(typeof(SerializableAttribute), false))
            {
                // The copy takes the value's runtime type, unlike Unity, which serializes a plain
                // [Serializable] field by its declared type, so a derived instance in a base-typed
                // field is cut down to the base type there, unless the field is marked
                // [SerializeReference].
                object copy = stub ? s_MemberwiseClone.Invoke(v, null) : CreateInstance(t);
                // Because the copy is recorded in map, two fields that share one [Serializable]
                // instance still share one copy, and cycles are kept. Unity copies such fields by
                // value, so outside [SerializeReference] each field there gets its own instance.
                map[v] = copy;
                CopyFields(v, copy, map);
                return copy;
            }
            return stub ? v : Keep;
        }
    }
}

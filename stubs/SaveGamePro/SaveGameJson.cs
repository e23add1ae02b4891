// Stand-in helper for Save Game Pro's serializer: Newtonsoft.Json settings that save what Save Game Pro saves.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace BayatGames.SaveGamePro
{
    /// <summary>
    /// Members saved: public instance fields, non-public fields marked [SerializeField], and public properties with a
    /// public getter and setter. Unity value types (Vector3, Color, ...) save their fields only. A class without a
    /// parameterless constructor is created blank (no constructor run), unless it has get-only properties that only
    /// a constructor can fill (UniRx.Tuple). Derived runtime types are kept with "$type" where the declared type differs.
    /// </summary>
    internal static class SaveGameJson
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ContractResolver = new SaveGameContractResolver(),
        };

        private sealed class SaveGameContractResolver : DefaultContractResolver
        {
            private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                bool unityValue = objectType.IsValueType && objectType.Namespace == "UnityEngine";
                bool viaConstructor = UsesConstructor(objectType);
                List<Type> chain = new List<Type>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(Instance | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsLiteral || f.IsInitOnly || f.IsNotSerialized || f.Name.Contains('<'))
                        {
                            continue;
                        }
                        if (f.IsPublic || HasSerializeField(f))
                        {
                            members.Add(f);
                        }
                    }
                    if (unityValue)
                    {
                        continue;
                    }
                    foreach (PropertyInfo p in t.GetProperties(Instance | BindingFlags.DeclaredOnly))
                    {
                        if (p.GetIndexParameters().Length > 0 || p.GetMethod == null || !p.GetMethod.IsPublic)
                        {
                            continue;
                        }
                        bool settable = p.SetMethod != null && p.SetMethod.IsPublic;
                        if ((settable || viaConstructor) && !members.Any(m => m.Name == p.Name))
                        {
                            members.Add(p);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                if (member is FieldInfo)
                {
                    property.Readable = true;
                    property.Writable = true;
                }
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && !objectType.IsAbstract && !objectType.IsInterface
                    && objectType.GetConstructor(Type.EmptyTypes) == null && !UsesConstructor(objectType))
                {
                    contract.OverrideCreator = null;
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }

            /// <summary>A type whose state sits in public get-only properties: only its constructor can rebuild it.</summary>
            private static bool UsesConstructor(Type type)
            {
                if (type.GetConstructor(Type.EmptyTypes) != null || type.GetConstructors().Length != 1)
                {
                    return false;
                }
                return type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                    .Any(p => p.GetIndexParameters().Length == 0 && p.SetMethod == null)
                    && !type.GetFields(BindingFlags.Instance | BindingFlags.Public).Any();
            }

            private static bool HasSerializeField(FieldInfo f)
            {
                return f.GetCustomAttributes(false).Any(a => a.GetType().Name == "SerializeField");
            }
        }
    }
}

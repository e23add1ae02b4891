// Part of the PlayMaker stand-in: reads an FsmTemplate's Fsm from its JSON data file; own code.
using System;
using System.Collections.Generic;
using System.Reflection;
using HutongGames.PlayMaker;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// An Fsm as data: { "variables": { name: value }, "globalTransitions": { event: state },
/// "states": { name: { "actions": [ { "$type": ActionClass, field: value } ], "transitions": { event: state } } } }.
/// The first state is the start state. A field value is the plain value; { "var": name } names an FSM variable (for
/// Fsm* fields and FsmOwnerDefault); an FsmEvent is its name; an enum its member name; a UnityEngine.Object a
/// Resources path; a vector an array of numbers; a nested object or action an object of its fields.
/// </summary>
public class FsmJson : JsonConverter
{
    private static readonly Dictionary<string, Type> s_actionTypes = new Dictionary<string, Type>();

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(Fsm);
    }

    /// <summary>
    /// CanWrite is fixed at false here, while Json.NET's JsonConverter returns true by default. As
    /// a result, the serializer uses this converter only to read an Fsm, and WriteJson, which
    /// throws, is reached only by a direct call.
    /// </summary>
    public override bool CanWrite
    {
        get { return false; }
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        JObject data = JObject.Load(reader);
        Fsm fsm = new Fsm();
        foreach (JProperty v in Properties(data["variables"]))
        {
            fsm.Variables.Bind(Variable(v.Name, v.Value));
        }
        fsm.GlobalTransitions = Transitions(data["globalTransitions"]);
        List<FsmState> states = new List<FsmState>();
        foreach (JProperty s in Properties(data["states"]))
        {
            List<FsmStateAction> actions = new List<FsmStateAction>();
            foreach (JToken a in s.Value["actions"] ?? new JArray())
            {
                actions.Add((FsmStateAction)Populate(Activator.CreateInstance(ActionType((string)a["$type"]), true), (JObject)a));
            }
            states.Add(new FsmState(fsm) { Name = s.Name, Actions = actions.ToArray(), Transitions = Transitions(s.Value["transitions"]) });
        }
        fsm.States = states.ToArray();
        return fsm;
    }

    private static IEnumerable<JProperty> Properties(JToken token)
    {
        return token is JObject o ? o.Properties() : new JProperty[0];
    }

    private static FsmTransition[] Transitions(JToken token)
    {
        List<FsmTransition> list = new List<FsmTransition>();
        foreach (JProperty t in Properties(token))
        {
            list.Add(new FsmTransition { FsmEvent = FsmEvent.GetFsmEvent(t.Name), ToState = (string)t.Value });
        }
        return list.ToArray();
    }

    private static NamedVariable Variable(string name, JToken value)
    {
        NamedVariable v;
        switch (value.Type)
        {
            case JTokenType.Boolean: v = new FsmBool(name) { Value = (bool)value }; break;
            case JTokenType.Integer: v = new FsmInt(name) { Value = (int)value }; break;
            case JTokenType.Float: v = new FsmFloat(name) { Value = (float)value }; break;
            default: v = new FsmString(name) { Value = (string)value }; break;
        }
        return v;
    }

    private static Type ActionType(string name)
    {
        Type found;
        if (s_actionTypes.TryGetValue(name ?? "", out found))
        {
            return found;
        }
        foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type[] types;
            try
            {
                types = a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = Array.FindAll(e.Types, t => t != null);
            }
            foreach (Type t in types)
            {
                if (t.Name == name && typeof(FsmStateAction).IsAssignableFrom(t) && !t.IsAbstract)
                {
                    s_actionTypes[name] = t;
                    return t;
                }
            }
        }
        throw new JsonSerializationException("FSM template: no action class " + name);
    }

    /// <summary>Sets the object's public fields named in the JSON object.</summary>
    private static object Populate(object target, JObject data)
    {
        foreach (JProperty p in data.Properties())
        {
            if (p.Name == "$type")
            {
                continue;
            }
            FieldInfo f = target.GetType().GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
            if (f == null)
            {
                throw new JsonSerializationException("FSM template: " + target.GetType().Name + " has no field " + p.Name);
            }
            f.SetValue(target, Value(p.Value, f.FieldType, f));
        }
        return target;
    }

    private static object Value(JToken token, Type type, FieldInfo field)
    {
        if (token.Type == JTokenType.Null)
        {
            return null;
        }
        string variable = token is JObject o && o["var"] != null ? (string)o["var"] : null;
        if (type == typeof(FsmOwnerDefault))
        {
            FsmOwnerDefault owner = new FsmOwnerDefault();
            if (variable != null)
            {
                owner.OwnerOption = OwnerDefaultOption.SpecifyGameObject;
                owner.GameObject = new FsmGameObject(variable);
            }
            return owner;
        }
        if (typeof(NamedVariable).IsAssignableFrom(type))
        {
            NamedVariable v = (NamedVariable)Activator.CreateInstance(type);
            if (variable != null)
            {
                v.Name = variable;
                v.UseVariable = true;
            }
            else if (v is FsmEnum e)
            {
                e.Value = (Enum)Enum.Parse(field.GetCustomAttribute<ObjectTypeAttribute>().ObjectType, (string)token);
            }
            else if (v is FsmArray array)
            {
                array.Values = token.ToObject<object[]>();
            }
            else
            {
                Type valueType = type.BaseType.GetGenericArguments()[0];
                v.RawValue = Value(token, valueType, field);
            }
            return v;
        }
        if (type == typeof(FsmEvent))
        {
            return FsmEvent.GetFsmEvent((string)token);
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            return Resources.Load((string)token, type);
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, (string)token);
        }
        if (type == typeof(Vector2) || type == typeof(Vector3))
        {
            float[] xyz = token.ToObject<float[]>();
            return type == typeof(Vector2) ? (object)new Vector2(xyz[0], xyz[1]) : new Vector3(xyz[0], xyz[1], xyz.Length > 2 ? xyz[2] : 0f);
        }
        if (type.IsArray)
        {
            JArray items = (JArray)token;
            Array result = Array.CreateInstance(type.GetElementType(), items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                result.SetValue(Value(items[i], type.GetElementType(), field), i);
            }
            return result;
        }
        if (token is JObject nested)
        {
            return Populate(Activator.CreateInstance(type, true), nested);
        }
        return token.ToObject(type);
    }
}

// Stand-in for PlayMaker's FsmVariables (an FSM's variables by name); own code written from the game's calls.
using System;
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// The named variables of one FSM. A lookup by name always gives a variable: a missing one is created
    /// (empty value) and kept, so later lookups and bound action fields share it.
    /// </summary>
    public class FsmVariables
    {
        private readonly List<NamedVariable> variables = new List<NamedVariable>();

        public FsmVariables()
        {
        }

        public FsmVariables(FsmVariables source)
        {
            if (source != null)
            {
                foreach (NamedVariable v in source.variables)
                {
                    variables.Add(v.Clone());
                }
            }
        }

        /// <summary>The variable with this name, whatever its type, or null.</summary>
        public NamedVariable GetVariable(string name)
        {
            return variables.Find(v => v.Name == name);
        }

        public NamedVariable[] GetAllNamedVariables()
        {
            return variables.ToArray();
        }

        public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }
        public FsmInt GetFsmInt(string name) { return Get<FsmInt>(name); }
        public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
        public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
        public FsmVector2 GetFsmVector2(string name) { return Get<FsmVector2>(name); }
        public FsmVector3 GetFsmVector3(string name) { return Get<FsmVector3>(name); }
        public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }
        public FsmObject GetFsmObject(string name) { return Get<FsmObject>(name); }
        public FsmEnum GetFsmEnum(string name) { return Get<FsmEnum>(name); }
        public FsmArray GetFsmArray(string name) { return Get<FsmArray>(name); }

        private T Get<T>(string name) where T : NamedVariable, new()
        {
            if (string.IsNullOrEmpty(name))
            {
                // No name: a "none" variable, not kept.
                T none = new T();
                none.UseVariable = true;
                return none;
            }
            foreach (NamedVariable v in variables)
            {
                if (v.Name == name && v is T found)
                {
                    return found;
                }
            }
            T created = new T();
            created.Name = name;
            created.UseVariable = true;
            variables.Add(created);
            return created;
        }

        /// <summary>
        /// The FSM's variable matching a named action field: the existing one of the same type and name, or the
        /// field's own instance, which is then kept as the FSM's variable.
        /// </summary>
        internal NamedVariable Bind(NamedVariable field)
        {
            Type type = field.GetType();
            foreach (NamedVariable v in variables)
            {
                if (v.Name == field.Name && v.GetType() == type)
                {
                    return v;
                }
            }
            variables.Add(field);
            return field;
        }
    }
}

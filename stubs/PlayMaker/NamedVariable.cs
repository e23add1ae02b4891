// Stand-in for PlayMaker's NamedVariable and the Fsm* variable types (value holders with names); own code written from the game's calls.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// A variable an action field or an FSM holds. A named one (UseVariable with a Name) is shared with the FSM's
    /// variable of that name; IsNone means "use a variable" with no variable chosen.
    /// </summary>
    public abstract class NamedVariable
    {
        private string name = "";

        public string Name
        {
            get { return name; }
            set { name = value ?? ""; }
        }

        public bool UseVariable { get; set; }

        public bool IsNone
        {
            get { return UseVariable && string.IsNullOrEmpty(name); }
        }

        protected NamedVariable()
        {
        }

        protected NamedVariable(string name)
        {
            Name = name;
            UseVariable = !string.IsNullOrEmpty(name);
        }

        protected NamedVariable(NamedVariable source)
        {
            if (source != null)
            {
                name = source.name;
                UseVariable = source.UseVariable;
            }
        }

        /// <summary>The value as an object (used by the runner to copy and compare variables).</summary>
        public abstract object RawValue { get; set; }

        /// <summary>A new variable with the same name and value.</summary>
        public abstract NamedVariable Clone();

        public override string ToString()
        {
            object v = RawValue;
            return v == null ? "" : v.ToString();
        }
    }

    /// <summary>Shared storage of the single-value Fsm* types.</summary>
    public abstract class NamedVariable<T> : NamedVariable
    {
        protected T value;

        public virtual T Value
        {
            get { return value; }
            set { this.value = value; }
        }

        protected NamedVariable()
        {
        }

        protected NamedVariable(string name) : base(name)
        {
        }

        protected NamedVariable(NamedVariable<T> source) : base(source)
        {
            if (source != null)
            {
                value = source.Value;
            }
        }

        public override object RawValue
        {
            get { return Value; }
            set { Value = value == null ? default(T) : (T)value; }
        }
    }

    public class FsmFloat : NamedVariable<float>
    {
        public FsmFloat() { }
        public FsmFloat(string name) : base(name) { }
        public FsmFloat(FsmFloat source) : base(source) { }
        public override NamedVariable Clone() { return new FsmFloat(this); }
        public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
    }

    public class FsmInt : NamedVariable<int>
    {
        public FsmInt() { }
        public FsmInt(string name) : base(name) { }
        public FsmInt(FsmInt source) : base(source) { }
        public override NamedVariable Clone() { return new FsmInt(this); }
        public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
    }

    public class FsmBool : NamedVariable<bool>
    {
        public FsmBool() { }
        public FsmBool(string name) : base(name) { }
        public FsmBool(FsmBool source) : base(source) { }
        public override NamedVariable Clone() { return new FsmBool(this); }
        public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
    }

    public class FsmString : NamedVariable<string>
    {
        public FsmString() { value = ""; }
        public FsmString(string name) : base(name) { value = ""; }
        public FsmString(FsmString source) : base(source) { }
        public override NamedVariable Clone() { return new FsmString(this); }
        public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
    }

    public class FsmVector2 : NamedVariable<Vector2>
    {
        public FsmVector2() { }
        public FsmVector2(string name) : base(name) { }
        public FsmVector2(FsmVector2 source) : base(source) { }
        public override NamedVariable Clone() { return new FsmVector2(this); }
        public static implicit operator FsmVector2(Vector2 value) { return new FsmVector2 { Value = value }; }
    }

    public class FsmVector3 : NamedVariable<Vector3>
    {
        public FsmVector3() { }
        public FsmVector3(string name) : base(name) { }
        public FsmVector3(FsmVector3 source) : base(source) { }
        public override NamedVariable Clone() { return new FsmVector3(this); }
        public static implicit operator FsmVector3(Vector3 value) { return new FsmVector3 { Value = value }; }
    }

    /// <summary>
    /// This stub declares no implicit conversion from Color, unlike PlayMaker's FsmColor, which
    /// converts implicitly from its value type. The same holds for FsmRect, FsmQuaternion,
    /// FsmGameObject, FsmObject, FsmMaterial and FsmTexture below, so a plain value cannot be
    /// assigned straight to a field of these types.
    /// </summary>
    public class FsmColor : NamedVariable<Color>
    {
        public FsmColor() { }
        public FsmColor(string name) : base(name) { }
        public FsmColor(FsmColor source) : base(source) { }
        public override NamedVariable Clone() { return new FsmColor(this); }
    }

    public class FsmRect : NamedVariable<Rect>
    {
        public FsmRect() { }
        public FsmRect(string name) : base(name) { }
        public FsmRect(FsmRect source) : base(source) { }
        public override NamedVariable Clone() { return new FsmRect(this); }
    }

    public class FsmQuaternion : NamedVariable<Quaternion>
    {
        public FsmQuaternion() { }
        public FsmQuaternion(string name) : base(name) { }
        public FsmQuaternion(FsmQuaternion source) : base(source) { }
        public override NamedVariable Clone() { return new FsmQuaternion(this); }
    }

    public class FsmGameObject : NamedVariable<GameObject>
    {
        public FsmGameObject() { }
        public FsmGameObject(string name) : base(name) { }
        public FsmGameObject(FsmGameObject source) : base(source) { }
        public override NamedVariable Clone() { return new FsmGameObject(this); }
    }

    public class FsmObject : NamedVariable<UnityEngine.Object>
    {
        public FsmObject() { }
        public FsmObject(string name) : base(name) { }
        public FsmObject(FsmObject source) : base(source) { }
        public override NamedVariable Clone() { return new FsmObject(this); }
    }

    public class FsmMaterial : NamedVariable<Material>
    {
        public FsmMaterial() { }
        public FsmMaterial(string name) : base(name) { }
        public FsmMaterial(FsmMaterial source) : base(source) { }
        public override NamedVariable Clone() { return new FsmMaterial(this); }
    }

    public class FsmTexture : NamedVariable<Texture>
    {
        public FsmTexture() { }
        public FsmTexture(string name) : base(name) { }
        public FsmTexture(FsmTexture source) : base(source) { }
        public override NamedVariable Clone() { return new FsmTexture(this); }
    }

    /// <summary>An enum value; with no value set it reads as the zero value of EnumType (when known).</summary>
    public class FsmEnum : NamedVariable<Enum>
    {
        public Type EnumType { get; set; }

        public FsmEnum() { }
        public FsmEnum(string name) : base(name) { }
        public FsmEnum(FsmEnum source) : base(source)
        {
            if (source != null)
            {
                EnumType = source.EnumType;
            }
        }

        public override Enum Value
        {
            get
            {
                if (value == null && EnumType != null && EnumType.IsEnum)
                {
                    return (Enum)Enum.ToObject(EnumType, 0);
                }
                return value;
            }
            set
            {
                this.value = value;
                if (value != null)
                {
                    EnumType = value.GetType();
                }
            }
        }

        public override NamedVariable Clone() { return new FsmEnum(this); }
    }

    /// <summary>An array of boxed values.</summary>
    public class FsmArray : NamedVariable
    {
        private object[] values = new object[0];

        public object[] Values
        {
            get { return values; }
            set { values = value; }
        }

        public int Length
        {
            get { return values == null ? 0 : values.Length; }
        }

        public FsmArray() { }
        public FsmArray(string name) : base(name) { }
        public FsmArray(FsmArray source) : base(source)
        {
            if (source != null && source.values != null)
            {
                values = (object[])source.values.Clone();
            }
        }

        public object Get(int index)
        {
            return values[index];
        }

        public override object RawValue
        {
            get { return values; }
            set { values = value as object[]; }
        }

        public override NamedVariable Clone() { return new FsmArray(this); }
    }
}

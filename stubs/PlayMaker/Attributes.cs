// Stand-in for PlayMaker's editor attributes and enums (inert markers); own code written from the game's calls.
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// Only three categories exist in this stub, while PlayMaker's ActionCategory has many more, so
    /// an action that names any other category will not compile against it.
    /// </summary>
    public enum ActionCategory
    {
        GameObject,
        Logic,
        StateMachine
    }

    /// <summary>
    /// This stub offers only three hints, while PlayMaker's UIHint has many more, so an action
    /// field marked with any other hint will not compile against it.
    /// </summary>
    public enum UIHint
    {
        Layer,
        Tag,
        Variable
    }

    public enum VariableType
    {
        GameObject,
        String,
        Vector2
    }

    public enum Trigger2DType
    {
        OnTriggerEnter2D,
        OnTriggerStay2D,
        OnTriggerExit2D
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public string Category { get; private set; }

        public ActionCategoryAttribute(string category)
        {
            Category = category;
        }

        public ActionCategoryAttribute(ActionCategory category)
        {
            Category = category.ToString();
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public string Text { get; private set; }

        public TooltipAttribute(string text)
        {
            Text = text;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHint Hint { get; private set; }

        public UIHintAttribute(UIHint hint)
        {
            Hint = hint;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CheckForComponentAttribute : Attribute
    {
        public Type Type0 { get; private set; }

        public CheckForComponentAttribute(Type type0)
        {
            Type0 = type0;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HasFloatSliderAttribute : Attribute
    {
        public float MinValue { get; private set; }
        public float MaxValue { get; private set; }

        public HasFloatSliderAttribute(float minValue, float maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }
    }

    /// <summary>Names the type an FsmObject/FsmEnum field holds; the runner uses it to give an FsmEnum its enum type.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ObjectTypeAttribute : Attribute
    {
        public Type ObjectType { get; private set; }

        public ObjectTypeAttribute(Type objectType)
        {
            ObjectType = objectType;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ArrayEditorAttribute : Attribute
    {
        public VariableType VariableType { get; private set; }
        public string ElementName { get; private set; }
        public int FixedSize { get; private set; }
        public int MinSize { get; private set; }
        public int MaxSize { get; private set; }

        public ArrayEditorAttribute(VariableType variableType, string elementName = "", int fixedSize = 0, int minSize = 0, int maxSize = 65536)
        {
            VariableType = variableType;
            ElementName = elementName;
            FixedSize = fixedSize;
            MinSize = minSize;
            MaxSize = maxSize;
        }
    }
}

// Stand-in for PlayMaker's FsmOwnerDefault, FunctionCall and ActionHelpers; own code written from the game's calls.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }

    /// <summary>A target object: the FSM's owner, or the object in GameObject.</summary>
    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption { get; set; }

        public FsmGameObject GameObject { get; set; }

        public FsmOwnerDefault()
        {
            OwnerOption = OwnerDefaultOption.UseOwner;
            GameObject = new FsmGameObject();
        }

        public FsmOwnerDefault(FsmOwnerDefault source)
        {
            OwnerOption = source.OwnerOption;
            GameObject = source.GameObject == null ? new FsmGameObject() : new FsmGameObject(source.GameObject);
        }
    }

    /// <summary>A typed parameter chosen by ParameterType ("None", "bool", "int", ...).</summary>
    public class FunctionCall
    {
        public FsmBool BoolParameter = new FsmBool();
        public FsmInt IntParameter = new FsmInt();
        public FsmFloat FloatParameter = new FsmFloat();
        public FsmString StringParameter = new FsmString();
        public FsmVector2 Vector2Parameter = new FsmVector2();
        public FsmVector3 Vector3Parameter = new FsmVector3();
        public FsmRect RectParamater = new FsmRect();
        public FsmGameObject GameObjectParameter = new FsmGameObject();
        public FsmMaterial MaterialParameter = new FsmMaterial();
        public FsmTexture TextureParameter = new FsmTexture();
        public FsmColor ColorParameter = new FsmColor();
        public FsmQuaternion QuaternionParameter = new FsmQuaternion();
        public FsmObject ObjectParameter = new FsmObject();
        public FsmEnum EnumParameter = new FsmEnum();
        public FsmArray ArrayParameter = new FsmArray();

        public string ParameterType { get; set; } = "None";
    }

    public static class ActionHelpers
    {
        /// <summary>Editor-time check of the owner's 2D physics set-up: nothing to report here.</summary>
        public static string CheckOwnerPhysics2dSetup(GameObject gameObject)
        {
            return string.Empty;
        }
    }
}

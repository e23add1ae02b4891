/*
 * Sends a named event through the vp_ event classes, either globally or to one GameObject,
 * optionally carrying a single parameter taken from a PlayMaker FunctionCall. OnEnter resolves the
 * target and DoSendMessage boxes the parameter selected by FunctionCall.ParameterType. It then
 * chooses one of four send calls depending on whether a target and a parameter exist, and the
 * action finishes in the same frame.
 */
using UnityEngine;
using System;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction")]
    public class SendVpEvent : FsmStateAction
    {
        [Tooltip("接收的对象，如果为空发的是全局消息，如果不为空发的是指定对象消息")]
        public FsmOwnerDefault gameObject;

        public FsmString eventName;

        [RequiredField]
        public FunctionCall functionCall;
        
        /// <summary>
        /// Reset clears the target and the function call; eventName keeps its value.
        /// </summary>
        public override void Reset()
        {
            gameObject = null;

            functionCall = null;
        }

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            DoSendMessage(go);
            Finish();
        }

        void DoSendMessage(GameObject _go)
        {
            // An empty or null event name sends nothing, but OnEnter still finishes afterwards.
            if (string.IsNullOrEmpty(eventName.Value)) return;

            object _para = null;
            // The type string selects which typed FunctionCall field is boxed into _para. "None"
            // and any type not listed leave it null.
            switch(functionCall.ParameterType)
            {
                case "None":
                    break;

                case "bool":
                    _para = functionCall.BoolParameter.Value;
                    break;

                case "int":
                    _para = functionCall.IntParameter.Value;
                    break;

                case "float":
                    _para = functionCall.FloatParameter.Value;
                    break;

                case "string":
                    _para = functionCall.StringParameter.Value;
                    break;

                case "Vector2":
                    _para = functionCall.Vector2Parameter.Value;
                    break;

                case "Vector3":
                    _para = functionCall.Vector3Parameter.Value;
                    break;

                case "Rect":
                    _para = functionCall.RectParamater.Value;
                    break;

                case "GameObject":
                    _para = functionCall.GameObjectParameter.Value;
                    break;

                case "Material":
                    _para = functionCall.MaterialParameter.Value;
                    break;

                case "Texture":
                    _para = functionCall.TextureParameter.Value;
                    break;

                case "Color":
                    _para = functionCall.ColorParameter.Value;
                    break;

                case "Quaternion":
                    _para = functionCall.QuaternionParameter.Value;
                    break;

                case "Object":
                    _para = functionCall.ObjectParameter.Value;
                    break;

                case "Enum":
                    _para = functionCall.EnumParameter.Value;
                    break;

                case "Array":
                    // Array passes the whole value array as a single object rather than as
                    // separate arguments.
                    _para = functionCall.ArrayParameter.Values;
                     break;
            }
            // A null resolved target sends a global event. A null _para, whether from "None" or
            // from a parameter whose value is null, picks the parameterless overload.
            if (_go == null)
            {
                if(_para == null)
                {
                    vp_GlobalEvent.Send(eventName.Value);
                }
                else
                {
                    vp_GlobalEvent<object>.Send(eventName.Value,_para);
                }

            }
            else
            {
                if(_para == null)
                {
                    vp_TargetEvent.Send(_go, eventName.Value, vp_TargetEventOptions.DontRequireReceiver);
                }
                else
                {
                    vp_TargetEvent<object>.Send(_go, eventName.Value, _para, vp_TargetEventOptions.DontRequireReceiver);
                }
            }
        }
    }
}

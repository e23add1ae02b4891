/*
 * Reads one button on entry, and every frame when isUpdate is true, in the mode chosen by type.
 * The modes are Down, Up, or held for any other value. The result goes to saveValue and to
 * IsTrueEvent or IsFalseFsmEvent when those are set. A "Jump" reading is forced false while the
 * hero's IsJump flag is false.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityStandardAssets.CrossPlatformInput;

[ActionCategory("MyAction/Input")]
public class GetButtonInput : FsmStateAction
{
    [RequiredField]
    public FsmString keyName;
    public ButtonType type;
    /// <summary>
    /// 是否关闭优化
    /// </summary>
    public FsmBool isUpdate;
    public FsmBool saveValue;
    public FsmBool isHoldTrue;
    public FsmEvent IsTrueEvent;
    public FsmEvent IsFalseFsmEvent;

    private Role role;

    public override void OnEnter()
    {
        base.OnEnter();
        Checking();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (isUpdate.Value)
        {
            Checking();
        }
    }

    private void Checking()
    {
        bool isButton = false;
        if (type == ButtonType.Down)
        {
            isButton = CrossPlatformInputManager.GetButtonDown(keyName.Value);
        }
        else if (type == ButtonType.Up)
        {
            isButton = CrossPlatformInputManager.GetButtonUp(keyName.Value);
        }
        else
        {
            isButton = CrossPlatformInputManager.GetButton(keyName.Value);
        }
        //判断是否能跳跃
        if(string.Equals(keyName.Value, "Jump"))
        {
            if(!GameUtils.Hero.IsJump)
            {
                isButton = false;
            }
        }

        if (isButton)
        {
            saveValue.Value = isButton;
            if(keyName.Value == "Attack")
            {

            }
        }
        else
        {
            // With isHoldTrue set, a false reading leaves saveValue alone. For example, a press in
            // one frame stores true, and a release in the next keeps it true.
            if (!isHoldTrue.Value)
            {
                saveValue.Value = isButton;
            }
        }

        if (isButton)
        {
            if(IsTrueEvent!=null)
            {
                Fsm.Event(IsTrueEvent);
            }
            
        }
        else
        {
            if (IsFalseFsmEvent!=null)
            {
                Fsm.Event(IsFalseFsmEvent);
            }
        }
    }
}

/*
 * Watches an avatar's animation events and, while a checking window is open, polls the listed
 * cross-platform input axes each frame to pick one of two FSM events. OnEnter resolves the owner
 * and subscribes to the avatar's onEvent, and OnExit unsubscribes and closes the window. An event
 * named EventName toggles isChecking. An event named FiltrationEventName closes an open window for
 * one frame and reopens it on the next.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityStandardAssets.CrossPlatformInput;
using UniRx;

[ActionCategory("MyAction/Input")]
public class AvatarAxisInput : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    public FsmOwnerDefault gameObject;
    /// <summary>
    /// 当收到avartr的event.name触发
    /// </summary>
    [RequiredField]
    public FsmString EventName;


    public FsmString FiltrationEventName;

    [RequiredField]
    public FsmString[] keyNames;
    public FsmEvent IsTrueEvent;
    public FsmEvent IsFalseFsmEvent;

    /// <summary>
    /// Starts false and is set false again in OnExit, so axes are only polled between matching
    /// avatar events.
    /// </summary>
    private bool isChecking;

    private GameObject go;

    public  bool isdebug;


    public override void OnEnter()
    {
        base.OnEnter();
        go = Fsm.GetOwnerDefaultTarget(gameObject);


        // If UpdateCache fails, the action finishes before the event subscription is made.
        if (!UpdateCache(go))
        {
            Finish(); Debug.LogError("AvatarAxisInput 参数错误"); return;
        }
        avatar.onEvent += OnEvent;
    }

    public override void OnExit()
    {
        base.OnExit();
        avatar.onEvent -= OnEvent;
        debug.log( isdebug, "离开动画");
        isChecking = false;
    }

    private void OnEvent(Avatar.Event evt)
    {
        debug.log( isdebug, evt.name);

        // The filter test runs first, so a name equal to both FiltrationEventName and EventName is
        // only filtered and never toggles the window.
        if (FiltrationEventName!=null && StringTool.StringSame(evt.name, FiltrationEventName.Value))
        {
            debug.log( isdebug, "过滤动画", evt.name,isChecking);

            // Only an open window is paused and reopened next frame, so polling skips exactly one
            // frame; a closed window stays closed.
            if (isChecking)
            {
                isChecking = false;

                Observable.NextFrame().Subscribe(_ =>
                {
    
                    isChecking = true;

                });
            }
            return;

        }


        if (evt.name == EventName.Value)
        {
            // The first matching event opens the window and the second closes it, so two markers
            // bound an interruptible span.
            isChecking = !isChecking;
           
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (isChecking)
        {
            Checking();
        }
    }

    /// <summary>
    /// Sends IsTrueEvent when any named axis is non-zero, otherwise IsFalseFsmEvent, on every frame
    /// the window is open; an empty keyNames array always gives the false event.
    /// </summary>
    private void Checking()
    {
        bool isButton = false;
        for (int i = 0; i < keyNames.Length; i++)
        {
            float axis = CrossPlatformInputManager.GetAxis(keyNames[i].Value);
            if (axis != 0)
            {
                isButton = true;
                break;
            }
        }



        if (isButton)
        {
            debug.log( isdebug, "打断动画");
            Fsm.Event(IsTrueEvent);
        }
        else
        {
            debug.log( isdebug, "没能打断动画");
            Fsm.Event(IsFalseFsmEvent);
        }
    }
}

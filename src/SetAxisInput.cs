/*
 * Reads named input axes on entry and on every update and writes them to saveVector2.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction/Input")]
public class SetAxisInput : FsmStateAction
{
    [RequiredField]
    public FsmString[] keyNames;

    [RequiredField]
    public FsmVector2 saveVector2;

    public override void OnEnter()
    {
        base.OnEnter();
        Checking();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        Checking();
    }

    void Checking()
    {
        Vector2 temp = Vector2.zero;
        // The first name feeds x and every later one overwrites y, so with three names the third
        // wins; with no names the result is zero.
        for (int i = 0; i < keyNames.Length; i++)
        {
            float value = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis(keyNames[i].Value);
            if (i == 0)
            {
                temp.x = value;
            }
            else
            {
                temp.y = value;
            }
        }
        saveVector2.Value = temp;
    }
}

/*
 * Starts a DOMaterialColor fade from strColor to endColor over ContinueTime, then after OverTime
 * disables that component, which turns the skeleton white, and finishes only then.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

[ActionCategory("MyAction")]
public class DOMaterialGradientColorAction : ComponentAction<DOMaterialColor>
{
    [RequiredField]
    [CheckForComponent(typeof(DOMaterialColor))]
    public FsmOwnerDefault gameObject;

    public Color strColor = Color.white;
    public Color endColor = Color.white;

    public FsmFloat ContinueTime;
    public FsmFloat OverTime;

    public override void OnEnter()
    {
        base.OnEnter();
        var go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (UpdateCache(go) == false)
        {
            Finish();
            Debug.LogError("DOMaterialColorAction 参数错误");
            return;
        }

        doMat.SetGradient(strColor, endColor, ContinueTime.Value);


        // An OverTime shorter than ContinueTime cuts the fade off before it reaches endColor.
        Timer.Instance.Add(OverTime.Value, 1, () =>
        {
            if (doMat)
            {
                doMat.enabled = false;
            }
            Finish();
        });
    }
}

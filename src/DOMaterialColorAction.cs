/*
 * Schedules one DOMaterialColor.SetData call per DoMatData entry after that entry's Delay, then
 * finishes immediately, so the timed calls run after the state has moved on; each call restarts
 * the blink with its own color and frame counts.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

[System.Serializable]
public class DoMat
{
    public Color Color;
    public float Delay;
    public int InitFrame;
    public int AddFrame;
}

[ActionCategory("MyAction")]
public class DOMaterialColorAction : ComponentAction<DOMaterialColor>
{
    [RequiredField]
    [CheckForComponent(typeof(DOMaterialColor))]
    public FsmOwnerDefault gameObject;
    public DoMat[] DoMatData;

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


        for (int i = 0; i < DoMatData.Length; i++)
        {
            // Copying i gives each callback its own index; the loop variable itself would be
            // shared by all the closures.
            var index = i;
            Timer.Instance.Add(DoMatData[index].Delay, 0, () =>
            {
                doMat.SetData(DoMatData[index].Color, DoMatData[index].InitFrame, DoMatData[index].AddFrame);
            });
        }



        Finish();
    }
}

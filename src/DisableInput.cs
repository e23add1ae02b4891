/*
 * Disables every GraphicRaycaster the scene search finds while the state runs, so UI stops
 * receiving pointer input, and enables them on exit. The exit pass searches again and enables all
 * it finds, including any that were off before entering.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

[ActionCategory("MyAction")]
public class DisableInput : FsmStateAction
{
    public override void OnEnter()
    {
        base.OnEnter();
        SetUIInput(false);
    }

    public override void OnExit()
    {
        base.OnExit();
        SetUIInput(true);
    }

    private void SetUIInput(bool enable)
    {
        GraphicRaycaster[] graphicRaycaster = UnityEngine.Object.FindObjectsOfType<GraphicRaycaster>();
        for (int i = 0; i < graphicRaycaster.Length; i++)
        {
            graphicRaycaster[i].enabled = enable;
        }
    }
}

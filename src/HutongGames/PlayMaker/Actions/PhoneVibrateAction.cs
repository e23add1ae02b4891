/*
 * Asks EffectsMgr to run its handheld effect for time seconds and finishes at once. OverEvent,
 * when set, is sent later from the effect's callback rather than before Finish.
 */
using UnityEngine.SceneManagement;
namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 手机震动
    /// </summary>
    [ActionCategory("MyAction/Tool")]
    public class PhoneVibrateAction : FsmStateAction
    {
        public FsmEvent OverEvent;
        public FsmFloat time=0.2f;
        public override void OnEnter()
        {
            EffectsMgr.ins.Handhelds(time.Value,()=>{
                if(OverEvent!=null)
                    Fsm.Event(OverEvent);
            });
            Finish();
        }
    }
}

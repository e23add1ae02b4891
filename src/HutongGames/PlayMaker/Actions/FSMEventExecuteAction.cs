/*
 * Finds a node by name under the scene object and sends the named event to the named FSM on it. It
 * logs when the node is missing and finishes in both cases.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction/Tool")]
    public class FSMEventExecuteAction : FsmStateAction
    {
        public FsmString ObjName;
        public FsmString fsmNuam;
        public FsmString EventName;

        public override void OnEnter()
        {
            UnityEngine.Transform trans = UnGfx.FindNode(GameUtils.Scene.gameObject, ObjName.Value);

            if (trans)
            {
                GameUtils.SendObjFsmEvent(trans.gameObject, EventName.Value, fsmNuam.Value);
            }
            else
            {
                debug.log(this,"没有找到对象!!!!!!");
            }

            Finish();
        }
    }
}

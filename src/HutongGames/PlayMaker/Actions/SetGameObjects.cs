/*
 * Copies the GameObject resolved from Get, either the owner or a chosen object, into the Set
 * variable and finishes in the same frame.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction/Tool")]
    /// <summary>
    /// 设置game变量
    /// </summary>
    public class SetGameObjects : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault Get;

        public FsmGameObject Set;

        public override void Reset()
        {
            Get = null;
            Set = null;
        }

        public override void OnEnter()
        {

            Set.Value = Fsm.GetOwnerDefaultTarget(Get);

            Finish();
        }
    }
}

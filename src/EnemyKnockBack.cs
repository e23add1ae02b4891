/*
 * Move action with empty enter, update and exit handlers: it moves nothing and never finishes by
 * itself.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

    [ActionCategory("MyAction/Move")]
    public class EnemyKnockBack : FsmStateAction
    {
        public PosMove posMove;

        private float holdTime;

        private float speed;

        public override void OnEnter()
        {
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
         
        }
    }

/*
 * Pushes the owner every frame along the fixed vector normalizedV3, with no destination. Each step
 * is normalizedV3 × speed × Scale × deltaTime, with x and y then multiplied by speedScale. The
 * move ends with finishEvent and Finish once holdTime elapses. With isNav, the step passes through
 * GameUtils.toScenePosRational and NavEvent is sent when that call reports false.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Spine.Unity;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction/Move")]
    public class NormalizedMove : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        [RequiredField]
        public FsmFloat holdTime;
        [RequiredField]
        public FsmFloat speed;
        [Tooltip("播放完成后的事件")]
        public FsmEvent finishEvent;
        [Tooltip("播放完成后的事件")]
        public FsmEvent NavEvent;//碰到障碍物事件

        public FsmVector3 normalizedV3;

        public FsmBool isNav = new FsmBool(false);
        public FsmFloat Scale = new FsmFloat(1);
        public FsmBool isPointIsValid = new FsmBool(false); // 模型的点是否障碍物

        public FsmVector2 speedScale = new FsmVector2(Vector2.one);

        private GameObject go;
        private float timer;


        public bool isRoleSpeed;  //是否根据角色速度  
        BattleObject battleObject = null; //角色速度
        public override void OnEnter()
        {
            base.OnEnter();
            go = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
            if (go == null)
            {
                base.Finish();
                return;
            }
            if (isRoleSpeed) //是否根据角色速度  
            {
                // battleObject is kept between entries, so speed is loaded from the movement
                // attribute only on the first entry.
                if (battleObject == null) //角色速度  
                {
                    battleObject = go.GetComponent<BattleObject>();
                    speed.Value = battleObject.CurAttr(AttrType.MoSpd);

                }
            }
            timer = 0f;
        }

        public override void OnUpdate()
        {
            // With holdTime zero or less there is no timeout; the move goes on until the state
            // changes.
            if (holdTime.Value > 0f)
            {
                timer += Time.deltaTime;
                if (timer >= holdTime.Value)
                {
                    //超过holdTime就直接跳过吧
                    if (finishEvent != null)
                    {
                        base.Fsm.Event(finishEvent);
                    }
                    base.Finish();
                    return;
                }
            }
            Vector3 targetPos = Vector3.zero;
            Vector3 fightPos = go.transform.position;


            {
                //先算出向量
                targetPos = normalizedV3.Value * speed.Value * Scale.Value * Time.deltaTime;
                targetPos.x = targetPos.x * speedScale.Value.x;
                targetPos.y = targetPos.y * speedScale.Value.y;

                Vector3 pos = fightPos + targetPos;
                if (isNav.Value)
                {
                    bool isPathEffect = false;
                    pos = GameUtils.toScenePosRational(pos, out isPathEffect);
                    go.transform.position = pos;
                    if (!isPathEffect && isNav.Value)
                    {
                        //发出碰到障碍事件
                        Fsm.Event(NavEvent);
                        // The clamped step has already been applied before the event is sent.
                        return;
                    }
                }
                else
                {
                    go.transform.position = pos;
                }
            } 
            
            
        }
    }
}

/*
 * Computes a single retreat waypoint 3 units horizontally away from the target and a random
 * distance up or down, stores it in posList and sends finishEvent; with no target the action
 * finishes without a path.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;


    [ActionCategory("MyAction/Move")]
    public class BackPath : FsmStateAction
    {
        [RequiredField]
        [Tooltip("移动目标")]
        public FsmGameObject target;

        [ArrayEditor(VariableType.Vector2)]
        public FsmArray posList;

        [RequiredField]
        public FsmFloat minY;

        [RequiredField]
        public FsmFloat maxY;

        public FsmEvent finishEvent;

        private float offsetY;

        public override void OnEnter()
        {
            if (target.Value == null)
            {
                Finish();
                return;
            }
            Vector2 targetPos = target.Value.transform.position;
            Vector2 ownerPos = Owner.transform.position;

            var value = targetPos.x - ownerPos.x;
            Vector2 v2 = Vector2.zero;
            // A target to the right sends the point left; a target to the left, or at the same x,
            // sends it right.
            if (value > 0)
            {
                v2.x = Owner.transform.position.x - 3;
            }
            else
            {
                v2.x = Owner.transform.position.x + 3;
            }
            // Integer Random.Range(-1, 1) returns -1 or 0 and Mathf.Sign(0) is 1, so the offset
            // goes down or up with equal odds, sized between minY and maxY.
            offsetY = UnityEngine.Random.Range(minY.Value, maxY.Value)* Mathf.Sign(UnityEngine.Random.Range(-1, 1));
            v2.y = Owner.transform.position.y+ offsetY;

            SetPath(new Vector2[] { v2 });
        }

        /// <summary>
        /// 设置路径
        /// </summary>
        /// <param name="vector2"></param>
        private void SetPath(Vector2[] vector2)
        {
            object[] objects = new object[vector2.Length];
            for (int i = 0; i < vector2.Length; i++)
            {
                objects[i] = vector2[i];
            }
            if (posList == null)
            {
                posList = new FsmArray();
            }
            posList.Values = objects;
            Fsm.Event(finishEvent);
        }
    }

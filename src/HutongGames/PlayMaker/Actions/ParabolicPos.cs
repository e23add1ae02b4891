/*
 * Computes a landing point and stores it in savePos: initPos is moved offectX along x (leftward
 * when direction is LEFT), y is replaced by groundY, and z is kept. Example: initPos (2, 5, 0),
 * offectX 3, LEFT and groundY -1 give (-1, -1, 0).
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Spine.Unity;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("MyAction/Move")]
    public class ParabolicPos : FsmStateAction
    {
        [ObjectType(typeof(FaceDirection)), RequiredField]
        public FsmEnum direction;
        public FsmVector3 initPos;
        public FsmFloat offectX;
        public FsmFloat groundY;
        public FsmVector3 savePos;
        public override void OnEnter()
        {
            savePos.Value = new Vector3();
            Vector3 finalPos = new Vector3();
            if ((FaceDirection)direction.Value == FaceDirection.LEFT)
            {
                finalPos = initPos.Value + new Vector3(-offectX.Value, 0, 0);
                finalPos.y = groundY.Value;

            }
            else
            {
                finalPos = initPos.Value + new Vector3(offectX.Value, 0, 0);
                finalPos.y = groundY.Value;
            }
            savePos.Value = finalPos;
        }
    }
}

/*
 * Declares an FSM action type with no behaviour of its own.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

public class NpcAction : FsmStateAction {

}

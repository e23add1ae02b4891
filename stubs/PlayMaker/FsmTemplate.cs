// Stand-in for PlayMaker's FsmTemplate asset (a saved Fsm); own code written from the game's calls. No template assets are written.
using HutongGames.PlayMaker;
using UnityEngine;

public class FsmTemplate : ScriptableObject
{
    public Fsm fsm;
}

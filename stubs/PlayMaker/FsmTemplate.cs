// Stand-in for PlayMaker's FsmTemplate asset (a saved Fsm); own code written from the game's calls. A template is read
// from a JSON data file (Resources/templates/<name>.json, through the "templates" asset bundle): see FsmJson.
using HutongGames.PlayMaker;
using Newtonsoft.Json;
using UnityEngine;

public class FsmTemplate : ScriptableObject
{
    [JsonConverter(typeof(FsmJson))]
    public Fsm fsm;
}

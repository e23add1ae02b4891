// Stand-in for PlayMaker's FsmState (a named state with its actions and transitions); own code written from the game's calls.
namespace HutongGames.PlayMaker
{
    public class FsmState
    {
        public string Name { get; set; }

        public Fsm Fsm { get; set; }

        public FsmStateAction[] Actions { get; set; } = new FsmStateAction[0];

        public FsmTransition[] Transitions { get; set; } = new FsmTransition[0];

        public FsmState()
        {
        }

        public FsmState(Fsm fsm)
        {
            Fsm = fsm;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}

// Stand-in for PlayMaker's FsmStateAction (base of all actions, with its lifecycle hooks); own code written from the game's calls.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// An action in a state. The FSM calls Awake once, OnEnter when the state is entered, OnUpdate (and
    /// OnFixedUpdate/OnLateUpdate) each frame until Finish() is called, and OnExit when the state is left.
    /// When every action of a state has finished, the state sends FINISHED.
    /// </summary>
    public abstract class FsmStateAction
    {
        internal bool initialized;
        internal bool entered;

        public Fsm Fsm { get; private set; }

        public FsmState State { get; private set; }

        /// <summary>The GameObject that owns the FSM.</summary>
        public GameObject Owner
        {
            get { return Fsm == null ? null : Fsm.GameObject; }
        }

        /// <summary>A disabled action is skipped by the FSM.</summary>
        public bool Enabled { get; set; } = true;

        /// <summary>Set by Finish(); cleared when the state is entered.</summary>
        public bool Finished { get; private set; }

        /// <summary>True while the action is entered and not finished.</summary>
        public bool Active
        {
            get { return entered && !Finished; }
        }

        /// <summary>Attaches the action to its state (and the state's FSM).</summary>
        public void Init(FsmState state)
        {
            State = state;
            Fsm = state == null ? null : state.Fsm;
        }

        /// <summary>The action is done: no more updates; when all actions are done the state sends FINISHED.</summary>
        public void Finish()
        {
            Finished = true;
        }

        internal void BeginEnter()
        {
            Finished = false;
            entered = true;
        }

        public virtual void Reset()
        {
        }

        public virtual void OnPreprocess()
        {
        }

        public virtual void Awake()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnFixedUpdate()
        {
        }

        public virtual void OnLateUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual string ErrorCheck()
        {
            return string.Empty;
        }

        public virtual void DoTriggerEnter2D(Collider2D other)
        {
        }

        public virtual void DoTriggerStay2D(Collider2D other)
        {
        }

        public virtual void DoTriggerExit2D(Collider2D other)
        {
        }
    }
}

// Stand-in for PlayMaker's FsmEvent, FsmTransition and DelayedEvent; own code written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>An event by name. Transitions match events by name, so two instances with one name are the same event.</summary>
    public class FsmEvent
    {
        private static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();
        private static readonly FsmEvent finished = new FsmEvent("FINISHED");

        static FsmEvent()
        {
            EngineLoop.OnReset += () =>
            {
                lock (events)
                {
                    events.Clear();
                }
            };
        }

        public string Name { get; set; }

        public bool IsGlobal { get; set; }

        public FsmEvent(string name)
        {
            Name = name ?? "";
        }

        /// <summary>The event every state sends when all its actions have finished.</summary>
        public static FsmEvent Finished
        {
            get { return finished; }
        }

        /// <summary>The event with this name (one instance per name).</summary>
        public static FsmEvent GetFsmEvent(string eventName)
        {
            if (eventName == finished.Name)
            {
                return finished;
            }
            lock (events)
            {
                if (!events.TryGetValue(eventName, out FsmEvent ev))
                {
                    ev = new FsmEvent(eventName);
                    events[eventName] = ev;
                }
                return ev;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>An edge: on FsmEvent go to the state named ToState.</summary>
    public class FsmTransition
    {
        public FsmEvent FsmEvent { get; set; }

        public string ToState { get; set; }

        public string EventName
        {
            get { return FsmEvent == null ? "" : FsmEvent.Name; }
        }

        public FsmTransition()
        {
        }

        public FsmTransition(FsmTransition source)
        {
            FsmEvent = source.FsmEvent;
            ToState = source.ToState;
        }
    }

    /// <summary>An event the FSM sends after a delay (counted in FSM updates); dropped if the state exits first.</summary>
    public class DelayedEvent
    {
        private readonly Fsm fsm;
        private readonly FsmEvent fsmEvent;
        private readonly float delay;
        private float timer;
        private bool sent;

        public DelayedEvent(Fsm fsm, FsmEvent fsmEvent, float delay)
        {
            this.fsm = fsm;
            this.fsmEvent = fsmEvent;
            this.delay = delay;
        }

        /// <summary>True once the event has been sent (or if there is no delayed event).</summary>
        public static bool WasSent(DelayedEvent delayedEvent)
        {
            return delayedEvent == null || delayedEvent.sent;
        }

        /// <summary>Advances the timer; sends the event when due. Returns true when done.</summary>
        internal bool Tick(float deltaTime)
        {
            timer += deltaTime;
            if (timer < delay)
            {
                return false;
            }
            sent = true;
            fsm.Event(fsmEvent);
            return true;
        }
    }
}

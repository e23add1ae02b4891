// Stand-in for PlayMaker's Fsm (a state machine: states, transitions, events, variables) with a small runner; own code written from the game's calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// A state machine. Build it from FsmState objects (Name, Actions, Transitions), set StartState, then Init(owner)
    /// and Start() (PlayMakerFSM does both, and drives Update/FixedUpdate/LateUpdate each frame).
    /// Start enters the start state: each action's OnEnter in order. Update calls OnUpdate of the unfinished actions.
    /// Event(name) follows a matching global transition, else one of the active state's, to its ToState: the
    /// current state's actions get OnExit, then the new state is entered. A transition made while an action runs
    /// takes effect at once and the rest of the old state's actions are not called. When every action of the
    /// active state has finished (or it has none), the state sends FINISHED once.
    /// </summary>
    public class Fsm
    {
        private const int MaxTransitionDepth = 100;

        private readonly List<DelayedEvent> delayedEvents = new List<DelayedEvent>();
        private int stateSerial;
        private int transitionDepth;
        private bool exiting;
        private bool finishedSent;
        private bool everStarted;

        public string Name { get; set; } = "FSM";

        /// <summary>The component that runs this FSM (a PlayMakerFSM), or null.</summary>
        public MonoBehaviour Owner { get; private set; }

        public PlayMakerFSM FsmComponent
        {
            get { return Owner as PlayMakerFSM; }
        }

        public GameObject GameObject
        {
            get { return Owner == null ? null : Owner.gameObject; }
        }

        public FsmState[] States { get; set; } = new FsmState[0];

        /// <summary>Name of the state Start() enters (the first state when unset or unknown).</summary>
        public string StartState { get; set; }

        public FsmTransition[] GlobalTransitions { get; set; } = new FsmTransition[0];

        public FsmVariables Variables { get; set; } = new FsmVariables();

        public FsmState ActiveState { get; private set; }

        public string ActiveStateName
        {
            get { return ActiveState == null ? "" : ActiveState.Name; }
        }

        /// <summary>The transition that led to the active state (null after Start).</summary>
        public FsmTransition LastTransition { get; private set; }

        public bool Started { get; private set; }

        public bool HandleTriggerEnter2D { get; set; }
        public bool HandleTriggerStay2D { get; set; }
        public bool HandleTriggerExit2D { get; set; }

        public Fsm()
        {
        }

        /// <summary>A copy (as a template is instantiated): new states, new actions with their public fields copied, new variables.</summary>
        public Fsm(Fsm source)
        {
            Name = source.Name;
            StartState = source.StartState;
            Variables = new FsmVariables(source.Variables);
            GlobalTransitions = CopyTransitions(source.GlobalTransitions);
            FsmState[] states = source.States ?? new FsmState[0];
            States = new FsmState[states.Length];
            for (int i = 0; i < states.Length; i++)
            {
                FsmState s = states[i];
                FsmStateAction[] actions = s.Actions ?? new FsmStateAction[0];
                FsmState copy = new FsmState(this)
                {
                    Name = s.Name,
                    Transitions = CopyTransitions(s.Transitions),
                    Actions = new FsmStateAction[actions.Length]
                };
                for (int j = 0; j < actions.Length; j++)
                {
                    copy.Actions[j] = FsmBinding.CopyAction(actions[j]);
                }
                States[i] = copy;
            }
        }

        private static FsmTransition[] CopyTransitions(FsmTransition[] transitions)
        {
            if (transitions == null)
            {
                return new FsmTransition[0];
            }
            return Array.ConvertAll(transitions, t => new FsmTransition(t));
        }

        /// <summary>Sets the owner and initializes the actions not yet initialized (OnPreprocess, then Awake).</summary>
        public void Init(MonoBehaviour owner)
        {
            Owner = owner;
            InitStates();
        }

        private void InitStates()
        {
            if (States == null)
            {
                return;
            }
            foreach (FsmState state in States)
            {
                InitState(state);
            }
        }

        private void InitState(FsmState state)
        {
            state.Fsm = this;
            if (state.Actions == null)
            {
                state.Actions = new FsmStateAction[0];
            }
            if (state.Transitions == null)
            {
                state.Transitions = new FsmTransition[0];
            }
            foreach (FsmStateAction action in state.Actions)
            {
                if (action.initialized && action.State == state)
                {
                    continue;
                }
                action.Init(state);
                FsmBinding.BindFields(this, action);
                if (!action.initialized)
                {
                    action.initialized = true;
                    action.OnPreprocess();
                    action.Awake();
                }
            }
        }

        public FsmState GetState(string stateName)
        {
            if (States == null || stateName == null)
            {
                return null;
            }
            foreach (FsmState state in States)
            {
                if (state.Name == stateName)
                {
                    return state;
                }
            }
            return null;
        }

        /// <summary>Starts the FSM: enters the state set by SetState while stopped, else the start state. No-op if running.</summary>
        public void Start()
        {
            if (Started)
            {
                return;
            }
            InitStates();
            Started = everStarted = true;
            FsmState first = ActiveState ?? GetState(StartState) ?? (States != null && States.Length > 0 ? States[0] : null);
            ActiveState = null;
            LastTransition = null;
            SwitchState(first, null);
        }

        /// <summary>Stops the FSM: the active state's actions get OnExit and no state is active.</summary>
        public void Stop()
        {
            if (!Started)
            {
                return;
            }
            Started = false;
            if (ActiveState != null)
            {
                ExitState(ActiveState);
            }
            ActiveState = null;
            stateSerial++;
        }

        /// <summary>Goes to the named state now (while stopped: the state Start() will enter).</summary>
        public void SetState(string stateName)
        {
            FsmState state = GetState(stateName);
            if (state == null)
            {
                return;
            }
            if (!Started)
            {
                ActiveState = state;
                return;
            }
            SwitchState(state, null);
        }

        public void Event(string fsmEventName)
        {
            if (string.IsNullOrEmpty(fsmEventName))
            {
                return;
            }
            Event(FsmEvent.GetFsmEvent(fsmEventName));
        }

        /// <summary>Follows the transition for this event (global ones first, then the active state's).</summary>
        public void Event(FsmEvent fsmEvent)
        {
            // an object just made (e.g. a release object sent "DoRelease" as soon as it is loaded): its FSM starts first
            if (!Started && !everStarted && Owner != null && Owner.isActiveAndEnabled)
            {
                Start();
            }
            if (fsmEvent == null || !Started || exiting)
            {
                return;
            }
            FsmTransition transition = FindTransition(GlobalTransitions, fsmEvent.Name);
            if (transition == null && ActiveState != null)
            {
                transition = FindTransition(ActiveState.Transitions, fsmEvent.Name);
            }
            if (transition == null)
            {
                return;
            }
            FsmState target = GetState(transition.ToState);
            if (target == null)
            {
                return;
            }
            SwitchState(target, transition);
        }

        private static FsmTransition FindTransition(FsmTransition[] transitions, string eventName)
        {
            if (transitions == null)
            {
                return null;
            }
            foreach (FsmTransition t in transitions)
            {
                if (t != null && t.FsmEvent != null && t.FsmEvent.Name == eventName)
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>Sends the event after the given seconds, unless the state is left first.</summary>
        public DelayedEvent DelayedEvent(FsmEvent fsmEvent, float delay)
        {
            DelayedEvent delayed = new DelayedEvent(this, fsmEvent, delay);
            delayedEvents.Add(delayed);
            return delayed;
        }

        private void SwitchState(FsmState target, FsmTransition transition)
        {
            if (transitionDepth >= MaxTransitionDepth)
            {
                Debug.LogError("Fsm " + Name + ": too many transitions in a row, stopped at state " + (target == null ? "" : target.Name));
                return;
            }
            transitionDepth++;
            try
            {
                if (ActiveState != null)
                {
                    ExitState(ActiveState);
                }
                LastTransition = transition;
                EnterState(target);
            }
            finally
            {
                transitionDepth--;
            }
        }

        private void ExitState(FsmState state)
        {
            delayedEvents.Clear();
            stateSerial++;
            exiting = true;
            try
            {
                foreach (FsmStateAction action in state.Actions)
                {
                    if (action.entered)
                    {
                        action.entered = false;
                        action.OnExit();
                    }
                }
            }
            finally
            {
                exiting = false;
            }
        }

        private void EnterState(FsmState state)
        {
            ActiveState = state;
            int serial = ++stateSerial;
            finishedSent = false;
            if (state == null)
            {
                return;
            }
            InitState(state);
            FsmStateAction[] actions = state.Actions;
            foreach (FsmStateAction action in actions)
            {
                if (!action.Enabled)
                {
                    continue;
                }
                action.BeginEnter();
                action.OnEnter();
                if (serial != stateSerial)
                {
                    return;
                }
            }
            CheckFinished(serial);
        }

        private void CheckFinished(int serial)
        {
            if (serial != stateSerial || finishedSent || ActiveState == null)
            {
                return;
            }
            foreach (FsmStateAction action in ActiveState.Actions)
            {
                if (action.Active)
                {
                    return;
                }
            }
            finishedSent = true;
            Event(FsmEvent.Finished);
        }

        /// <summary>One frame: due delayed events, then OnUpdate of the active state's unfinished actions.</summary>
        public void Update()
        {
            if (!Started || ActiveState == null)
            {
                return;
            }
            if (delayedEvents.Count > 0)
            {
                int before = stateSerial;
                foreach (DelayedEvent delayed in delayedEvents.ToArray())
                {
                    if (delayed.Tick(Time.deltaTime))
                    {
                        delayedEvents.Remove(delayed);
                    }
                    if (before != stateSerial)
                    {
                        return;
                    }
                }
            }
            ForEachActive(a => a.OnUpdate());
        }

        public void FixedUpdate()
        {
            ForEachActive(a => a.OnFixedUpdate());
        }

        public void LateUpdate()
        {
            ForEachActive(a => a.OnLateUpdate());
        }

        public void OnTriggerEnter2D(Collider2D other)
        {
            ForEachActive(a => a.DoTriggerEnter2D(other));
        }

        public void OnTriggerStay2D(Collider2D other)
        {
            ForEachActive(a => a.DoTriggerStay2D(other));
        }

        public void OnTriggerExit2D(Collider2D other)
        {
            ForEachActive(a => a.DoTriggerExit2D(other));
        }

        /// <summary>Calls each active (entered, unfinished) action until the state changes, then checks for FINISHED.</summary>
        private void ForEachActive(Action<FsmStateAction> call)
        {
            if (!Started || ActiveState == null)
            {
                return;
            }
            int serial = stateSerial;
            foreach (FsmStateAction action in ActiveState.Actions)
            {
                if (!action.Active)
                {
                    continue;
                }
                call(action);
                if (serial != stateSerial)
                {
                    return;
                }
            }
            CheckFinished(serial);
        }

        /// <summary>The owner's GameObject for UseOwner, else the specified object (null for a null argument).</summary>
        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null)
            {
                return null;
            }
            if (ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner)
            {
                return GameObject;
            }
            return ownerDefault.GameObject == null ? null : ownerDefault.GameObject.Value;
        }

        public FsmFloat GetFsmFloat(string varName) { return Variables.GetFsmFloat(varName); }
        public FsmInt GetFsmInt(string varName) { return Variables.GetFsmInt(varName); }
        public FsmBool GetFsmBool(string varName) { return Variables.GetFsmBool(varName); }
        public FsmString GetFsmString(string varName) { return Variables.GetFsmString(varName); }
        public FsmVector2 GetFsmVector2(string varName) { return Variables.GetFsmVector2(varName); }
        public FsmVector3 GetFsmVector3(string varName) { return Variables.GetFsmVector3(varName); }
        public FsmGameObject GetFsmGameObject(string varName) { return Variables.GetFsmGameObject(varName); }
        public FsmObject GetFsmObject(string varName) { return Variables.GetFsmObject(varName); }
        public FsmEnum GetFsmEnum(string varName) { return Variables.GetFsmEnum(varName); }
        public FsmArray GetFsmArray(string varName) { return Variables.GetFsmArray(varName); }
    }

    /// <summary>
    /// What Unity's serializer and PlayMaker's loader do for action fields: public Fsm* fields left null get an
    /// instance (arrays an empty array), named ones are bound to the FSM's variable of that name, and an FsmEnum
    /// gets its enum type from [ObjectType]; actions held in an action's fields are bound too. Also copies actions
    /// for template instances.
    /// </summary>
    internal static class FsmBinding
    {
        internal static void BindFields(Fsm fsm, FsmStateAction action)
        {
            foreach (FieldInfo field in action.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type type = field.FieldType;
                if (typeof(NamedVariable).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    NamedVariable v = (NamedVariable)field.GetValue(action);
                    field.SetValue(action, Bind(fsm, v, type, field));
                }
                else if (type.IsArray && typeof(NamedVariable).IsAssignableFrom(type.GetElementType()) && !type.GetElementType().IsAbstract)
                {
                    Type element = type.GetElementType();
                    Array array = (Array)field.GetValue(action);
                    Array bound = Array.CreateInstance(element, array == null ? 0 : array.Length);
                    for (int i = 0; i < bound.Length; i++)
                    {
                        bound.SetValue(Bind(fsm, (NamedVariable)array.GetValue(i), element, field), i);
                    }
                    field.SetValue(action, bound);
                }
                else if (type == typeof(FsmOwnerDefault))
                {
                    FsmOwnerDefault owner = (FsmOwnerDefault)field.GetValue(action);
                    if (owner == null)
                    {
                        field.SetValue(action, new FsmOwnerDefault());
                    }
                    else
                    {
                        owner.GameObject = (FsmGameObject)Bind(fsm, owner.GameObject, typeof(FsmGameObject), null);
                    }
                }
                else if (type == typeof(FunctionCall) && field.GetValue(action) == null)
                {
                    field.SetValue(action, new FunctionCall());
                }
                else if (field.GetValue(action) is FsmStateAction nested)
                {
                    BindFields(fsm, nested);
                }
                else if (field.GetValue(action) is FsmStateAction[] nestedArray)
                {
                    Array.ForEach(nestedArray, a => BindFields(fsm, a));
                }
            }
        }

        private static NamedVariable Bind(Fsm fsm, NamedVariable v, Type type, FieldInfo field)
        {
            if (v == null)
            {
                v = (NamedVariable)Activator.CreateInstance(type);
            }
            else if (v.UseVariable && !string.IsNullOrEmpty(v.Name))
            {
                v = fsm.Variables.Bind(v);
            }
            if (v is FsmEnum e && e.EnumType == null && field != null)
            {
                ObjectTypeAttribute attr = field.GetCustomAttribute<ObjectTypeAttribute>();
                if (attr != null && attr.ObjectType != null && attr.ObjectType.IsEnum)
                {
                    e.EnumType = attr.ObjectType;
                }
            }
            return v;
        }

        /// <summary>A new action of the same type with the public fields copied (Fsm* values cloned).</summary>
        internal static FsmStateAction CopyAction(FsmStateAction source)
        {
            Type type = source.GetType();
            FsmStateAction copy = (FsmStateAction)Activator.CreateInstance(type, true);
            copy.Enabled = source.Enabled;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.IsInitOnly)
                {
                    continue;
                }
                object value = field.GetValue(source);
                if (value is NamedVariable v)
                {
                    value = v.Clone();
                }
                else if (value is NamedVariable[] array)
                {
                    Array cloned = Array.CreateInstance(field.FieldType.GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        cloned.SetValue(array[i] == null ? null : array[i].Clone(), i);
                    }
                    value = cloned;
                }
                else if (value is FsmOwnerDefault owner)
                {
                    value = new FsmOwnerDefault(owner);
                }
                else if (value is FsmStateAction nested)
                {
                    value = CopyAction(nested);
                }
                else if (value is FsmStateAction[] nestedArray)
                {
                    FsmStateAction[] copied = (FsmStateAction[])Array.CreateInstance(field.FieldType.GetElementType(), nestedArray.Length);
                    for (int i = 0; i < nestedArray.Length; i++)
                    {
                        copied[i] = CopyAction(nestedArray[i]);
                    }
                    value = copied;
                }
                field.SetValue(copy, value);
            }
            return copy;
        }
    }
}

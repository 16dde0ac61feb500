/*
 * Hosts a finite state machine. On Awake it gathers state components from the StatesParent
 * hierarchy, gives each a back-reference to this container, and starts the first enabled one. Each
 * frame it calls StateUpdate on the current state, from Update or FixedUpdate depending on
 * UseFixedUpdate. Transitions, by type or by instance, first ask the target's IsReady. They then
 * call OnStateEnd on the old state and OnStateStart on the new one, and finally raise
 * OnStateChanged with both. At most one state per concrete type is registered.
 */
using Advance.StateMachine;
using System.Collections.Generic;
using System;

namespace Advance.StateMachine {
    public abstract class AbstractStateContainer : UnityEngine.MonoBehaviour {

        [UnityEngine.Header("States")]
        public UnityEngine.GameObject StatesParent;
        public List<AbstractState> States = new List<AbstractState>();
        public AbstractState CurrentState;
        protected AbstractState lastState;
        [UnityEngine.HideInInspector]
        public SafeEvent<AbstractState, AbstractState> OnStateChanged = new SafeEvent<AbstractState,AbstractState>();
        public bool UseFixedUpdate;
        /// <summary>
        /// Keyed by each state's exact runtime type, so a subclass does not match a lookup by its
        /// base type.
        /// </summary>
        private System.Collections.Generic.Dictionary<Type, AbstractState> StatesPerType = new Dictionary<Type, AbstractState>();

        public AbstractState LastState {
            get {
                return lastState;
            }
        }

        public virtual void Awake() {
            if(StatesParent == null) {
                // The search covers only this object's children, never the object itself.
                StatesParent = gameObject;
            }

            RecursiveFindStates();

            foreach(var state in States) {
                state.MyContainer = this;
            }

            //Call initial state if it is enabled
            if(States.Count > 0) {
                // The first enabled state in breadth-first discovery order becomes current and
                // starts with a null predecessor. OnStateChanged is not raised for this first
                // state.
                bool foundEnabledInitialState = false;
                for(int i = 0; i < States.Count; i++) {
                    if (States[i].IsEnabled) {
                        CurrentState = States[i];
                        CurrentState.OnStateStart(null);
                        foundEnabledInitialState = true;
                        break;
                    }
                }
                if (!foundEnabledInitialState) {
                    UnityEngine.Debug.LogWarning("No enabled state found for initial state", gameObject);
                }
            } else {
                UnityEngine.Debug.LogWarning("No states found.", gameObject);
            }
        }

        /// <summary>
        /// Example: children A (a state, with child B) and C (no state, with child D) register A
        /// and D; B is never visited because the search stops at a state.
        /// </summary>
        private void RecursiveFindStates() {
            //BFS through hierarchy            
            var queue = new System.Collections.Generic.Queue<UnityEngine.Transform>();
            var transform = StatesParent.transform;
            for(int i = 0; i < transform.childCount; i++) {
                queue.Enqueue(transform.GetChild(i));
            }
            while(queue.Count > 0) {
                transform = queue.Dequeue();
                if (transform.GetComponent<AbstractStateContainer>() == null) {//Our state container has a reference to it's own states, so don't go past if we find one
                    var state = transform.GetComponent<AbstractState>();
                    if (state != null) {
                        Type curType = state.GetType();
                        // A second state of an already seen type is logged and left out of both
                        // collections.
                        if (StatesPerType.ContainsKey(curType)) {
                            UnityEngine.Debug.LogWarning("StateContainer already contains state of type " + curType.ToString());
                        } else {
                            StatesPerType.Add(curType, state);
                            States.Add(state);
                        }
                    } else {//If we didn't find a state gameobject, add children for searching through
                        for(int i = 0; i < transform.childCount; i++) {
                            queue.Enqueue(transform.GetChild(i));
                        }
                    }
                }
            }
        }

        public virtual void Update() {
            // Exactly one of Update or FixedUpdate drives the state, so StateUpdate runs once per
            // frame or once per physics step, never both.
            if(!UseFixedUpdate && CurrentState != null) {
                CurrentState.StateUpdate();
            }
        }

        public virtual void FixedUpdate() {
            if(UseFixedUpdate && CurrentState != null) {
                CurrentState.StateUpdate();
            }
        }

        public T GetGameState<T>() where T : AbstractState {
            Type type = typeof(T);
            if (StatesPerType.ContainsKey(type)) {
                return (T)StatesPerType[type];
            } else {
                UnityEngine.Debug.LogWarning("State of type " + type.ToString() + " not found, returning null!", gameObject);
                return null;
            }            
        }

        public bool ChangeState<T>() where T : AbstractState {
            AbstractState newState = GetGameState<T>();
            if (newState != null) {
                // A state that is not ready leaves the machine unchanged, and lastState is
                // overwritten only once the switch is certain.
                if (!newState.IsReady()) return false;
                lastState = CurrentState;
                if (lastState != null) {
                    lastState.OnStateEnd(newState);
                }
                CurrentState = newState;
				// The old state ends knowing its successor before the new one starts knowing its
				// predecessor, and listeners hear of the change last.
				CurrentState.OnStateStart(lastState);

                OnStateChanged.Invoke(lastState, CurrentState);

                return true;
            } else {
                UnityEngine.Debug.LogError("State not found.", gameObject);
                return false;
            }
        }

        /// <summary>
        /// This is the same transition for a given instance, with no check that the instance is
        /// registered here. Changing to the current state ends it, restarts it and resets its
        /// Duration.
        /// </summary>
        public bool ChangeState(AbstractState newState) {
            if (!newState.IsReady()) return false;
            lastState = CurrentState;
            if (lastState != null) {
                lastState.OnStateEnd(newState);                
            }
            CurrentState = newState;
            CurrentState.OnStateStart(lastState);
                        
            OnStateChanged.Invoke(lastState, CurrentState);

            return true;
        }
    }
}

#region Using Directives

using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

namespace elbeRo.Statemachine
{
    /// <summary>
    /// Runs a statemachine: instantiates its controller, enters the default state on <see cref="Start"/>
    /// and on every <see cref="Update"/> updates the active state and takes the first valid transition.
    /// </summary>
    public class StatemachineRuntime : IDisposable
    {
        #region Fields

        private StatemachineController controller;
        private bool ownsController;
        private IState state;
        private readonly List<ITransition> activeTransitions = new List<ITransition>();
        private bool started;
        private bool disposed;

        #endregion

        #region Events

        /// <summary>
        /// Raised after a state was entered: (runtime, entered state, previous state or null).
        /// </summary>
        public event Action<StatemachineRuntime, IState, IState> OnStateEnter;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a runtime for the given controller. With <paramref name="instantiate"/> the runtime works on
        /// (and on <see cref="Dispose"/> destroys) its own copy of the controller; otherwise on the given one.
        /// </summary>
        public StatemachineRuntime(StatemachineController controller, bool instantiate = true)
        {
            if (controller == null)
                throw new ArgumentNullException("controller");

            this.controller = instantiate ? (StatemachineController)controller.Instantiate() : controller;
            ownsController = instantiate;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The controller the runtime works on (the copy, if it instantiated one).
        /// </summary>
        public StatemachineController Controller
        {
            get { return controller; }
        }

        protected IStatemachine Statemachine
        {
            get { return controller != null ? controller.RootStatemachine : null; }
        }

        /// <summary>
        /// The active state, or null before <see cref="Start"/> and after <see cref="Dispose"/>.
        /// </summary>
        public IState State
        {
            get { return state; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Enters the default state of the statemachine.
        /// </summary>
        public virtual void Start()
        {
            if (started || disposed)
                return;

            started = true;

            IStatemachine statemachine = Statemachine;
            IState defaultState = statemachine != null ? statemachine.DefaultState : null;
            if (defaultState == null)
            {
                Debug.LogWarning(string.Format("Statemachine '{0}' has no default state", controller.name));
                return;
            }

            EnterState(defaultState);
        }

        /// <summary>
        /// Updates the active state and its transitions, then takes the first transition that is not muted
        /// and whose conditions all hold.
        /// </summary>
        public virtual void Update()
        {
            if (!started || disposed || state == null)
                return;

            IState current = state;
            current.OnUpdate();
            if (state != current || disposed)
                return;

            for (int i = 0; i < activeTransitions.Count; i++)
                activeTransitions[i].OnStateUpdated();

            IState next = Statemachine.ValidateTransitions(activeTransitions.ToArray()) as IState;
            if (next != null && state == current && !disposed)
                EnterState(next);
        }

        /// <summary>
        /// Leaves the active state and enters the given one.
        /// </summary>
        public virtual void SetState(IState next)
        {
            if (disposed || next == null)
                return;

            started = true;
            EnterState(next);
        }

        /// <summary>
        /// Stops the runtime and destroys the controller copy it made.
        /// </summary>
        public virtual void Dispose()
        {
            if (disposed)
                return;

            disposed = true;
            state = null;
            activeTransitions.Clear();
            OnStateEnter = null;

            if (ownsController && controller != null)
                Object.Destroy(controller);
            controller = null;
        }

        /// <summary>
        /// Exits the active state (actions, then its transitions' conditions) and enters the given one
        /// (actions, then the conditions of its outgoing and any-state transitions), then raises OnStateEnter.
        /// </summary>
        protected virtual void EnterState(IState next)
        {
            IState last = state;

            if (last != null)
            {
                last.OnExit();
                for (int i = 0; i < activeTransitions.Count; i++)
                    activeTransitions[i].OnStateExit();
            }

            state = next;
            CollectTransitions(next);

            next.OnEnter();
            if (state != next || disposed)
                return;

            for (int i = 0; i < activeTransitions.Count; i++)
                activeTransitions[i].OnStateEntered();

            if (OnStateEnter != null)
                OnStateEnter(this, next, last);
        }

        private void CollectTransitions(IState from)
        {
            activeTransitions.Clear();

            IStatemachine statemachine = Statemachine;
            if (statemachine == null)
                return;

            AddTransitions(statemachine.GetTransitionsFromNode(from));
            AddTransitions(statemachine.GetTransitionsFromNode(null));
        }

        private void AddTransitions(Graphs.ITransition[] transitions)
        {
            for (int i = 0; i < transitions.Length; i++)
            {
                ITransition transition = transitions[i] as ITransition;
                if (transition != null)
                    activeTransitions.Add(transition);
            }
        }

        #endregion
    }
}

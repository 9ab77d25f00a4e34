namespace Welvirel.Base.Util
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Named node of the state machine that holds its outgoing transitions in the order they were
    /// added. Subclasses override the enter, run and leave hooks.
    /// </summary>
    public class State
    {
        #region Private Members

        /// <summary>
        /// Variable that keeps a reference on the transition list
        /// </summary>
        private List<Transition> m_transitions;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the readonly transitions
        /// </summary>
        public ReadOnlyCollection<Transition> Transitions
        {
            get
            {
                // Each get returns a new read-only wrapper over the live list. Transitions added
                // later show up in it, but callers cannot add or remove through it.
                return new ReadOnlyCollection<Transition>(this.m_transitions);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="State"/> class.
        /// </summary>
        /// <param name="id">The assigned name.</param>
        public State(string id)
        {
            // The Id is not checked here for null or for uniqueness.
            this.Id = id;
            this.m_transitions = new List<Transition>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a transition to the current state.
        /// </summary>
        /// <param name="transition">The transition to add.</param>
        public void AddTransition(Transition transition)
        {
            this.m_transitions.Add(transition);
        }

        #endregion

        #region Protected and Internal Methods

        /// <summary>
        /// Called when state entered. (FSM internal use only)
        /// </summary>
        /// <param name="predecessor">The predecessor state</param>
        protected internal virtual void OnEnterState(State predecessor)
        {
        }

        /// <summary>
        /// Runs the state (FSM internal only).
        /// </summary>
        protected internal virtual void OnRunState()
        {
        }

        /// <summary>
        /// Called when state left (FSM internal only).
        /// </summary>
        protected internal virtual void OnLeaveState(State nextState)
        {
        }

        #endregion

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public string Id { get; private set; }
    }
}

/*
 * Advances a state machine by one step per Run call. The first call enters InitialState
 * unconditionally. Each later call takes the first valid outgoing transition, or else lets the
 * current state run. Every change of CurrentState raises CurrentStatemachineStateChanged with the
 * new state's Id.
 */
using System;

namespace Welvirel.Base.Util
{
    /// <summary>Base class for executing a state machine.</summary>
    public class StateMachine
    {
        /// <summary>Implementation Details: Events.</summary>
        public event EventHandler<EventArgs<string>> CurrentStatemachineStateChanged;

        /// <summary>The first state to be entered when calling run the first time.</summary>
        public State InitialState { get; set; }

        /// <summary>The current State.</summary>
        public State CurrentState
        {
            get
            {
                return m_currentState;
            }
            private set
            {
                // A transition back to the same state still calls the leave and enter hooks, but
                // this check suppresses the event.
                if (m_currentState != value)
                {
                    m_currentState = value;

                    EventHandler<EventArgs<string>> handler = CurrentStatemachineStateChanged;
                    if (handler != null)
                    {
                        handler(this, new EventArgs<string>(m_currentState.Id));
                    }
                }
            }
        }

        /// <summary>Initializes a new instance of the <see cref="StateMachine"/> class.</summary>
        public StateMachine()
        {
        }

        /// <summary>General method to run the State Machine.</summary>
        public virtual void Run()
        {
            Transition transition = null;

            if (CurrentState == null)
            {
                // The start transition is built on a new ConditionAbs whose validity is never
                // checked; only its OnBeforeEnterState hook runs below.
                transition = new Transition(new ConditionAbs(), InitialState);
            }
            else
            {
                // Transitions are tried in list order and the first valid one wins, so earlier
                // entries take priority when several conditions hold.
                foreach (Transition outGoingTransition in CurrentState.Transitions)
                {
                    if (outGoingTransition.Condition.IsConditionValid)
                    {
                        transition = outGoingTransition;
                        break;
                    }
                }
            }

            if (transition != null)
            {
                if (CurrentState != null)
                {
                    // Hook order on a transition: the old state's OnLeaveState, the condition's
                    // OnBeforeEnterState, the new state's OnEnterState with the previous state
                    // (null on the first run), and then the assignment that raises the event.
                    CurrentState.OnLeaveState(transition.NextState);
                }

                transition.Condition.OnBeforeEnterState();
                transition.NextState.OnEnterState(CurrentState);
                CurrentState = transition.NextState;
            }
            else
            {
                if (CurrentState != null)
                {
                    // A step that takes a transition does not also call OnRunState.
                    CurrentState.OnRunState();
                }
            }
        }

        private State m_currentState;
    }
}

using Welvirel.Base.Diagnostics.Interfaces;

namespace Welvirel.Base.Util
{
    public class StateMachine
    {
        public State InitialState
        {
            get;
            set;
        }

        public State CurrentState
        {
            get;
            private set;
        }

        /// <summary>
        /// Advances the machine by one step per call.
        /// </summary>
        public virtual void Run()
        {
            Transition activeTransition = null;          

            // none of the states in the machine has been entered, so 
            // initial state is needed to proceed
            if (this.CurrentState == null)
            {
                // The synthetic transition's condition is never consulted; InitialState is still
                // needed or the Transition constructor rejects null.
                activeTransition = new Transition(new ConditionAbs(), InitialState);
            }
            else
            {
                // check ready transitions
                foreach (Transition transition in CurrentState.Transitions)
                {
                    // Transitions are checked in insertion order and the first valid one wins, so
                    // add order sets priority.
                    if (transition.Condition.IsConditionValid)
                    {
                        activeTransition = transition;
                        break;
                    }
                }
            }

            // if found a valid transition proceed with next state
            if (activeTransition != null)
            {
                // let current state know, that it will be left
                if (CurrentState != null)
                {
                    // The order is leave old state, notify condition, enter new state, then switch
                    // CurrentState, so OnEnterState receives the predecessor.
                    CurrentState.OnLeaveState(activeTransition.NextState);
                }

                // call condition that causes the next transition
                activeTransition.Condition.OnBeforeEnterState();

                // let new state know, that it has been entered
                activeTransition.NextState.OnEnterState(CurrentState);

                CurrentState = activeTransition.NextState;

                // A step either changes state or runs the current one, never both; the new state
                // first runs on the next call.
                return;
            }


            // if no transition found, run current state
            if (CurrentState != null)
            {
                CurrentState.OnRunState();
                return;
            }

            // if the method is called without setting an initial state
            // we have to fail
            Check.AssertException(false, "set initial state before calling run");          
        }
    }
}

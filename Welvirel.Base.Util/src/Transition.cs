/*
 * Pairs a guard condition with the state entered when that condition is valid; both are required
 * and cannot change after construction.
 */
using Welvirel.Base.Diagnostics.Interfaces;

namespace Welvirel.Base.Util
{
    public class Transition
    {
        /// <summary>
        /// Read on each Run of the state machine to decide whether this transition fires.
        /// </summary>
        public ConditionAbs Condition
        {
            get;
            private set;
        }

        public State NextState
        {
            get;
            private set;
        }

        public Transition(ConditionAbs condition, State nextState)
        {
            Check.ArgumentNotNull(condition, "condition");
            Check.ArgumentNotNull(nextState, "nextState");

            this.Condition = condition;
            this.NextState = nextState;
        }
    }
}

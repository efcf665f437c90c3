/*
 * A named state that holds its outgoing transitions. Each Run of the state machine scans them in
 * insertion order and fires the first one whose condition holds. Subclasses override the hooks,
 * which the machine calls when the state is left, entered, or run because no transition fired.
 */
using System.Collections.ObjectModel;

using Welvirel.Base.Diagnostics.Interfaces;
using System.Collections.Generic;

namespace Welvirel.Base.Util
{
    public class State
    {
        private List<Transition> m_transitions;

        public ReadOnlyCollection<Transition> Transitions
        {
            get
            {
                // Wraps the live list, so later additions show through this view, but callers
                // cannot modify the list through it.
                return new ReadOnlyCollection<Transition>(m_transitions);
            }
        }

        public string Id
        {
            get;
            private set;
        }

        public State(string id)
        {
            Check.ArgumentNotNullOrEmptyString(id, "id");

            this.Id = id;
            this.m_transitions = new List<Transition>();
        }

        public void AddTransition(Transition transition)
        {
            Check.ArgumentNotNull(transition, "transition");

            // transitionen must be added only once
            Check.AssertException(!m_transitions.Contains(transition), "don't insert transitions twice");

            // The order of addition sets priority: when several conditions are valid at once, the
            // earliest transition wins.
            m_transitions.Add(transition);
        }

        protected internal virtual void OnEnterState(State predecessor)
        {
        }

        protected internal virtual void OnRunState()
        {
        }

        protected internal virtual void OnLeaveState(State nextState)
        {
        }        
    }
}

/*
 * Tests StateMachine with states that log their enter, run and leave hooks, and with conditions
 * that log before the next state is entered. The first Run enters the initial state. Each later
 * Run takes the first transition of the current state whose condition is valid, in the order
 * added, and runs the current state only when none is. A transition leaves the old state, calls
 * the condition's OnBeforeEnterState, then enters the new state.
 */
using System.Collections.Generic;
using Welvirel.Base.Diagnostics.Interfaces;
using Welvirel.Base.Util;
using Xunit;

namespace Welvirel.Base.Tests
{
    public class StateMachineTests
    {
        private class LoggingState : State
        {
            private readonly List<string> m_log;

            public LoggingState(string id, List<string> log) : base(id) { m_log = log; }

            protected override void OnEnterState(State predecessor)
            {
                // The first state entered has no predecessor, so "null" is written in its place.
                m_log.Add("enter " + Id + " from " + (predecessor == null ? "null" : predecessor.Id));
            }

            protected override void OnRunState() { m_log.Add("run " + Id); }

            protected override void OnLeaveState(State nextState) { m_log.Add("leave " + Id + " to " + nextState.Id); }
        }

        private class LoggingCondition : ConditionAbs
        {
            private readonly List<string> m_log;
            private readonly string m_name;

            public LoggingCondition(string name, bool valid, List<string> log)
            {
                m_name = name;
                m_log = log;
                IsConditionValid = valid;
            }

            /// <summary>
            /// Logged only for the condition whose transition is taken; a condition that is checked
            /// but not taken does not call it.
            /// </summary>
            protected override void OnBeforeEnterState() { m_log.Add("condition " + m_name); }
        }

        [Fact]
        public void FirstRunEntersTheInitialStateAndLaterRunsRunIt()
        {
            List<string> log = new List<string>();
            StateMachine machine = new StateMachine();
            machine.InitialState = new LoggingState("initial", log);

            machine.Run();
            Assert.Same(machine.InitialState, machine.CurrentState);
            // The second Run only runs the state and does not enter it again.
            machine.Run();

            Assert.Equal(new[] { "enter initial from null", "run initial" }, log);
        }

        [Fact]
        public void FirstValidTransitionWinsAndTheOldStateIsLeftBeforeTheNewIsEntered()
        {
            List<string> log = new List<string>();
            LoggingState start = new LoggingState("start", log);
            LoggingState b = new LoggingState("b", log);
            LoggingState c = new LoggingState("c", log);
            LoggingState d = new LoggingState("d", log);
            start.AddTransition(new Transition(new LoggingCondition("to b", false, log), b));
            start.AddTransition(new Transition(new LoggingCondition("to c", true, log), c));
            start.AddTransition(new Transition(new LoggingCondition("to d", true, log), d));
            StateMachine machine = new StateMachine();
            machine.InitialState = start;
            machine.Run();
            log.Clear();

            machine.Run();

            Assert.Same(c, machine.CurrentState);
            // "to b" is false and "to d" is never reached, so only c's condition logs, and start
            // is not run on this call.
            Assert.Equal(new[] { "leave start to c", "condition to c", "enter c from start" }, log);
        }

        [Fact]
        public void BooleanConditionKeepsFiringUntilReset()
        {
            List<string> log = new List<string>();
            LoggingState a = new LoggingState("a", log);
            LoggingState b = new LoggingState("b", log);
            BooleanCondition done = new BooleanCondition();
            a.AddTransition(new Transition(done, b));
            b.AddTransition(new Transition(done, a));
            StateMachine machine = new StateMachine();
            machine.InitialState = a;
            machine.Run();
            log.Clear();

            done.Set();
            machine.Run();
            machine.Run();
            done.Reset();
            machine.Run();

            // The set condition holds over both Runs, so a goes to b and b goes straight back to
            // a; after Reset the third Run just runs a.
            Assert.Equal(new[] { "leave a to b", "enter b from a", "leave b to a", "enter a from b", "run a" }, log);
        }

        [Fact]
        public void RunWithoutInitialStateAndAddingATransitionTwiceAreRejected()
        {
            // A Run with no InitialState fails a Check assertion.
            Assert.Throws<AssertionException>(() => new StateMachine().Run());

            State state = new State("s");
            Transition transition = new Transition(new ConditionAbs(), state);
            state.AddTransition(transition);
            // The same Transition object added a second time to one state fails a Check assertion.
            Assert.Throws<AssertionException>(() => state.AddTransition(transition));
        }
    }
}

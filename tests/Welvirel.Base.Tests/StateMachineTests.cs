using Welvirel.Base.Util;
using Xunit;

namespace Welvirel.Base.Tests
{
    public class StateMachineTests
    {
        [Fact]
        public void FirstRunEntersTheInitialState()
        {
            StateMachine machine = new StateMachine();
            machine.InitialState = new State("initial");
            machine.Run();
            Assert.Same(machine.InitialState, machine.CurrentState);
        }
    }
}

/*
 * Checks that a logger throwing from WriteEntry does not leave LoggerServiceAbs blocked: the
 * exception reaches the caller, and AddLogger and WriteEntry called from other threads still
 * finish.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Welvirel.Base.Diagnostics.Interfaces;
using Xunit;

namespace Welvirel.Base.Tests
{
    public class LoggerServiceTests
    {
        private class ListLogger : LoggerIfc
        {
            public readonly List<string> Messages = new List<string>();

            public void WriteEntry(LogEntry entry)
            {
                if (entry.Message == "fail") throw new InvalidOperationException("logger broken");
                Messages.Add(entry.Message);
            }
        }

        private class Service : LoggerServiceAbs
        {
            protected override LoggerIfc CreateDefaultLogger() { return new ListLogger(); }
        }

        [Fact]
        public void ALoggerThatThrowsLeavesTheServiceOpenToOtherThreads()
        {
            Service service = new Service();
            ListLogger added = new ListLogger();
            Assert.Throws<InvalidOperationException>(() => service.WriteEntry(new LogEntry("fail", "error", null)));

            // Each call runs on a pool thread with a five-second limit, so a service left blocked
            // by the failed write shows up as a failed wait and not as a hung test.
            Assert.True(Task.Run(() => service.AddLogger(added)).Wait(5000), "AddLogger blocked");
            Assert.True(Task.Run(() => service.WriteEntry(new LogEntry("next", "info", null))).Wait(5000), "WriteEntry blocked");
            // The added logger sees only the entry written after it was added.
            Assert.Equal(new[] { "next" }, added.Messages);
        }
    }
}

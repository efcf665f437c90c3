/*
 * Tests the process-wide Check facade. Its default checker throws AssertionException for a failed
 * assertion and for a null or empty string argument. A checker set through Check.Implementation
 * receives the calls instead, and setting Implementation back to null restores the default.
 */
using Welvirel.Base.Diagnostics.Interfaces;
using Xunit;

// Check.Implementation is one static for the whole process, so tests must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welvirel.Base.Tests
{
    public class CheckTests
    {
        /// <summary>
        /// Counts only failed AssertException calls and ignores every other check, so the test can
        /// see which checker handled a call.
        /// </summary>
        private class CountingChecker : CheckerIfc
        {
            public int Failures;

            public void AssertDebug(bool assertion) { }
            public void AssertDebug(bool assertion, string message) { }
            public void AssertWarning(bool assertion) { }
            public void AssertWarning(bool assertion, string message) { }
            public void AssertException(bool assertion) { if (!assertion) Failures++; }
            public void AssertException(bool assertion, string message) { if (!assertion) Failures++; }
            public void ArgumentNotNullOrEmptyString(string argumentValue, string argumentName) { }
            public void ArgumentNotNull(object argumentValue, string argumentName) { }
        }

        [Fact]
        public void DefaultCheckerThrowsOnlyForAFailedAssertion()
        {
            // A passing assertion must not throw, whatever its message.
            Check.AssertException(true, "unused");

            AssertionException thrown = Assert.Throws<AssertionException>(() => Check.AssertException(false, "broken"));
            Assert.Equal("broken", thrown.Message);
        }

        [Theory]
        [InlineData(null, "Argument cannot be null: name")]
        [InlineData("", "String cannot be empty: name")]
        public void DefaultCheckerRejectsNullAndEmptyStringArguments(string value, string expected)
        {
            AssertionException thrown = Assert.Throws<AssertionException>(() => Check.ArgumentNotNullOrEmptyString(value, "name"));

            // Only the given text has to appear; other text around it in the message is allowed.
            Assert.Contains(expected, thrown.Message);
        }

        [Fact]
        public void CheckUsesTheSetCheckerUntilItIsSetToNull()
        {
            CountingChecker checker = new CountingChecker();
            try
            {
                Check.Implementation = checker;
                Check.AssertException(false);
                Assert.Equal(1, checker.Failures);
            }
            finally
            {
                // Resetting in finally keeps a failing assert from leaving the counting checker
                // installed for the tests that follow in the process.
                Check.Implementation = null;
            }

            Assert.Throws<AssertionException>(() => Check.AssertException(false));
            // The count stays 1, because after the reset the default checker throws and the
            // counting one is no longer called.
            Assert.Equal(1, checker.Failures);
        }
    }
}

using System.Diagnostics;

namespace Welvirel.Base.Diagnostics.Interfaces
{
    /// <summary>
    /// the Check class enables the checks for pre- and post conditions like argument, value and invariant checks.
    /// The checks will be executed depending on the current checker implementation (release / debug) implementing the CheckerIfc.
    /// To alter this behavior write your own implementation and set it to the static Implementation property.
    /// </summary>
    public sealed class Check
    {
        /// <summary>
        /// the singleton check implementation
        /// </summary>
        private static CheckerIfc s_implementation;
        
        /// <summary>
        /// the static property for the checker implementation
        /// </summary>
        public static CheckerIfc Implementation
        {
            get
            {
                // The default is created lazily on first read, so a checker set before any check
                // is used replaces it without one ever being built; this is not synchronized, so
                // two threads reading first may each create one.
                if (s_implementation == null)
                {
                    s_implementation = new DefaultChecker();
                }
                return s_implementation;
            }
            set
            {
                // Setting null is allowed and simply makes the next read create a new default
                // checker again.
                s_implementation = value;
            }
        }
        
        /// <summary>
        /// the 'non' public constructor for this singleton class
        /// </summary>
        private Check()
        {
        }
        
        /// <summary>
        /// this method call is based on the conditional call attribute and will be executed only on builds including the DEBUG define
        /// or the ASSERT_ALL define.
        /// Throws an exception if the assertion parameter is false.
        /// <param name="assertion">if this parameter is false the assertion fails and an exception is thrown or an assert dialog in debug mode is shown</param>
        /// </summary>
        [Conditional("DEBUG")]
        [Conditional("ASSERT_ALL")]
        public static void AssertDebug(bool assertion)
        {
            // Calls to this method are removed at compile time unless DEBUG or ASSERT_ALL is
            // defined in the calling assembly, so the argument expression is not evaluated either.
            Implementation.AssertDebug(assertion);
        }

        /// <summary>
        /// this method call is based on the conditional call attribute and will be executed only on builds including the DEBUG define or
        /// the ASSERT_ALL define.
        /// Throws an exception if the assertion parameter is false.
        /// </summary>
        /// <param name="assertion">if this parameter is false the assertion fails and an exception is thrown or an assert dialog in debug mode is shown</param>
        /// <param name="message">the message to be written to the log and to the exception if one is thrown</param>
        [Conditional("DEBUG")]
        [Conditional("ASSERT_ALL")]
        public static void AssertDebug(bool assertion, string message)
        {
            // As above, the call and its argument expressions vanish from builds of the caller
            // without DEBUG or ASSERT_ALL.
            Implementation.AssertDebug(assertion, message);
        }

        /// <summary>
        /// this method call is based on the conditional call attribute and will only be executed on build including the ASSERT_WARNING conditional define.
        /// Throws an exception if the assertion parameter is false.
        /// <param name="assertion">if this parameter is false the assertion fails and an exception is thrown or an assert dialog in debug mode is shown</param>
        /// </summary>
        [Conditional("ASSERT_WARNING")]
        [Conditional("ASSERT_ALL")]
        public static void AssertWarning(bool assertion)
        {
            // Only kept in callers compiled with ASSERT_WARNING or ASSERT_ALL; DEBUG alone does
            // not enable it.
            Implementation.AssertWarning(assertion);
        }

        /// <summary>
        /// this method call is based on the conditional call attribute and will only be executed on build including the ASSERT_WARNING conditional define.
        /// <param name="assertion">if this parameter is false the assertion fails and an exception is thrown or an assert dialog in debug mode is shown</param>
        /// <param name="message">the message to be written to the log and to the exception if one is thrown</param>
        /// </summary>
        [Conditional("ASSERT_WARNING")]
        [Conditional("ASSERT_ALL")]
        public static void AssertWarning(bool assertion, string message)
        {
            Implementation.AssertWarning(assertion, message);
        }

        /// <summary>
        /// independent of the assertion service a exception using the given message will be thrown if the given parameter is false.
        /// </summary>
        /// <param name="assertion">if this parameter is false the assertion fails and an exception is thrown or an assert dialog in debug mode is shown</param>
        public static void AssertException(bool assertion)
        {
            // Not conditional: this always reaches the current checker, so whether a false
            // assertion throws depends on that implementation.
            Implementation.AssertException(assertion);
        }

        /// <summary>
        /// independent of the assertion service a exception using the given message will be thrown if the given parameter is false.
        /// </summary>
        /// <param name="assertion">if this parameter is false the assertion fails and the given exception is thrown or an assert dialog in debug mode is shown</param>
        /// <param name="message">the message to be written to the log and to the exception if one is thrown</param>
        public static void AssertException(bool assertion, string message)
        {
            Implementation.AssertException(assertion, message);
        }

        /// <summary>
        /// checks if the given string argument is not null and not empty ("").
        /// In the case of a failing check a argument exception will be thrown.
        /// </summary>
        /// <param name="argumentValue">the argument value i.e. a reference </param>
        /// <param name="argumentName">the name of the argument</param>
        public static void ArgumentNotNullOrEmptyString(string argumentValue, string argumentName)
        {
            // No checks happen here; the rules for null and empty come entirely from the current
            // checker.
            Implementation.ArgumentNotNullOrEmptyString(argumentValue, argumentName);
        }

        /// <summary>
        /// checks if the given argument is not null.
        /// In the case of a failing check an argument exception will be thrown.
        /// </summary>
        /// <param name="argumentValue">the argument value i.e. a reference</param>
        /// <param name="argumentName">the name of the argument</param>
        public static void ArgumentNotNull(object argumentValue, string argumentName)
        {
            // Delegates as-is, so a custom checker decides whether null throws and which exception
            // type is used.
            Implementation.ArgumentNotNull(argumentValue, argumentName);
        }
    }
}

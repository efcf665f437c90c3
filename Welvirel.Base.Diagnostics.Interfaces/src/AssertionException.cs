using System;

namespace Welvirel.Base.Diagnostics.Interfaces
{
    /// <summary>
    /// this exception will be thrown after a failing Check.AssertException, when not being in a debugger
    /// </summary>
    public class AssertionException : Exception
    {
        /// <summary>
        /// instantiates the exception object with an empty message
        /// </summary>
        public AssertionException()
            : base()
        { }

        /// <summary>
        /// instantiates the exception object with the given message
        /// </summary>
        /// <param name="message">the message the exception will show</param>
        public AssertionException(string message) : base(message) { }

        /// <summary>
        /// instantiates the exception object with the given arguments
        /// </summary>
        /// <param name="message">the message the exception will show</param>
        /// <param name="inner">a detailed exception</param>
        public AssertionException(string message, Exception inner) : base(message, inner) { }
    }
}

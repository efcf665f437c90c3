namespace Welvirel.Base.Diagnostics.Interfaces
{
    /// <summary>
    /// represents a checker interface for assertions. The assertion service is abstract in that manner that it
    /// depends on the Welvirel.Base.Diagnostics.Impl whether the checker works or not. In the release case all
    /// checks (except for explicit exceptions) will be missed out.
    /// </summary>
    public interface CheckerIfc
    {
        #region AssertDebug
        /// <summary>
        /// depending on the assert service a debug assert (e.g. on Microsoft VS Debug Assert Dialog) is shown in case of a failed assertion
        /// </summary>
        /// <param name="assertion">if this parameter is false the assertion fails and an exception is thrown or an assert dialog in debug mode is shown</param>
        void AssertDebug(bool assertion);

        /// <summary>
        /// in the debug (or development) case this method tries to show an assertion dialog. In release case the assertion will be ignored.
        /// </summary>
        /// <param name="assertion">if this parameter is false the assertion fails and an exception is thrown or an assert dialog in debug mode is shown</param>
        /// <param name="message">the message to be written to the log and to the assert dialog</param>
        void AssertDebug(bool assertion, string message);
        #endregion

        #region AssertWarning
        /// <summary>
        /// in the debug (or development) build the "warning" assert check will be executed something like AssertDebug does but the condition for
        /// this method call is given by a special defined constant AssertWarning. A Warning is called when there is a questionable source
        /// code scenario e.g. some value is not accepted or some call will not work as expect, however neither an exception will be thrown nor
        /// should this be seen as an infect of a implementation or logical error. On the other side a factual error should be indicated by
        /// this assertion.
        /// </summary>
        /// <param name="assertion">if this parameter is false the assertion fails and an exception is thrown or an assert dialog in debug mode is shown</param>
        void AssertWarning(bool assertion);

        /// <summary>
        /// In the debug (or development) build the "warning" assert check will be executed something like AssertDebug does but the condition for
        /// this method call is given by a special defined constant AssertWarning. A Warning is called when there is a questionable source code
        /// scenario e.g. some value is not accepted or some call will not work as expect, however neither an exception will be thrown nor should
        /// this be seen as an infect of a implementation or logical error. On the other side a factual error should be indicated by this
        /// assertion.
        /// </summary>
        /// <param name="assertion">if this parameter is false the assertion fails and an exception is thrown or an assert dialog in debug mode is shown</param>
        /// <param name="message">the message to be written to the log and to the exception if one is thrown</param>
        void AssertWarning(bool assertion, string message);
        #endregion
        
        #region AssertException
        /// <summary>
        /// independent of the debug or release build variant assertion a execption is always thrown
        /// </summary>
        /// <param name="assertion">if this parameter is false the assertion fails and an exception is thrown or an assert dialog in debug mode is shown</param>
        void AssertException(bool assertion);

        /// <summary>
        /// independent of the debug or release build variant assertion a execption is always thrown and an assertion dialog maybe shown
        /// </summary>
        /// <param name="assertion">if this parameter is false the assertion fails and an exception is thrown or an assert dialog in debug mode is shown</param>
        /// <param name="message">the message to be written to the log and to the exception if one is thrown</param>
        void AssertException(bool assertion, string message);
        #endregion

        #region argument assertion interface
        /// <summary>
        /// independent of the assertion service, an argument check will be done and an exception will be thrown in the case of a null string
        /// </summary>
        /// <param name="argumentValue">the argument value to check</param>
        /// <param name="argumentName">the name of the argument for the exception</param>
        void ArgumentNotNullOrEmptyString(string argumentValue, string argumentName);

        /// <summary>
        /// checks the given function argument value to be not null. If the value is null an argument exception will be thrown. This
        /// exception is always thrown independentely whether the assert service is active or not.
        /// </summary>
        /// <param name="argumentValue">the value or the reference that should be checked</param>
        /// <param name="argumentName">the name of the argument</param>
        void ArgumentNotNull(object argumentValue, string argumentName);
        #endregion
    }   
}

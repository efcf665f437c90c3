using System;
using System.Globalization;

namespace Welvirel.Base.Diagnostics.Interfaces
{
    /// <summary>
    /// this checker implementation is used by the Check class if no other implementation is explicitly set.
    /// </summary>
    internal class DefaultChecker : CheckerIfc
    {
        public DefaultChecker()
        {
        }

        /// <summary>
        /// hook for showing an assert dialog; this default implementation shows nothing.
        /// </summary>
        /// <param name="message">the message to show</param>
        private static void TryToShowDebugAssert(string message)
        {
        }

        /// <summary>
        /// shows an assert dialog if possible (development case) in the release case the assertion is missed out.
        /// </summary>
        /// <param name="assertion">if this parameter is false the assertion fails and an dialog in debug mode is shown</param>
        public void AssertDebug(bool assertion)
        {
            // With the default hook doing nothing, a failed debug assertion has no visible effect.
            if (!assertion)
            {
                TryToShowDebugAssert(String.Empty);
            }
        }

        /// <summary>
        /// shows an assert dialog if possible (development case) in the release case the assertion is missed out.
        /// </summary>
        /// <param name="assertion">if this parameter is false the assertion fails and an dialog in debug mode is shown</param>
        /// <param name="message">the message to be written to the log and to the assert dialog</param>
        public void AssertDebug(bool assertion, string message)
        {
            if (!assertion)
            {
                // A null message is replaced with an empty one before reaching the hook, so the
                // hook never sees null from this overload.
                if (message == null)
                {
                    message = String.Empty;
                }
                TryToShowDebugAssert(message);
            }
        }

        /// <summary>
        /// shows an assert dialog if possible (development case) in the release case the assertion is missed out.
        /// </summary>
        /// <param name="assertion">if this parameter is false the assertion fails and an dialog in debug mode is shown</param>
        public void AssertWarning(bool assertion)
        {
            if (!assertion)
            {
                TryToShowDebugAssert(String.Empty);
            }
        }

        /// <summary>
        /// shows an assert dialog if possible (development case) in the release case the assertion is missed out.
        /// </summary>
        /// <param name="assertion">if this parameter is false the assertion fails and an dialog in debug mode is shown</param>
        /// <param name="message">the message to be written to the log and to the assert dialog</param>
        public void AssertWarning(bool assertion, string message)
        {
            if (!assertion)
            {
                // Unlike AssertDebug, a null message is passed to the hook unchanged.
                TryToShowDebugAssert(message);
            }
        }

        /// <summary>
        /// independent of the assert service, an exception is thrown. In the debug case also a debug assert dialog e.g. MS VS dialog will be opened.
        /// </summary>
        /// <param name="assertion">if this parameter is false the assertion fails and an exception is thrown or an assert dialog in debug mode is shown</param>
        public void AssertException(bool assertion)
        {
            if (!assertion)
            {
                // The hook runs before the throw so any dialog appears while the failing state is
                // still on the stack.
                TryToShowDebugAssert(String.Empty);
                throw new AssertionException();
            }
        }

        /// <summary>
        /// independent of the assert service an exception i thrown. In the debug case also a debug assert dialog e.g. MS VS debug assert dialog will be shown.
        /// </summary>
        /// <param name="assertion">if this parameter is false the assertion fails and an exception is thrown or an assert dialog in debug mode is shown</param>
        /// <param name="message">the message to be written to the log and to the exception if one is thrown</param>
        public void AssertException(bool assertion, string message)
        {
            if (!assertion)
            {
                TryToShowDebugAssert(message);
                // A null message is passed through; the exception then shows the base class
                // default message.
                throw new AssertionException(message);
            }
        }

        /// <summary>
        /// checks if the argument value is not null and the string is not empty independent of the assert service . In the case of a failing assertion an exception is thrown.
        /// In the debug case also a debug assert dialog e.g. MS VS debug assert dialog will be shown.
        /// </summary>
        /// <param name="argumentValue">the value of the argument</param>
        /// <param name="argumentName">the argumentName</param>
        public void ArgumentNotNullOrEmptyString(string argumentValue, string argumentName)
        {
            // The null check must come first, otherwise reading Length below would throw a
            // NullReferenceException instead of an AssertionException.
            ArgumentNotNull(argumentValue, argumentName);
            if (argumentValue.Length == 0)
            {
                // Both failures throw AssertionException, not ArgumentException, carrying the
                // argument name in the text.
                AssertException(false, String.Format(CultureInfo.InvariantCulture, "ArgumentNotNullOrEmptyString, String cannot be empty: {0}", argumentName));
            }
        }

        /// <summary>
        /// Checks if the argument value is not null. The method will throw an exception in the case of a null value independent of the assert service.
        /// In the debug case also a debug assert dialog e.g. MS VS debug assert dialog will be shown.
        /// </summary>
        /// <param name="argumentValue">the value or the reference that should be checked</param>
        /// <param name="argumentName">the name of the argument</param>
        public void ArgumentNotNull(Object argumentValue, string argumentName)
        {
            if (argumentValue == null)
            {
                // Throws through AssertException, so a null argument also triggers the assert hook
                // before throwing.
                AssertException(false, String.Format(CultureInfo.InvariantCulture, "ArgumentNotNull, Argument cannot be null: {0}", argumentName));
            }
        }
    }
}

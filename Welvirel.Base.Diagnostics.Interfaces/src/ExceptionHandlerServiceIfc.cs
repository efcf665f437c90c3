using System;

namespace Welvirel.Base.Diagnostics.Interfaces
{
    /// <summary>
    /// this interface is for the service that is used to handle exceptions in several layers of the application
    /// </summary>
    public interface ExceptionHandlerServiceIfc
    {
        /// <summary>
        /// this method provides the implementation for exceptione handling.
        /// </summary>
        /// <param name="exceptionToHandle">the exception that is to be handled by the exception handling service.</param>
        /// <returns>this method returns false if the exception could not be handled, true otherwise</returns>
        bool HandleException(Exception exceptionToHandle);
    }
}

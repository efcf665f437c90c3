using System;

namespace Welvirel.Base.Diagnostics.Interfaces
{
    /// <summary>
    /// this class is the static interface for exception handling that can be configured
    /// by setting the static property Implementation or using the exception handling service.
    /// </summary>
    public sealed class ExceptionHandler
    {
        /// <summary>
        /// the singleton instance of the exception handler implementation
        /// </summary>
        private static ExceptionHandlerServiceIfc s_implementation;

        /// <summary>
        /// static property to get or set the exception handler implementation.
        /// </summary>
        public static ExceptionHandlerServiceIfc Implementation
        {
            get
            {
                return s_implementation;
            }
            set
            {
                s_implementation = value;
            }
        }

        /// <summary>
        /// for static usage the constructor is private so that no instance can be instatiated
        /// </summary>
        private ExceptionHandler()
        {
        }

        /// <summary>
        /// handles the given exception
        /// </summary>
        /// <param name="toHandle">the exception instance that will be "thrown" to the exception handling service</param>
        /// <returns>false if no implementation is set or no service instance is set, else true on success</returns>
        public static bool HandleException(Exception toHandle)
        {            
            // Short-circuits: with no implementation set the exception is reported as unhandled
            // and nothing is called.
            return Implementation != null && Implementation.HandleException(toHandle);       
        }
    }
}

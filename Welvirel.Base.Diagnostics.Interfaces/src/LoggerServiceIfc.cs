namespace Welvirel.Base.Diagnostics.Interfaces
{
    /// <summary>
    /// provides an interface for a logging service.
    /// The service acts like a proxy by itself. It aggregates multiple loggers over this interface.
    /// If there is more than one logger created they are able to work together without interfering the
    /// other one.
    /// </summary>
    public interface LoggerServiceIfc : LoggerIfc
    {
        /// <summary>
        /// add a new logger instance to the service logger collection where the given logger will also get log messages
        /// </summary>
        /// <param name="logger">the logger that should additionally be used</param>
        void AddLogger(LoggerIfc logger);

        /// <summary>
        /// remove a logger instance from the service logger collection
        /// </summary>
        /// <param name="logger">the logger that should be removed</param>
        void RemoveLogger(LoggerIfc logger);
    }
}

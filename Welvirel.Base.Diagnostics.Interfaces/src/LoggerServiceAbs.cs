using System;
using System.Collections.Generic;

namespace Welvirel.Base.Diagnostics.Interfaces
{
    /// <summary>
    /// This class acts like a proxy for all registered logger instances.
    /// It manages a list of loggers and pushes the log entries to all of them.
    /// </summary>
    public abstract class LoggerServiceAbs : LoggerServiceIfc
    {
        #region static
        /// <summary>
        /// the list of all registered loggers aggregated in this service implementation
        /// </summary>
        private List<LoggerIfc> m_loggerList;

        /// <summary>
        /// locker object for sync'ed access to stuff
        /// </summary>
        private ReaderWriterLock m_lock;
        #endregion

        #region constructor
        /// <summary>
        /// default constructor
        /// </summary>
        public LoggerServiceAbs()
        {
            m_lock = new ReaderWriterLock();
            m_loggerList = new List<LoggerIfc>();
            // The virtual CreateDefaultLogger runs from the base constructor, before the derived
            // constructor body, so overrides must not rely on fields the derived constructor sets.
            m_lock.AcquireWriterLock();
            LoggerIfc logger = CreateDefaultLogger();
            if (logger != null)
            {
                m_loggerList.Add(logger);
            }
            m_lock.ReleaseWriterLock();
        }

        /// <summary>
        /// this method is called by the logging service in its constructor.
        /// Should be overwritten if there is a non null default logger.
        /// The service is a singleton by default, but may manage more than one logger.
        /// Therefore one default one could be created in the base service class. But maybe
        /// somewhere it makes no sense to create it (i.e. for web site usage and IIS as execution engine).
        /// Therefore each application project that uses the logging service has to provide
        /// its own service class which also defines a default logger creation, so it can be controled
        /// within the application.
        /// </summary>
        /// <returns>the logger that should be used as default. Null if none should be used as default</returns>
        protected abstract LoggerIfc CreateDefaultLogger();
        #endregion

        #region Logger Interface
        /// <summary>
        /// add a new logger to the logger collection
        /// </summary>
        /// <param name="logger">the new logger that should be added</param>
        public void AddLogger(LoggerIfc logger)
        {
            m_lock.AcquireWriterLock();
            try
            {
                if (!m_loggerList.Contains(logger))
                {
                    m_loggerList.Add(logger);
                }
                else
                {
                    // A duplicate is reported as a warning entry to the already registered loggers
                    // instead of throwing.
                    LogEntry entry = new LogEntry("don't register the same logger twice", "warning", null);
                    WriteEntry(entry);
                }
            }
            finally
            {
                m_lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// remove a logger from the logger collection
        /// </summary>
        /// <param name="logger">the logger to remove from collection</param>
        public void RemoveLogger(LoggerIfc logger)
        {
            m_lock.AcquireWriterLock();
            try
            {
                if (m_loggerList.Contains(logger))
                {
                    m_loggerList.Remove(logger);
                }
                else
                {
                    LogEntry entry = new LogEntry("the given logger doesn't exist in the logger collection", "warning", null);
                    WriteEntry(entry);
                }
            }
            finally
            {
                m_lock.ReleaseWriterLock();
            }
        }
        #endregion

        #region LoggerIfc Interface
        /// <summary>
        /// This method calls all write entry methods for all loggers in the logger list.
        /// </summary>
        /// <param name="entry">the entry that shall be written</param>
        public void WriteEntry(LogEntry entry)
        {
            // The lock is held while every logger writes, so a slow logger blocks adds, removes
            // and other writers; an exception from a logger still releases it.
            m_lock.AcquireReaderLock();
            try
            {
                foreach (LoggerIfc logger in m_loggerList)
                {
                    // A logger that calls back into AddLogger or RemoveLogger on this thread re-enters
                    // the monitor and modifies the list during enumeration, which makes the foreach
                    // throw.
                    logger.WriteEntry(entry);
                }
            }
            finally
            {
                m_lock.ReleaseReaderLock();
            }
        }
        #endregion
    }
}

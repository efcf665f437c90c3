using System.Threading;

namespace Welvirel.Base.Diagnostics.Interfaces
{
    /// <summary>
    /// Lock class guarding a resource; this implementation lets only one thread
    /// at a time hold either the reader or the writer lock.
    /// </summary>
    public sealed class ReaderWriterLock
    {
  	    /// <summary>
        /// internal lock object to synchronize threads
        /// </summary>
        private readonly object internalLock = new object();
  
        /// <summary>
        /// Constructor is publicly visible to enable direct instanitation
        /// </summary>
        public ReaderWriterLock()
        {
        }

        /// <summary>
        /// blocks the calling thread until the reader lock is acquired
        /// </summary>
        public void AcquireReaderLock()
        {
		    // Readers take the same exclusive monitor as writers, so readers never run in
		    // parallel; the monitor is reentrant for the owning thread.
		    Monitor.Enter(internalLock);
        }
        
        /// <summary>
        /// the reader lock will be released
        /// </summary>
        public void ReleaseReaderLock()
        {
		    // Must be called by the thread that acquired the lock, as Monitor.Exit throws
		    // otherwise.
		    Monitor.Exit(internalLock);
        }

        /// <summary>
        /// blocks the calling thread until the writer lock is aquired
        /// </summary>
        public void AcquireWriterLock()
        {
		    Monitor.Enter(internalLock);
        }
        
        /// <summary>
        /// the writer log will be released
        /// </summary>
        public void ReleaseWriterLock()
        {
		    Monitor.Exit(internalLock);
        }
    }
}

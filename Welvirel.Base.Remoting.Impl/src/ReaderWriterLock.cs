using System;
using System.Threading;

namespace Welvirel.Base.Remoting.Impl
{
    /// <summary>
    ///Implements simple locking mechanism.
    /// </summary>
    public sealed class ReaderWriterLock
    {
        #region Constructors
        /// <summary>
        ///Constructs a ReaderWriterLock object. 
        /// </summary>
        public ReaderWriterLock()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        ///Obtains a lock on an object using Monitor. 
        /// </summary>
        public void AcquireReaderLock()
        {
            // Readers and writers share one monitor, so every acquire is exclusive and reentrant
            // on the same thread.
            Monitor.Enter(internalLock);
        }

        /// <summary>
        ///Releases a lock on an object using Monitor.
        /// </summary>
        public void ReleaseReaderLock()
        {
            // Must be called by the thread that acquired it, or Monitor.Exit throws.
            Monitor.Exit(internalLock);
        }

        /// <summary>
        ///Obtains a lock on an object using Monitor.
        /// </summary>
        public void AcquireWriterLock()
        {
            Monitor.Enter(internalLock);
        }

        /// <summary>
        ///Releases a lock on an object using Monitor.
        /// </summary>
        public void ReleaseWriterLock()
        {
            Monitor.Exit(internalLock);
        }
        #endregion

        #region Data members
        // Internal lock variable.
        private readonly object internalLock = new Object();
       #endregion
	}
}

using System;
using System.Collections.Generic;
using System.Threading;

namespace Welvirel.Base.Remoting.Impl
{
	/// <summary>
	/// Represents a queue data structure for data frames.
	/// </summary>
	public class DataFrameQueue : IDisposable
	{
		private readonly String m_queueName;
		private bool m_isDisposed;
		private Queue<DataFrame> m_queue;

		// Event handlers
		private AutoResetEvent m_enqueuedEvent;
		private AutoResetEvent m_dequeuedEvent;

		/// <summary>
		/// Gets the data frame queue's enqueued event.
		/// </summary>
		public WaitHandle ElementAddedEvent { 
			get { 
				return m_enqueuedEvent;
			} 
		}

		/// <summary>
		/// Gets the data frame queue's dequeued event.
		/// </summary>
		public WaitHandle ElementRemovedEvent { 
			get { 
				return m_dequeuedEvent;
			}
		}

		/// <summary>
		/// Constructs a data frame queue.
		/// </summary>
		/// <param name="queueName">Name of the queue</param>
		/// <param name="maxQueueSize">Maximum size of the queue</param>
		public DataFrameQueue(String queueName, int maxQueueSize)
		{
			m_queueName = queueName;
			this.MaxQueueSize = maxQueueSize;

			m_enqueuedEvent = new AutoResetEvent(false);
			m_dequeuedEvent = new AutoResetEvent(false);
			// The capacity is only an initial size; the limit is enforced in Enqueue.
			m_queue = new Queue<DataFrame>(this.MaxQueueSize);
        }

		/// <summary>
		/// Constructs a data frame queue.
		/// </summary>
		/// <param name="maxQueueSize">Maximum size of the queue.</param>
		public DataFrameQueue(int maxQueueSize) : this("Default", maxQueueSize)
		{
		}

		/// <summary>
		/// Dequeues and returns the data frame.
		/// </summary>
		/// <returns>Data frame dequeued</returns>
		public DataFrame Dequeue()
		{
			DataFrame dequeuedDataFrame;

			lock(m_queue)
			{
				if (m_queue.Count > 0)
				{
					// Step 1. Remove the packet from the queue
					dequeuedDataFrame = m_queue.Dequeue();
				}
				else
				{
					dequeuedDataFrame = null;
				}
			}

			// Step 2. Inform that an element is removed if the queue is full
			// In another words, in case something is waiting to enqueue
			m_dequeuedEvent.Set();
			return dequeuedDataFrame;
		}

		/// <summary>
		/// Enqueues the given data frame.
		/// </summary>
		/// <param name="dataFrame">Data frame to be enqueued.</param>
		public void Enqueue(DataFrame dataFrame)
		{
			// Step 1. Enqueue the DataFrame
			lock(m_queue)
			{	
				// When the queue is full the frame is silently dropped, yet the added event is
				// still signalled below.
				if (m_queue.Count < this.MaxQueueSize)
					m_queue.Enqueue(dataFrame);
			}

			// Step 2. Inform that an element is added to the queue
			m_enqueuedEvent.Set();
		}

		/// <summary>
		/// Clears the data frame queue.
		/// </summary>
		public void Clear()
		{
			// Step 1. Clear the queue
			lock(m_queue)	
				m_queue.Clear();

			// Step 2. Since one or more packets having been removed, in case 
			// something is waiting to enqueue this queue, inform that queue is
			// not full any more
			m_dequeuedEvent.Set();
		}

		/// <summary>
		/// Implements the Dispose procedure.
		/// </summary>
		protected virtual void Dispose(bool isDisposing)
		{
			if (isDisposing == true)
			{
				// After disposal the queue field is null, so any later Dequeue, Enqueue, Clear or
				// Count throws.
				m_queue = null;
				m_enqueuedEvent.Dispose();
				m_dequeuedEvent.Dispose();
				m_isDisposed = true;
			}
		}

		/// <summary>
		/// Disposes the object.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Gets the count of the data frames stored in the queue.
		/// </summary>
		public int Count 
		{ 
			get {
				lock(m_queue)
				{
					return m_queue.Count;
				}
			}
		}

		/// <summary>
		/// Gets and sets the maximum queue size.
		/// </summary>
		public int MaxQueueSize
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets whether the queue is full or not.
		/// </summary>
		public bool IsFull
		{
			get {
				// Count takes the lock, but the answer can be stale as soon as it returns.
				return (this.Count >= this.MaxQueueSize);
			}
		}

		/// <summary>
		/// Gets whether the queue is empty or not.
		/// </summary>
		public bool IsEmpty
		{
			get { 
				return (this.Count <= 0);
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Threading;
using Welvirel.Base.Remoting.Interfaces;

namespace Welvirel.Base.Remoting.Impl
{
    /// <summary>
    ///Implements DataSenderIfc and DataReceiverIfc with Queues to reduce the burdens of  Layers.
    ///For instance, onDataReceived and SendData operations can be called by both framework layer and signal link layer.
    ///This conflict can be controlled with onDataReceived and SendData queues.
    /// </summary>
    public class SendReceiveRemotingQueueLayer : DataSenderIfc, DataReceiverIfc
	{
		#region Constants
		/// <summary>
		/// Maximum queue size of send request queue.
		/// </summary>
		public const int MAX_SENDQUEUE_SIZE = 20;

		/// <summary>
		/// Maximum queue size of receive request queue.
		/// </summary>
		public const int MAX_RECEIVEQUEUE_SIZE = 20;
		#endregion

		#region Layer support
		DataSenderIfc m_lowerLevelSender = null;
		/// <summary>
		/// The lower level layer which sends data.
		/// </summary>
		public DataSenderIfc LowerLevelSender
		{
			set {
				m_lowerLevelSender = value;
			} 
			get {
				return m_lowerLevelSender; 
			}
		}
		DataReceiverIfc m_upperLevelReceiver = null;
		/// <summary>
		/// The upper level layer which receives data.
		/// </summary>
		public DataReceiverIfc UpperLevelReceiver
		{
			set {
				m_upperLevelReceiver = value;
			} 
			get {
				return m_upperLevelReceiver;
			}
		}
		#endregion

		#region Queues
		/// <summary>
		/// Each queue holds at most 20 frames; extra frames are dropped by DataFrameQueue.
		/// </summary>
		DataFrameQueue m_receiveQueue = new DataFrameQueue(MAX_RECEIVEQUEUE_SIZE);
		DataFrameQueue m_sendQueue = new DataFrameQueue(MAX_SENDQUEUE_SIZE);

		#region Functions/events

		/// <summary>
		/// Checks whether SendData data queued or not.
		/// </summary>
		public bool SendDataQueued
		{
			get {
				return (m_sendQueue.Count > 0);
			}
		}

		/// <summary>
		/// Checks whether onDataReceived data queued or not.
		/// </summary>
		public bool ReceiveDataQueued
		{
			get {
				return (m_receiveQueue.Count > 0);
			}
		}

		/// <summary>
		/// Wait handle for Send event.
		/// </summary>
		public WaitHandle SendDataQueuedEvent
		{
			get {
				return m_sendQueue.ElementAddedEvent;
			}
		}

		/// <summary>
		/// Wait handle for Received event.
		/// </summary>
		public WaitHandle ReceiveDataQueuedEvent
		{
			get {
				return m_receiveQueue.ElementAddedEvent;
			}
		}

		/// <summary>
		/// Receive operation of a queue.
		/// </summary>
		/// <returns>True if there are still frames to be passed to the upper level; otherwise false</returns>
		public bool ProceedReceive()
		{
			if (m_receiveQueue.IsEmpty)
				return false;

            // The byte array is wrapped without copying, so it is only read here after being
            // queued.
            DataFrame frameToDequeue = m_receiveQueue.Dequeue();

            byte[] tempList = new byte[frameToDequeue.Size];
            frameToDequeue.Data.CopyTo(tempList, 0);
            // Throws if no upper receiver is set, since ProceedReceive does not check it.
            m_upperLevelReceiver.OnDataReceived(tempList);

			// If queue is not empty yet, indicate that there are frames to be dequeued yet.
			return (!m_receiveQueue.IsEmpty);
		}
		
		/// <summary>
		/// Send operation of a queue.
		/// </summary>
		/// <returns>True if there are still frames to be sent to the lower level; otherwise false</returns>
		public bool ProceedSend()
		{
			if (m_sendQueue.IsEmpty)
				return false;

			DataFrame frameToDequeue = m_sendQueue.Dequeue();

            byte[] tempList = new byte[frameToDequeue.Size];
            frameToDequeue.Data.CopyTo(tempList, 0);
            // The lower sender is not checked for null here.
            m_lowerLevelSender.SendData(tempList);

			// If queue is not empty yet, indicate that there are frames to be dequeued yet.
			return (!m_sendQueue.IsEmpty);
		}
		#endregion
		#endregion

		#region Operations
		/// <summary>
		/// Sends a data to the lower level layer.
		/// </summary>
		/// <param name="sendData">Data to be sent</param>
		public void SendData(byte[] sendData)
		{
			if (m_lowerLevelSender == null)
				return;
		
            // The caller's array is wrapped directly; changing it before ProceedSend runs changes
            // what is sent. The frame stays local, so concurrent senders each queue their own.
			m_sendQueue.Enqueue(new DataFrame(sendData));
        }

		/// <summary>
		/// Receives a data.
		/// </summary>
		/// <param name="receivedBytes">Data received</param>
		public void OnDataReceived(byte[] receivedBytes)
		{
			// Data is dropped, not queued, while no upper receiver is set.
			if (m_upperLevelReceiver == null)
				return;

            m_receiveQueue.Enqueue(new DataFrame(receivedBytes));
        }
		#endregion
	}
}

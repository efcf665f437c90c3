using System;
using System.Collections.Generic;
using Welvirel.Base.Remoting.Interfaces;

namespace Welvirel.Base.Remoting.Impl
{
	/// <summary>
	/// Implements the synchronization in the data link layer.
	/// </summary>
    public class DataFrameSyncLayer : DataSenderIfc, DataReceiverIfc
	{
		#region Constants
		/// <summary>
		/// Frame end character for data frames.
		/// </summary>
		public const byte FRAMEEND_CHAR = (byte)'~';

		/// <summary>
		/// Escape character.
		/// </summary>
		public const byte ESCAPE_CHAR1 = (byte)'\\';
		
		/// <summary>
		/// Escape character.
		/// </summary>
		public const byte ESCAPE_CHAR2 = (byte)'\\';

		/// <summary>
		/// Number of termination characters in DataFrameSyncLayer.
		/// </summary>
		public const int NUMBER_OF_TERMINATION_CHARS = 3;
		#endregion

		#region Layer support
		private DataSenderIfc m_lowerLevelSender = null;
		/// <summary>
		/// Lower level layer which sends data.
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

		private DataReceiverIfc m_upperLevelReceiver = null;
		/// <summary>
		/// Upper level layer which receives data.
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

		#region Operations
		DataFrame m_receiveDataFrame = new DataFrame();
        DataFrame m_sendDataFrame = new DataFrame();
		private int m_terminationCharCount = 0;
		/// <summary>
		/// Sends a data.
		/// </summary>
		/// <param name="sendData">Data to be sent</param>
		public void SendData(byte[] sendData)
		{
			if (m_lowerLevelSender == null)
				return;

            m_sendDataFrame.Clear();
            m_sendDataFrame.Data = sendData;
            m_sendDataFrame.Append(ESCAPE_CHAR1);
            m_sendDataFrame.Append(ESCAPE_CHAR2);
            // Every frame ends with the three bytes escape, escape, end marker; payload bytes are
            // not escaped, so a payload holding that sequence splits the frame.
            m_sendDataFrame.Append(FRAMEEND_CHAR);
            byte[] tempList = new byte[m_sendDataFrame.Size];
            m_sendDataFrame.Data.CopyTo(tempList, 0);
            m_lowerLevelSender.SendData(tempList);
        }

		/// <summary>
		/// Receives a data.
		/// </summary>
		/// <param name="receivedBytes">Data to receive</param>
		public void OnDataReceived(byte[] receivedBytes)
		{
            if(m_upperLevelReceiver == null)
				return;
			
			// Bytes accumulate across calls, so a frame may arrive over several receive calls and
			// one call may hold several frames.
			for(int i = 0; i < receivedBytes.Length; i++)
			{
				byte byteReceived = receivedBytes[i];
				m_receiveDataFrame.Append(byteReceived);

				if((byteReceived == ESCAPE_CHAR1 && m_terminationCharCount == 0) ||
					(byteReceived == ESCAPE_CHAR2 && m_terminationCharCount == 1) ||
					(byteReceived == FRAMEEND_CHAR && m_terminationCharCount == 2))
				{
					m_terminationCharCount++;
				}
				else
				{
					// A byte that breaks the sequence resets the count; a third escape byte in a row
					// keeps the two last escape bytes counted, as both escape characters are the same.
					m_terminationCharCount = (byteReceived == ESCAPE_CHAR2 && m_terminationCharCount == 2) ? 2 : 0;
				}

				if (NUMBER_OF_TERMINATION_CHARS == m_terminationCharCount)
				{
					// Subtract the termination characters from the data frame
					byte byteToRemove;
					// The three marker bytes were appended before detection, so they are stripped
					// from the end here.
					for(int j = 0; j < NUMBER_OF_TERMINATION_CHARS; j++)
					{
						m_receiveDataFrame.Remove(out byteToRemove);
					}

					// Reset counter
					m_terminationCharCount = 0;

					// Pass frame to upper layer
                    byte[] tempList = new byte[m_receiveDataFrame.Size];
                    m_receiveDataFrame.Data.CopyTo(tempList, 0);
					m_upperLevelReceiver.OnDataReceived(tempList);
                    // An empty frame is passed up when a marker follows another marker directly.
                    m_receiveDataFrame.Clear();
				}
			}
		}
		#endregion
	}
}

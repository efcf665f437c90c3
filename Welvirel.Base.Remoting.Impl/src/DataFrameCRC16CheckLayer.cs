using System;
using Welvirel.Base.Remoting.Interfaces;

namespace Welvirel.Base.Remoting.Impl
{
    /// <summary>
    /// Implements DataSenderIfc and DataReceiverIfc simple remoting library
    /// to support a CRC16 CHECK LAYER in between communication layers to enhance 
    /// communication reliability.
    /// This CRC16 class does not support retransmission.
    /// </summary>
    public class DataFrameCRC16CheckLayer : DataSenderIfc, DataReceiverIfc
	{
		#region Layer support
		private DataSenderIfc m_lowerLevelSender = null;
		/// <summary>
		/// Lower level layer which sends data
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

		/// <summary>
		/// Sends a data.
		/// </summary>
		/// <param name="sendData">Data to be sent</param>
		public void SendData(byte[] sendData)
		{
			if (m_lowerLevelSender == null)
				return;

            m_sendDataFrame.Clear();
            // The frame is cleared first because the Data setter appends to existing contents.
            m_sendDataFrame.Data = sendData;
            m_sendDataFrame.AppendCrc16();
            byte[] tempList = new byte[m_sendDataFrame.Size];
            // A fresh array is passed down so the lower layer is not handed this reused frame
            // buffer.
            m_sendDataFrame.Data.CopyTo(tempList, 0);
            m_lowerLevelSender.SendData(tempList);
        }

		/// <summary>
		/// Receives a data.
		/// </summary>
		/// <param name="receivedBytes">Data to receive</param>
		public void OnDataReceived(byte[] receivedBytes)
		{
			if (m_upperLevelReceiver == null)
				return;

            // Any frame shorter than two bytes fails the check and is dropped without notice.
            m_receiveDataFrame.Data = receivedBytes;
            if (m_receiveDataFrame.RemoveCrc16())
            {
                byte[] tempList = new byte[m_receiveDataFrame.Size];
                m_receiveDataFrame.Data.CopyTo(tempList, 0);
                m_upperLevelReceiver.OnDataReceived(tempList);
            }
            // The frame is cleared on every path so a failed checksum leaves nothing behind for
            // the next call.
            m_receiveDataFrame.Clear();
        }
		#endregion
	}
}

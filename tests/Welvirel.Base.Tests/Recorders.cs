/*
 * Test doubles for the remoting sender and receiver interfaces that keep every byte array passed
 * to them, in call order, for the tests to inspect.
 */
using System.Collections.Generic;
using Welvirel.Base.Remoting.Interfaces;

namespace Welvirel.Base.Tests
{
    internal class RecordingSender : DataSenderIfc
    {
        public readonly List<byte[]> Sent = new List<byte[]>();

        public void SendData(byte[] sendData) { Sent.Add(sendData); }
    }

    internal class RecordingReceiver : DataReceiverIfc
    {
        public readonly List<byte[]> Received = new List<byte[]>();

        public void OnDataReceived(byte[] receivedBytes) { Received.Add(receivedBytes); }
    }
}

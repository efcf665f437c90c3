/*
 * Tests the remoting frame layers one at a time, with a recording sender below and a recording
 * receiver above each one. Data goes down through SendData to LowerLevelSender and up through
 * OnDataReceived to UpperLevelReceiver. The layers covered are the sync layer's end marker, the
 * CRC-16 layer with the Crc class, the queue layer that holds frames until ProceedSend or
 * ProceedReceive, and the bounded DataFrameQueue.
 */
using System.Text;
using Welvirel.Base.Remoting.Impl;
using Xunit;

namespace Welvirel.Base.Tests
{
    public class FrameLayerTests
    {
        #region DataFrameSyncLayer

        [Fact]
        public void SyncLayerEndsEachSentFrameWithTheMarker()
        {
            RecordingSender lower = new RecordingSender();
            DataFrameSyncLayer layer = new DataFrameSyncLayer();
            layer.LowerLevelSender = lower;

            layer.SendData(new byte[] { 1, 2 });

            // The marker 0x5C 0x5C 0x7E follows the payload, and the whole frame goes down in one
            // call.
            Assert.Equal(new byte[] { 1, 2, 0x5C, 0x5C, 0x7E }, Assert.Single(lower.Sent));
        }

        [Fact]
        public void SyncLayerCutsReceivedBytesIntoFramesAtTheMarker()
        {
            RecordingReceiver upper = new RecordingReceiver();
            DataFrameSyncLayer layer = new DataFrameSyncLayer();
            layer.UpperLevelReceiver = upper;

            // The first frame holds broken markers and its own marker is split over the two calls;
            // the second call also holds the whole second frame, and a third whose last byte is an escape.
            layer.OnDataReceived(new byte[] { 0x5C, 1, 0x5C, 0x7E, 2, 0x5C });
            // Traced, frame one is 5C 1 5C 7E 2, since a lone 5C 7E is no marker; the 5C that ends
            // the first call and the 5C 7E that start the second close it. Frame two is 4. In 9 5C
            // 5C 5C 7E only the last three bytes form the marker, which leaves 9 5C.
            layer.OnDataReceived(new byte[] { 0x5C, 0x7E, 4, 0x5C, 0x5C, 0x7E, 9, 0x5C, 0x5C, 0x5C, 0x7E });

            Assert.Equal(3, upper.Received.Count);
            Assert.Equal(new byte[] { 0x5C, 1, 0x5C, 0x7E, 2 }, upper.Received[0]);
            Assert.Equal(new byte[] { 4 }, upper.Received[1]);
            Assert.Equal(new byte[] { 9, 0x5C }, upper.Received[2]);
        }

        #endregion

        #region DataFrameCRC16CheckLayer and Crc

        [Fact]
        public void Crc16LayerAppendsTheChecksumAndPassesUpOnlyIntactFrames()
        {
            RecordingSender lower = new RecordingSender();
            RecordingReceiver upper = new RecordingReceiver();
            DataFrameCRC16CheckLayer layer = new DataFrameCRC16CheckLayer();
            layer.LowerLevelSender = lower;
            layer.UpperLevelReceiver = upper;
            byte[] payload = Encoding.ASCII.GetBytes("123456789");

            layer.SendData(payload);
            byte[] sent = Assert.Single(lower.Sent);
            // The payload fills indexes 0 to 8, and the two checksum bytes follow at 9 and 10.
            Assert.Equal(new byte[] { 0xBE, 0xEF }, new[] { sent[9], sent[10] });

            byte[] corrupt = (byte[])sent.Clone();
            // Flipping one bit inside the payload must make the checksum fail.
            corrupt[3] ^= 0x10;
            layer.OnDataReceived(corrupt);
            // A single byte is too short to hold a checksum and must be dropped.
            layer.OnDataReceived(new byte[] { 0xBE });
            layer.OnDataReceived(sent);

            // Only the intact copy is passed up, and its two checksum bytes are removed.
            Assert.Equal(payload, Assert.Single(upper.Received));
        }

        [Theory]
        [InlineData(0xFFFF, false, 0x29B1)]
        [InlineData(0x0000, true, 0x2189)]
        public void CrcMatchesTheKnownCheckValues(int init, bool reflected, int expected)
        {
            byte[] check = Encoding.ASCII.GetBytes("123456789");

            // With polynomial 0x1021 and the text "123456789", these init and reflection settings
            // give the widely listed CRC-16 check values.
            Assert.Equal((ushort)expected, new Crc(0x1021).Crc16(check, check.Length, (ushort)init, 0, reflected));
        }

        [Fact]
        public void FrameCrcIsTheZeroFedFormOfTheStandardCrc()
        {
            // The frame checksum leaves out the 16 zero bits; feeding them gives CRC-16/XMODEM.
            byte[] check = Encoding.ASCII.GetBytes("123456789\0\0");

            Assert.Equal(0x31C3, new Crc(0x1021).Crc16(check, check.Length, 0));
        }

        #endregion

        #region SendReceiveRemotingQueueLayer and DataFrameQueue

        [Fact]
        public void QueueLayerHoldsSentFramesUntilProceedSend()
        {
            RecordingSender lower = new RecordingSender();
            SendReceiveRemotingQueueLayer layer = new SendReceiveRemotingQueueLayer();
            layer.LowerLevelSender = lower;

            layer.SendData(new byte[] { 1 });
            layer.SendData(new byte[] { 2 });
            Assert.Empty(lower.Sent);
            // WaitOne(0) tests the event without blocking, so it must already be signalled once a
            // frame is queued.
            Assert.True(layer.SendDataQueuedEvent.WaitOne(0));

            // Each ProceedSend forwards one frame and returns whether another is still queued. The
            // first call returns true, the second false, and the third sends nothing and returns
            // false.
            Assert.True(layer.ProceedSend());
            Assert.False(layer.ProceedSend());
            Assert.False(layer.ProceedSend());
            Assert.Equal(new[] { new byte[] { 1 }, new byte[] { 2 } }, lower.Sent);
        }

        [Fact]
        public void QueueLayerHoldsReceivedFramesUntilProceedReceive()
        {
            RecordingReceiver upper = new RecordingReceiver();
            SendReceiveRemotingQueueLayer layer = new SendReceiveRemotingQueueLayer();
            layer.UpperLevelReceiver = upper;

            layer.OnDataReceived(new byte[] { 1 });
            layer.OnDataReceived(new byte[] { 2 });
            Assert.Empty(upper.Received);
            Assert.True(layer.ReceiveDataQueuedEvent.WaitOne(0));

            Assert.True(layer.ProceedReceive());
            Assert.False(layer.ProceedReceive());
            Assert.False(layer.ProceedReceive());
            Assert.Equal(new[] { new byte[] { 1 }, new byte[] { 2 } }, upper.Received);
        }

        [Fact]
        public void QueueLayerDropsDataWhileTheNextLayerIsMissing()
        {
            SendReceiveRemotingQueueLayer layer = new SendReceiveRemotingQueueLayer();

            layer.SendData(new byte[] { 1 });
            layer.OnDataReceived(new byte[] { 2 });

            // With no LowerLevelSender or UpperLevelReceiver set, frames are not queued at all.
            Assert.False(layer.SendDataQueued);
            Assert.False(layer.ReceiveDataQueued);
        }

        [Fact]
        public void DataFrameQueueIsFirstInFirstOutAndDropsFramesWhenFull()
        {
            DataFrameQueue queue = new DataFrameQueue(2);
            DataFrame first = new DataFrame();
            DataFrame second = new DataFrame();

            queue.Enqueue(first);
            queue.Enqueue(second);
            // The queue holds two frames, so this third one is dropped and the oldest stays.
            queue.Enqueue(new DataFrame());

            Assert.True(queue.IsFull);
            Assert.Same(first, queue.Dequeue());
            Assert.Same(second, queue.Dequeue());
            // Dequeue on an empty queue returns null instead of throwing.
            Assert.Null(queue.Dequeue());
            Assert.True(queue.IsEmpty);
        }

        #endregion
    }
}

/*
 * Tests LightweightRemotingService. It routes each received frame, by the four-byte big-endian id
 * at its start, to the remote object registered with that id, and it sends an object's serialized
 * payload behind its id. Objects added with ThreadOption.Receiver are deserialized on the thread
 * that calls OnDataReceived. Those added with ThreadOption.UserInterface are posted to the
 * SynchronizationContext given to the constructor. Frames that are null, too short or carry an
 * unregistered id are dropped.
 */
using System.Collections.Generic;
using System.Threading;
using Welvirel.Base.Remoting.Impl;
using Welvirel.Base.Remoting.Interfaces;
using Xunit;

namespace Welvirel.Base.Tests
{
    public class LightweightRemotingServiceTests
    {
        /// <summary>
        /// Sends Payload as a ushort and keeps the int read from a received payload; SendResult is
        /// what Serialize hands back to the service.
        /// </summary>
        private class IntRemoteObject : RemoteObjectAbs
        {
            public int? Received;
            public ushort Payload = 0xABCD;
            public bool SendResult = true;

            public IntRemoteObject(int uniqueId) : base(uniqueId) { }

            protected override bool Serialize(Serializer serializer)
            {
                serializer.Push(Payload);
                return SendResult;
            }

            protected override void Deserialize(Serializer serializer)
            {
                int value;
                // Received stays null when fewer than four payload bytes remain, which the tests
                // use to tell that no frame arrived.
                if (serializer.Pop(out value)) Received = value;
            }
        }

        /// <summary>
        /// Counts the frames that carry its own id as their value and those that carry another.
        /// </summary>
        private class CountingRemoteObject : RemoteObjectAbs
        {
            public int Own, Foreign;

            public CountingRemoteObject(int uniqueId) : base(uniqueId) { }

            protected override bool Serialize(Serializer serializer) { return true; }

            protected override void Deserialize(Serializer serializer)
            {
                int value;
                // Interlocked keeps the counts exact even if frames for one object arrive from
                // both threads.
                if (serializer.Pop(out value) && value == UniqueId) Interlocked.Increment(ref Own);
                else Interlocked.Increment(ref Foreign);
            }
        }

        /// <summary>
        /// Holds posted callbacks until the test runs them, as a UI dispatcher would.
        /// </summary>
        private class QueuingContext : SynchronizationContext
        {
            public readonly List<KeyValuePair<SendOrPostCallback, object>> Posts = new List<KeyValuePair<SendOrPostCallback, object>>();

            /// <summary>
            /// Post only stores the callback, so nothing runs until the test invokes it.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
                Posts.Add(new KeyValuePair<SendOrPostCallback, object>(d, state));
            }
        }

        /// <summary>
        /// Id 7 in the first four bytes, then the int payload 0x12345678.
        /// </summary>
        private static readonly byte[] s_frameFor7 = { 0, 0, 0, 7, 0x12, 0x34, 0x56, 0x78 };

        [Fact]
        public void AFrameReachesTheReceiverObjectOfItsIdAtOnce()
        {
            QueuingContext context = new QueuingContext();
            LightweightRemotingService service = new LightweightRemotingService(context);
            IntRemoteObject target = new IntRemoteObject(7);
            IntRemoteObject other = new IntRemoteObject(8);
            service.Add(target, ThreadOption.Receiver);
            service.Add(other, ThreadOption.Receiver);

            service.OnDataReceived(s_frameFor7);

            Assert.Equal(0x12345678, target.Received);
            Assert.Null(other.Received);
            // An object on the receiver thread must not go through the context.
            Assert.Empty(context.Posts);
        }

        [Fact]
        public void FramesReceivedOnTwoThreadsAtOnceEachReachTheirOwnObject()
        {
            LightweightRemotingService service = new LightweightRemotingService(null);
            CountingRemoteObject seven = new CountingRemoteObject(7);
            CountingRemoteObject eight = new CountingRemoteObject(8);
            service.Add(seven, ThreadOption.Receiver);
            service.Add(eight, ThreadOption.Receiver);
            // The count is large enough for the two loops to overlap in time; each frame carries
            // its target's id as both id and payload.
            const int frames = 200000;

            Thread other = new Thread(() => { for (int i = 0; i < frames; i++) service.OnDataReceived(new byte[] { 0, 0, 0, 8, 0, 0, 0, 8 }); });
            other.Start();
            for (int i = 0; i < frames; i++) service.OnDataReceived(new byte[] { 0, 0, 0, 7, 0, 0, 0, 7 });
            other.Join();

            // Each object must get exactly its own 200000 frames, and any payload from the other
            // thread's frames would show up in Foreign.
            Assert.Equal(new[] { frames, 0, frames, 0 }, new[] { seven.Own, seven.Foreign, eight.Own, eight.Foreign });
        }

        [Fact]
        public void AFrameForAUiObjectIsPostedToTheSynchronizationContext()
        {
            QueuingContext context = new QueuingContext();
            LightweightRemotingService service = new LightweightRemotingService(context);
            IntRemoteObject target = new IntRemoteObject(7);
            service.Add(target, ThreadOption.UserInterface);

            service.OnDataReceived(s_frameFor7);
            Assert.Null(target.Received);
            Assert.Single(context.Posts);
            // Runs the posted callback as a dispatcher would, and only then is the payload
            // deserialized.
            context.Posts[0].Key(context.Posts[0].Value);

            Assert.Equal(0x12345678, target.Received);
        }

        [Fact]
        public void SendWritesTheIdThenThePayload()
        {
            RecordingSender sender = new RecordingSender();
            LightweightRemotingService service = new LightweightRemotingService(null);
            service.DataSender = sender;
            service.Add(new IntRemoteObject(0x01020304), ThreadOption.Receiver);

            service.Send(0x01020304);

            // Id 0x01020304 is written as 1, 2, 3, 4 and is followed by the ushort 0xABCD as 0xAB,
            // 0xCD.
            Assert.Equal(new byte[] { 1, 2, 3, 4, 0xAB, 0xCD }, Assert.Single(sender.Sent));
        }

        [Fact]
        public void OnSendReturningFalseSendsNothing()
        {
            RecordingSender sender = new RecordingSender();
            LightweightRemotingService service = new LightweightRemotingService(null);
            service.DataSender = sender;
            IntRemoteObject target = new IntRemoteObject(7);
            target.SendResult = false;
            service.Add(target, ThreadOption.Receiver);

            service.Send(7);

            // Serialize returning false cancels the send, so nothing reaches the DataSender.
            Assert.Empty(sender.Sent);
        }

        [Theory]
        [InlineData(null)]
        [InlineData(new byte[] { 0, 0, 7 })]
        [InlineData(new byte[] { 0, 0, 0, 9, 0x12, 0x34, 0x56, 0x78 })]
        public void FramesWithoutAReadableRegisteredIdAreDropped(byte[] frame)
        {
            QueuingContext context = new QueuingContext();
            LightweightRemotingService service = new LightweightRemotingService(context);
            IntRemoteObject receiver = new IntRemoteObject(7);
            IntRemoteObject ui = new IntRemoteObject(8);
            service.Add(receiver, ThreadOption.Receiver);
            service.Add(ui, ThreadOption.UserInterface);

            service.OnDataReceived(frame);

            Assert.Null(receiver.Received);
            Assert.Null(ui.Received);
            // Neither thread option may receive anything, and nothing may be posted.
            Assert.Empty(context.Posts);
        }
    }
}

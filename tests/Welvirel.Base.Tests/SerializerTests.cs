/*
 * Tests Serializer's byte encoding. Each value is pushed most significant byte first and popped
 * back in push order from Position, and Count is the number of unread bytes. A read with too few
 * bytes left returns false and consumes nothing.
 */
using System.Collections.Generic;
using Welvirel.Base.Remoting.Interfaces;
using Xunit;

namespace Welvirel.Base.Tests
{
    public class SerializerTests
    {
        [Fact]
        public void EachTypeIsWrittenMostSignificantByteFirstAndReadBack()
        {
            Serializer serializer = new Serializer();
            serializer.Push(true);
            serializer.Push((byte)0xA5);
            serializer.Push((ushort)0x1234);
            serializer.Push((short)-2);
            serializer.Push('\u00C4');
            serializer.Push(unchecked((int)0x80010203));
            serializer.Push(0xF1020304u);
            serializer.Push(1.5f);

            // Traced, true is 1, short -2 is FF FE, char U+00C4 is 00 C4, and 1.5f is its IEEE 754
            // bits 3F C0 00 00.
            Assert.Equal(new byte[] { 1, 0xA5, 0x12, 0x34, 0xFF, 0xFE, 0x00, 0xC4, 0x80, 0x01, 0x02, 0x03,
                0xF1, 0x02, 0x03, 0x04, 0x3F, 0xC0, 0x00, 0x00 }, serializer.DumpData());

            bool b; byte u8; ushort u16; short i16; char c; int i32; uint u32; float f;
            Assert.True(serializer.Pop(out b) && b);
            Assert.True(serializer.Pop(out u8) && u8 == 0xA5);
            Assert.True(serializer.Pop(out u16) && u16 == 0x1234);
            Assert.True(serializer.Pop(out i16) && i16 == -2);
            Assert.True(serializer.Pop(out c) && c == '\u00C4');
            Assert.True(serializer.Pop(out i32) && i32 == unchecked((int)0x80010203));
            Assert.True(serializer.Pop(out u32) && u32 == 0xF1020304u);
            Assert.True(serializer.Pop(out f) && f == 1.5f);
            // All 20 bytes were read, so none are left.
            Assert.Equal(0, serializer.Count);
        }

        [Fact]
        public void ARawByteReadTakesItsArraysSizeAndLeavesTheRest()
        {
            Serializer serializer = new Serializer();
            serializer.Push(new byte[] { 1, 2, 3 });
            serializer.Push((ushort)0x1234);

            byte[] raw = new byte[3];
            // Reads exactly three bytes, the array's length, so the ushort after them can still be
            // read.
            serializer.Pop(raw);
            ushort u16;
            Assert.Equal(new byte[] { 1, 2, 3 }, raw);
            Assert.True(serializer.Pop(out u16) && u16 == 0x1234);
        }

        [Theory]
        [InlineData("bool", 0)]
        [InlineData("byte", 0)]
        [InlineData("ushort", 1)]
        [InlineData("short", 1)]
        [InlineData("char", 1)]
        [InlineData("int", 3)]
        [InlineData("uint", 3)]
        [InlineData("float", 3)]
        public void AReadShortOfBytesFailsAndConsumesNothing(string type, int available)
        {
            // One byte is read first so the bound is checked from Position, not from the start.
            Serializer serializer = new Serializer(new List<byte>(new byte[available + 1]));
            Assert.True(PopAny(serializer, "byte"));

            // Tracing int: available 3 gives four zero bytes, one is read, three remain, and an
            // int needs four, so the pop fails.
            Assert.False(PopAny(serializer, type));
            Assert.Equal(1, serializer.Position);
            // Count has dropped only by the one byte read first.
            Assert.Equal(available, serializer.Count);
        }

        private static bool PopAny(Serializer serializer, string type)
        {
            bool b; byte u8; ushort u16; short i16; char c; int i32; uint u32; float f;
            switch (type)
            {
                case "bool": return serializer.Pop(out b);
                case "byte": return serializer.Pop(out u8);
                case "ushort": return serializer.Pop(out u16);
                case "short": return serializer.Pop(out i16);
                case "char": return serializer.Pop(out c);
                case "int": return serializer.Pop(out i32);
                case "uint": return serializer.Pop(out u32);
                // Any other name, "float" included, reads a float.
                default: return serializer.Pop(out f);
            }
        }
    }
}

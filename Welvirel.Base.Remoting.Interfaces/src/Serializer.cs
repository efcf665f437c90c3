/*
 * Encodes primitive values into a byte list and reads them back through a read cursor. Push
 * appends to the end, while each Pop reads at the cursor, moves past the value and reports
 * success. Values must therefore be popped in the same order and types they were pushed.
 * Multi-byte integers and chars are written most significant byte first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Welvirel.Base.Remoting.Interfaces
{
    public class Serializer
    {
        private int m_position = 0;
        private IList<byte> m_data;

        public int Count { get { return m_data.Count - m_position; } }
        public int Position { get { return m_position; } }

        public Serializer() : this(new List<byte>()) { }
        /// <summary>
        /// The given list is used directly, not copied, so pushes and Clear change the caller's
        /// list.
        /// </summary>
        public Serializer(IList<byte> data)
        {
            m_data = data;
        }

        public void Reset() { m_position = 0; }
        public void PopAll() { m_position = m_data.Count; }
        public void Clear() { Reset(); m_data.Clear(); }

        #region primitive data types

        public void Push(bool data)
        {
            if (data) m_data.Add(1);
            else m_data.Add(0);
        }
        public bool Pop(out bool data)
        {
            // An empty remainder fails without moving the cursor, but a byte other than 0 or 1 is
            // still consumed while returning false.
            if (m_position == m_data.Count) { data = false; return false; }
            bool success;
            if (m_data[m_position] == 1) { data = true; success = true; }
            else if (m_data[m_position] == 0) { data = false; success = true; }
            else { data = false; success = false; }
            ++m_position;
            return success;
        }

        public void Push(byte data)
        {
            m_data.Add(data);
        }
        public bool Pop(out byte data)
        {
            if (m_position >= m_data.Count) { data = 0; return false; }
            data = m_data[m_position]; ++m_position;
            return true;
        }

        public void Push(ushort data)
        {
            m_data.Add((byte)(data >> 8));
            m_data.Add((byte)data);
        }
        public bool Pop(out ushort data)
        {
            // Needs two unread bytes: with 3 bytes and the cursor at 2, 2 + 1 >= 3 fails and the
            // cursor stays put.
            if (m_position + 1 >= m_data.Count) { data = 0; return false; }
            data = (ushort)(m_data[m_position] << 8 | m_data[m_position + 1]);
            m_position += 2;
            return true;
        }

        public void Push(short data)
        {
            // The shift keeps the sign and the byte cast keeps the low eight bits, so -2 is
            // written as 0xFF, 0xFE.
            m_data.Add((byte)(data >> 8));
            m_data.Add((byte)data);
        }

        public bool Pop(out char data)
        {
            if (m_position + 1 >= m_data.Count) { data = (char)0; return false; }
            data = (char)(m_data[m_position] << 8 | m_data[m_position + 1]);
            m_position += 2;
            return true;
        }

        public void Push(char data)
        {
            m_data.Add((byte)(data >> 8));
            m_data.Add((byte)data);
        }

        public bool Pop(out short data)
        {
            if (m_position + 1 >= m_data.Count) { data = 0; return false; }
            // Bytes 0xFF, 0xFE build the int 65534, which the cast to short turns back into -2.
            data = (short)(m_data[m_position] << 8 | m_data[m_position + 1]);
            m_position += 2;
            return true;
        }

        public void Push(int data)
        {
            // The value 258 is written as 0x00, 0x00, 0x01, 0x02.
            m_data.Add((byte)(data >> 24));
            m_data.Add((byte)(data >> 16));
            m_data.Add((byte)(data >> 8));
            m_data.Add((byte)data);
        }
        public bool Pop(out int data)
        {
            if (m_position + 3 >= m_data.Count) { data = 0; return false; }
            data = m_data[m_position] << 24 | m_data[m_position + 1] << 16 | m_data[m_position + 2] << 8 | m_data[m_position + 3];
            m_position += 4;
            return true;
        }

        public void Push(uint data)
        {
            m_data.Add((byte)(data >> 24));
            m_data.Add((byte)(data >> 16));
            m_data.Add((byte)(data >> 8));
            m_data.Add((byte)data);
        }
        public bool Pop(out uint data)
        {
            if (m_position + 3 >= m_data.Count) { data = 0; return false; }
            data = (uint)m_data[m_position] << 24 | (uint)m_data[m_position + 1] << 16 | (uint)m_data[m_position + 2] << 8 | (uint)m_data[m_position + 3];
            m_position += 4;
            return true;
        }

        public void Push(float data)
        {
            // BitConverter follows the host byte order; on a little-endian host, the reversal
            // below writes the float most significant byte first, like the integers.
            byte[] bytes = BitConverter.GetBytes(data);
            m_data.Add(bytes[3]);
            m_data.Add(bytes[2]);
            m_data.Add(bytes[1]);
            m_data.Add(bytes[0]);
        }
        public bool Pop(out float data)
        {
            if (m_position + 3 >= m_data.Count) { data = 0; return false; }
            byte[] bytes = new byte[] { m_data[m_position + 3], m_data[m_position + 2], m_data[m_position + 1], m_data[m_position] };
            data = BitConverter.ToSingle(bytes, 0);
            m_position += 4;
            return true;
        }

        public void Push(byte[] data)
        {
            // No length is written, so the reader must already know how many bytes to pop.
            foreach (byte d in data) Push(d);
        }

        public void Pop(byte[] data)
        {
            // Copies at most the unread bytes; if fewer remain than data.Length, the tail of data
            // keeps its old values and nothing reports the shortfall.
            int count = Math.Min(data.Length, Count);
            for (int i = 0; i < count; ++i) data[i] = m_data[m_position + i];
            m_position += count;
        }

        public byte[] DumpData()
        {
            // The copy includes bytes already popped, because the cursor is ignored here.
            return new List<byte>(m_data).ToArray();
        }

        #endregion primitive data types

    }
}

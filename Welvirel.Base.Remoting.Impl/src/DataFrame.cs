using System;
using System.Collections.Generic;

namespace Welvirel.Base.Remoting.Impl
{
	/// <summary>
	/// Represents a dataframes that is constructed in a data link layer.
	/// </summary>
	public class DataFrame
	{
		// Invariant variables
		private static Crc s_crc = new Crc(0x1021);  // Generator Polynomial
		
		// Data container
		private IList<byte> m_data;

		/// <summary>
		/// Constructs a data frame.
		/// </summary>
		public DataFrame() : this(new List<byte>())
		{
		}

		/// <summary>
		/// Constructs a data frame.
		/// </summary>
		/// <param name="data">List of data</param>
		public DataFrame(IList<byte> data)
		{
			// The list is kept by reference, not copied, so later Append, Remove and Clear calls
			// change the caller's list.
			m_data = data;
		}

		/// <summary>
		/// Implements clone behavior of DataFrame data structure.
		/// </summary>
		/// <returns>Clone of the data frame</returns>
		public object Clone()
		{
			DataFrame clone = new DataFrame();

			// Copies byte by byte so the clone owns a separate List and does not share storage
			// with this frame.
			for(int i = 0; i < Size; i++)
			{
				clone.Append(this[i]);
			}
			return clone;
		}

		/// <summary>
		/// Clears the data in the data frame.
		/// </summary>
		public void Clear()
		{
			m_data.Clear();
		}

		/// <summary>
		/// Indexer of the data frame.
		/// </summary>
		public byte this[int index]
		{
			get { 
				return m_data[index];
			}      
		}

		/// <summary>
		/// Appends a character to data.
		/// </summary>
		/// <param name="character">Character to be appended.</param>
		public void Append(byte character)
		{
			m_data.Add(character);
		}

		/// <summary>
		/// Removes the last character from the data frame.
		/// </summary>
		/// <param name="data">The last character in the data frame</param>
		/// <returns>True if a character is removed; otherwise false</returns>
		public bool Remove(out byte data)
		{
			// On an empty frame the out value is 0 and nothing changes.
			if (Size <= 0)
			{
				data = 0;
				return false;
			}
			
			data = m_data[Size - 1];
			m_data.RemoveAt(Size-1);
			return true;
		}

		/// <summary>
		/// Append a CID(sequence) number onto the end of a given data frame.
		/// </summary>
		/// <param name="seqId">Sequence number of the data frame</param>
		public void AppendCID(UInt16 seqId)
		{
			m_data.Add(ByteWordUtil.GetHighByte(seqId));
			m_data.Add(ByteWordUtil.GetLowByte(seqId));
		}

		/// <summary>
		/// Removes the CID(sequence) number from the end of a given data frame.
		/// </summary>
		/// <param name="seqId">Sequence number of the data frame</param>
		/// <returns>True if sequence number is removed; otherwise false</returns>
		public bool RemoveCID(out UInt16 seqId)
		{
			// Is there enough data in the remote call to retrieve this piece of data
			if (Size < 2)
			{
				// 0xffff is returned with false when fewer than two bytes remain; the frame is
				// left unchanged.
				seqId = 0xffff;
				return false;
			}

			byte data;
			Remove(out data);		// Get Low Byte
			byte data2;
			Remove(out data2);		// Get High Byte
            
			// The low byte is removed first because it was appended last; for example trailing
			// bytes 0x12 0x34 give 0x1234.
			seqId = ByteWordUtil.GetWord(data2, data);
			
			return true;
		}

		/// <summary>
		/// Appends the size of the data frame.
		/// </summary>
		public void AppendSize()
		{
			// The length counts only the bytes present before the two size bytes are added; for
			// example 5 data bytes append 0x00 0x05.
			int length = Size;
			this.Append(ByteWordUtil.GetHighByte((UInt16)length));
			// A size above 65535 is cut to its low 16 bits by the cast.
			this.Append(ByteWordUtil.GetLowByte((UInt16)length));
		}

		/// <summary>
		/// Removes the size from the data frame.
		/// </summary>
		/// <returns>True if the size is removed and matches the remaining data; otherwise false</returns>
		public bool RemoveSize()
		{
			if (Size < 2)
				return false;

			UInt16 dataLength =	ByteWordUtil.GetWord(m_data[Size-2], m_data[Size-1]);
			byte dataToRemove;
			Remove(out dataToRemove);
			Remove(out dataToRemove);
			// The size bytes are removed even when the stored length does not match the remaining
			// data.
			return dataLength == Size;
		}

		/// <summary>
		/// Appends the CRC16 checksum.
		/// </summary>
		public void AppendCrc16()
		{
			// Step 1. Copy the bytes
			byte[] bytesToCalculate = new byte[m_data.Count];
			for(int i = 0; i < bytesToCalculate.Length; i++)
				bytesToCalculate[i] = m_data[i];

			// Step 2. Calculate checksum
            UInt16 checksum = s_crc.Crc16(bytesToCalculate, bytesToCalculate.Length, 0);

			// Step 3. Append the checksum
			m_data.Add(ByteWordUtil.GetHighByte(checksum));
			m_data.Add(ByteWordUtil.GetLowByte(checksum));
		}

		/// <summary>
		/// Removes the CRC16 checksum.
		/// </summary>
		/// <returns>True if the CRC16 checksum is valid and removed successfully; otherwise false</returns>
		public bool RemoveCrc16()
		{
			// Validate the data
			if (Size < 2)
				return false;

			// Step 1. Copy the bytes
			byte[] bytesToCalculate = new byte[m_data.Count];
			for(int i = 0; i < bytesToCalculate.Length; i++)
				bytesToCalculate[i] = m_data[i];

			// Step 2. Calculate the checksum
            UInt16 calculatedChecksum = s_crc.Crc16(bytesToCalculate, bytesToCalculate.Length-2, 0);
			
			// Step 3. Retrieve the checksum appended to the end of the data
            UInt16 retrievedChecksum = ByteWordUtil.GetWord(m_data[Size-2], m_data[Size-1]);
			
			// Step 4. Remove it from the data since it is at the end
			byte dataToRemove;
			// The checksum bytes are removed whether or not it matched, so the caller gets the
			// payload either way.
			Remove(out dataToRemove);
			Remove(out dataToRemove);

            // Step 5. Return whether the checksum is valid or not
            return (calculatedChecksum == retrievedChecksum);
		}

		/// <summary>
		/// Size of the byte frame in number of bytes.
		/// </summary>
		public int Size
		{
			get {
				return m_data.Count;
			}
		}

		/// <summary>
		/// Gets and sets the data in the frame.
		/// </summary>
		public IList<byte> Data
		{
			set
			{
				// The setter appends rather than replaces, so callers must Clear first to avoid
				// mixing old and new bytes.
				foreach (byte character in value)
					Append(character);
			}
			get {
				return m_data;
			}
		}
	}
}

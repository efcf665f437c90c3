using System;

namespace Welvirel.Base.Remoting.Impl
{
	/// <summary>
	/// Implements the procedures to calculate the 16-bit CRC checksum.
	/// </summary>
	public class Crc
	{
		#region Data members
		// CRC 16-bit lookup table.
		private UInt16[] m_lookupTable;
		#endregion

		#region Instance construction
		/// <summary>
		/// Constructs a CRC calculator for the specified generator polynomial.
		/// </summary>
		/// <param name="generatorPolynomial">Generator polynomial of CRC 16 checksum</param>
		public Crc(UInt16 generatorPolynomial)
		{
			// The table is built once per instance and reused by every checksum call, so a single
			// instance can serve all frames.
			m_lookupTable = CalculateCRC16LookupTable(generatorPolynomial);
		}
		#endregion

		#region Instance methods

		/// <summary>
		/// Calculates the CRC16 checksum of the specified buffer.
		/// </summary>
		/// <param name="buffer">Bytes to be included in the CRC calculation.</param>
		/// <param name="size">Length of the buffer.</param>
		/// <param name="checksumInit">Initial value of the CRC 16 checksum</param>
		/// <returns>Calculated CRC 16 checksum of the buffer.</returns>
		public UInt16 Crc16(byte[] buffer, int size, UInt16 checksumInit)
		{
			UInt16 crc = checksumInit;
			
			for (int character = 0; character < size; character++)
				crc = (UInt16)(m_lookupTable[(crc >> 8) & 0xff] ^ (crc << 8) ^ buffer[character]);

			return crc;
		}

		/// <summary>
		/// Calculates the specified CRC checksum for the specified buffer.
		/// </summary>
		/// <param name="buffer">Bytes to be included in the CRC calculation.</param>
		/// <param name="size">Length of the buffer.</param>
		/// <param name="crcInit">Initial value of the CRC 16 checksum</param>
		/// <param name="xorOut">XOR out value</param>
		/// <param name="isReflected">True if CRC is reflected, false otherwise</param>
		/// <returns>Calculated CRC checksum of the buffer.</returns>
		public UInt16 Crc16(byte[] buffer, int size, UInt16 crcInit, 
			UInt16 xorOut, bool isReflected)
		{
			UInt16 crc = crcInit;
			byte byteToCalculate = 0;

			if (isReflected)
			{
				for (int character = 0; character < size; character++)
				{
					byteToCalculate = (byte)(ReflectByte(buffer[character]) ^ (crc >> 8));
					crc = (UInt16)(m_lookupTable[byteToCalculate] ^ (crc << 8));
				}
				// In reflected mode each input byte is bit-reversed before use and the final
				// 16-bit value is reversed before the XOR-out is applied.
				return (UInt16)(ReflectShort(crc) ^ xorOut);
			}
			else
			{
				for (int character = 0; character < size; character++)
				{
					byteToCalculate = (byte)(buffer[character] ^ (crc >> 8));
					crc = (UInt16)(m_lookupTable[byteToCalculate] ^ (crc << 8));
				}
				// The non-reflected path feeds each byte into the high byte of the CRC; xorOut of
				// 0 returns the raw register.
				return (UInt16)(crc ^ xorOut);
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Calculates the CRC lookup table for the specified CRC 16-bit generator polynomial.
		/// </summary>
		/// <param name="generatorPolynomial">Generator polynomial of CRC 16 checksum</param>
		/// <returns>Lookup table to be used in calculating CRC 16 checksum.</returns>
		private static UInt16[] CalculateCRC16LookupTable(UInt16 generatorPolynomial)
		{
			UInt16[] lookupTable = new UInt16[256];
			UInt16 crc;

			for (int tableIndex = 0; tableIndex < 256; tableIndex++) 
			{
				// The index is placed in the top byte so that the eight shifts below process
				// exactly its bits.
				crc = (UInt16)(tableIndex << 8); // Move to MSB
				for (byte bitCounter = 8; bitCounter > 0; bitCounter--) 
				{
					// When the top bit is set the shifted value is reduced by the polynomial; the
					// cast drops bit 16.
					if ((crc & 0x8000) > 0)
						crc = (UInt16)((crc << 1) ^ generatorPolynomial);
					else
						crc <<= 1;
				}
				lookupTable[tableIndex] = crc;
			}
			return lookupTable;
		}

		/// <summary>
		/// Reflects 8-bit data.
		/// </summary>
		/// <param name="data">Byte to be reflected</param>
		/// <returns>Reflected version of input value</returns>
		private static byte ReflectByte(byte data)
		{
			byte reflectedData = 0;
			
			for(int bit = 0; bit < 8; bit++)
			{
				if ((data & 0x01) > 0)
					reflectedData |= (byte)(0x01 << (7 - bit));
				data >>= 1;
			}
			return reflectedData;
		}

		/// <summary>
		/// Reflects 16-bit data.
		/// </summary>
		/// <param name="data">Word to be reflected.</param> 
		/// <returns>Reflected version of input value.</returns>
		private static UInt16 ReflectShort(UInt16 data)
		{
			UInt16 reflectedData = 0;
			
			for(int bit = 0; bit < 16; bit++)
			{
				if ((data & 0x01) > 0)
					reflectedData |= (UInt16)(0x01 << (15 - bit));
				data >>= 1;
			}
			return reflectedData;
		}

		#endregion
	}
}

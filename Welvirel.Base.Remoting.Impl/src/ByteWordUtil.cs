using System;

namespace Welvirel.Base.Remoting.Impl
{
	/// <summary>
	/// Provides utility procedures for the conversion of bytes to words 
	/// and vice versa.
	/// </summary>
	public sealed class ByteWordUtil
	{
		#region Methods
		/// <summary>
		/// Gets low byte of a 2-byte value. 
		/// </summary>
		/// <param name="word">A 2 byte value</param>
		/// <returns>Low byte of the 2-byte value.</returns>
		public static byte GetLowByte(UInt16 word)
		{
			// The cast keeps only the lowest 8 bits; for example 0x1234 gives 0x34.
			return (byte)(word);
		}
		
		
		/// <summary>
		/// Gets high byte of a 2-byte value.
		/// </summary>
		/// <param name="word">A 2 byte value.</param>
		/// <returns>High byte of the 2-byte value.</returns>
		public static byte GetHighByte(UInt16 word)
		{
			// Shifting right by 8 leaves the upper byte; for example 0x1234 gives 0x12.
			return (byte)(word >> 8);
		}

		/// <summary>
		/// Gets a 2-byte value from two 1-byte values.
		/// </summary>
		/// <param name="high">High byte of the 2-byte value</param>
		/// <param name="low">Low byte of the 2-byte value</param>
		/// <returns>2-byte value</returns>
		public static UInt16 GetWord(byte high, byte low)
		{
			// The bytes are promoted to int before shifting, so high 0x12 and low 0x34 give 0x1234
			// without losing bits.
			return (UInt16)((high << 8) | low);
		}
		#endregion

		#region Instance construction and destruction
		// Since all functions are static, do not allow construction of instances
		// of the class.
		private ByteWordUtil()
		{
		}
		#endregion
	}
}

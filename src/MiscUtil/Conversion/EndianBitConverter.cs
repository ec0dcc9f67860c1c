using System;

namespace MiscUtil.Conversion
{
	/// <summary>
	/// Equivalent of System.BitConverter, the byte order being given
	/// by the derived class.
	/// </summary>
	public abstract class EndianBitConverter
	{
		public abstract bool IsLittleEndian();

		public abstract Endianness Endianness { get; }

		/// <summary>
		/// Copies the lowest bytes of value into buffer, from index on
		/// </summary>
		protected abstract void CopyBytesImpl(long value, int bytes, byte[] buffer, int index);

		/// <summary>
		/// Reads bytesToConvert bytes of buffer, from startIndex on, as one number
		/// </summary>
		protected abstract long FromBytes(byte[] buffer, int startIndex, int bytesToConvert);

		public void CopyBytes(uint value, byte[] buffer, int index)
		{
			CopyBytesImpl(value, 4, buffer, index);
		}

		public byte[] GetBytes(short value)
		{
			return GetBytes(value, 2);
		}

		public byte[] GetBytes(int value)
		{
			return GetBytes(value, 4);
		}

		/// <summary>
		/// short and int arrive sign-extended. CopyBytesImpl writes only the lowest bytes, so -1 as
		/// a short gives two bytes of 0xFF.
		/// </summary>
		private byte[] GetBytes(long value, int bytes)
		{
			byte[] buffer = new byte[bytes];
			CopyBytesImpl(value, bytes, buffer, 0);
			return buffer;
		}

		public short ToInt16(byte[] value, int startIndex)
		{
			// unchecked keeps only the low 16 bits, even in a checked build. A result of 65535
			// becomes -1 instead of throwing.
			return unchecked((short) FromBytes(value, startIndex, 2));
		}

		public int ToInt32(byte[] value, int startIndex)
		{
			return unchecked((int) FromBytes(value, startIndex, 4));
		}

		public uint ToUInt32(byte[] value, int startIndex)
		{
			return unchecked((uint) FromBytes(value, startIndex, 4));
		}
	}
}

/*
 * Converts integers to and from big-endian byte arrays, with the most significant byte at the
 * lowest index, by filling the two byte-level hooks that EndianBitConverter calls for all its
 * conversions.
 */
using System;

namespace MiscUtil.Conversion
{
	/// <summary>
	/// Equivalent of System.BitConverter, but with either endianness.
	/// </summary>
	public sealed class BigEndianBitConverter : EndianBitConverter
	{
		#region implemented abstract members of EndianBitConverter
		public sealed override bool IsLittleEndian()
		{
            return false;
		}
		
		public sealed override Endianness Endianness
		{
			get
			{
				return Endianness.BigEndian;
			}
		}
		
		/// <summary>
		/// Writes the low byte at the last slot and moves backwards, so value 0x0102 with bytes 2
		/// and index 0 gives buffer[1]=0x02, then buffer[0]=0x01.
		/// </summary>
		protected override void CopyBytesImpl(long value, int bytes, byte[] buffer, int index)
		{
			int endOffset = index+bytes-1;
			for (int i=0; i < bytes; i++)
			{
				buffer[endOffset-i] = (byte)(value&0xff);
				value >>= 8;
			}
		}
		
		protected override long FromBytes (byte[] buffer, int startIndex, int bytesToConvert)
		{
			long ret=0;
			for (int i=0; i < bytesToConvert; i++)
			{
				// Each byte is shifted in from the right, so {0x01, 0x02} yields 0x01, then 0x0102
				// (258).
				ret = unchecked((ret << 8) | buffer[startIndex+i]);
			}
			return ret;
		}
		#endregion
	}
}

namespace MiscUtil.Conversion
{
	/// <summary>
	/// Enumeration reflecting endianness, for use with EndianBitConverter
	/// and DoubleConverter.
	/// </summary>
	public enum Endianness
	{
		/// <summary>
		/// Little endian - least significant byte first
		/// </summary>
		LittleEndian,
		/// <summary>
		/// Big endian - most significant byte first
		/// </summary>
		BigEndian
	}
}

using System;
using System.Data;

using PDStandardLib;


namespace crocoWordsConduit.DataTier
{
	/// <summary>
	/// @brief class aPalmItem
	/// 
	/// Representation of a Palm database item
	/// 
	/// see MiscUtil for conversion stuff
	/// </summary>
	public class aPalmItem
	{
		/// <summary>
		/// Multi-byte fields are stored most significant byte first.
		/// </summary>
		protected MiscUtil.Conversion.BigEndianBitConverter conv = new MiscUtil.Conversion.BigEndianBitConverter();

		/// <value>
		/// raw : the data as an array of bytes
		/// </value>
		public byte[] Raw
		{
			set
			{
				raw = value;
			}
			get
			{
				return raw;
			}
		}

		/// <value>
		/// EAttributes : the Palm record attributes
		/// </value>
		public ERecordAttributes EAttributes
		{
			set
			{
				eAttributes = value;
			}
			get
			{
				return eAttributes;
			}
		}

		/// <value>
		/// Index : the record position in the Palm database
		/// </value>
		public int Index
		{
			set
			{
				nIndex = value;
			}
			get
			{
				return nIndex;
			}
		}

		/// <value>
		/// Category : the category of the Palm record
		/// not used for this code !!
		/// </value>
		public int Category
		{
			set
			{
				nCategory = value;
			}
			get
			{
				return nCategory;
			}
		}

		/// <value>
		/// UniqueID : unique Id stored in the Palm data
		/// for fast searchs and deleting
		/// </value>
		public object UniqueId
		{
			set
			{
				vUniqueId = value;
			}
			get
			{
				return vUniqueId;
			}
		}

		private ERecordAttributes eAttributes;
		private int nIndex;
		private int nCategory;
		private object vUniqueId;

		private byte[] raw;
		private byte[] buffer;
		private int offset;

		protected void prepareRaw()
		{
			// Fresh zeroed buffer: alignment padding and string terminators rely on its zeros, and
			// a record over 4096 bytes throws.
			buffer = new byte[4096];
			offset = 0;
		}

		protected void putDate(string x)
		{
			conv.CopyBytes(date2palm(x), buffer, offset);
			offset = offset + 4;
		}

		protected void putBoolean(bool x)
		{
			buffer[offset] = (byte) (x ? 255 : 0);
			offset++;
		}

		protected void putInteger(Int16 x)
		{
			// 16- and 32-bit fields start on an even offset; after a boolean at 0 the value goes
			// to 2, leaving a zero pad byte at 1.
			if (offset % 2 == 1)
				offset++;
			byte[] v = conv.GetBytes(x);
			v.CopyTo(buffer, offset);
			offset = offset + 2;
		}

		protected void putLong(Int32 x)
		{
			if (offset % 2 == 1)
				offset++;
			byte[] v = conv.GetBytes(x);
			v.CopyTo(buffer, offset);
			offset = offset + 4;
		}

		protected void putString(string x)
		{
			byte[] v = System.Text.Encoding.ASCII.GetBytes(x);
			v.CopyTo(buffer, offset);
			// The extra byte is the terminator, already zero from prepareRaw; a null string
			// throws.
			offset = offset + x.Length + 1;
		}

		protected byte[] getRaw()
		{
			byte[] raw = new byte[offset];
			Array.Copy(buffer, raw, offset);
			return raw;
		}

		protected void setRaw(byte[] raw)
		{
			// Reads go straight over the caller's array, not a copy.
			buffer = raw;
			offset = 0;
		}

		protected string getString()
		{
			int stringEnd = 0;
			// A record with no zero terminator throws IndexOutOfRangeException.
			for (stringEnd = offset; buffer[stringEnd] != 0; stringEnd++);
			string result = System.Text.Encoding.ASCII.GetString(buffer, offset, stringEnd - offset);
			offset = stringEnd + 1;
			return result;
		}

		protected Int16 getInteger()
		{
			if (offset % 2 == 1)
				offset++;
			Int16 result =  conv.ToInt16(buffer, offset);
			offset += 2;
			return result;
		}

		protected Int32 getLong()
		{
			if (offset % 2 == 1)
				offset++;
			Int32 result = conv.ToInt32(buffer, offset);
			offset += 4;
			return result;
		}

		protected bool getBoolean()
		{
			// Booleans and dates are not aligned, unlike getInteger and getLong.
			return buffer[offset++] != 0;
		}

		protected string getDate()
		{
			string result = palm2date(conv.ToUInt32(buffer, offset));
			offset += 4;
			return result;
		}

		protected uint date2palm(string date)
		{
			// Expects "yyyy-MM-dd" and counts seconds since 1904-01-01, e.g. "1904-01-02" gives
			// 86400.
			const int palmEpoch = 1904;
			string[] d = date.Split('-');
			DateTime dt = new DateTime(Int32.Parse(d[0]), Int32.Parse(d[1]), Int32.Parse(d[2]));
			DateTime ep = new DateTime(palmEpoch, 1, 1);
			TimeSpan tc = dt.Subtract(ep);
			return (uint) tc.TotalSeconds;
		}

		private string palm2date(UInt32 pdate)
		{
			const int palmEpoch = 1904;
			DateTime ep = new DateTime(palmEpoch, 1, 1);
			DateTime ds = ep.AddSeconds(pdate);
			// Time of day is dropped on the way back.
			string result = ds.ToString("yyyy-MM-dd");
			return result;
		}

	}
}

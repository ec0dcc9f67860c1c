namespace crocoWordsConduit.DataTier 
{
	/// <summary>
	/// @brief tblTournoi
	/// 
	/// beware !! field order is as important as the '=' !!
	/// cf readFrom
	/// </summary>
	public class tblTournoi : aPalmItem
	{
		// fileds
		public string Nom;
		public string Fin;

		// constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public tblTournoi()
		{
		}

		public tblTournoi(string nom, string fin)
		{
			Nom = nom;
			Fin = fin;
		}
		
		public tblTournoi(byte[] record)
		{
			readFrom(record);
		}

		/// <summary>
		/// readFrom
		/// parsing the palm object
		/// </summary>
		public void readFrom(byte[] data)
		{
			// setting raw
			setRaw(data);
			// The 4-byte date sits at 0-3 without alignment, and Nom follows at 4.
			Fin = getDate();
			Nom = getString();
		}

		/// <summary>
		/// toPalm
		/// build a raw view of the object
		/// </summary>
		public byte[] toRaw()
		{
			prepareRaw();
			// Fin must be "yyyy-MM-dd" or date2palm throws.
			putDate(Fin);
			putString(Nom);
			return getRaw();
		}
	}
}

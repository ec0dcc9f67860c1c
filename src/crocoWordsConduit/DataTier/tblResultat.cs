using System;

namespace crocoWordsConduit.DataTier 
{
	/// <summary>
	/// @brief tblResultat
	/// 
	/// beware !! field order is as important as the '=' !!
	/// cf readFrom
	/// </summary>
	public class tblResultat : aPalmItem
	{
		// fileds
		public int Joueur;
		public int Tournoi;
		public Int16 Score;
		public bool Send;

		// constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public tblResultat()
		{
		}
		
		public tblResultat(byte[] record)
		{
			readFrom(record);
		}

		/// <summary>
		/// readFrom
		/// parsing the palm object
		/// </summary>
		public void readFrom(byte[] record)
		{
			// setting raw
			setRaw(record);
			Send = getBoolean();
			// Send at 0, one pad byte, Score at 2-3, Joueur 4-7, Tournoi 8-11.
			Score = getInteger();
			Joueur = getLong();
			Tournoi = getLong();
		}

		/// <summary>
		/// toPalm
		/// build a raw view of the object
		/// </summary>
		public byte[] toRaw()
		{
			prepareRaw();
			// Same order as readFrom, giving a 12-byte record.
			putBoolean(Send);
			putInteger(Score);
			putLong(Joueur);
			putLong(Tournoi);
			return getRaw();
		}
	}
}

namespace crocoWordsConduit.DataTier 
{
	/// <summary>
	/// @brief tblPartie
	/// 
	/// beware !! field order is as important as the '=' !!
	/// cf readFrom
	/// </summary>
	public class tblPartie: aPalmItem
	{
		// fileds
		private string joueur;
		private int score;

		/// <value name="Score"
		/// votre score
		/// /value>
		public int Score
		{
			set
			{
				score = value;
			}
			get
			{
				return score;
			}
		}

		/// <value name="Joueur"
		/// votre nom
		/// /value>
		public string Joueur
		{
			set
			{
				joueur = value;
			}
			get
			{
				return joueur;
			}
		}

		/// <summary>
		/// readFrom
		/// parsing the palm object
		/// </summary>
		public void readFrom(byte[] record)
		{
			// setting raw
			setRaw(record);
			// Score is a 32-bit value at 0-3 and Joueur starts at 4.
			Score = getLong();
			Joueur = getString();
		}

		public tblPartie()
		{
		}

		public tblPartie(byte[] record)
		{
			readFrom(record);
		}
	}
}
